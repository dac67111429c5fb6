/*
 * Animates the level's side bars and top buttons and switches which tool bar the second bar shows.
 * ShowUI slides the first bar and its items in; ShowSecondBar swaps the first bar for the second
 * and parents one tool bar into its scroll content; HideSecondBar reverses this and, the first
 * time the flower or light-color bar is closed, sets the matching step flag and asks the manager
 * to check completion. A block layer covers input during each transition and is removed when its
 * last tween ends.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PartyDecoaUIController : MonoBehaviour
{

	public RectTransform btnHome;
	public RectTransform btnStore;
	public RectTransform btnMoregame;
	public RectTransform btnProgress;
	public RectTransform firstBar;
	public RectTransform secondBar;

	private RectTransform m_SecondContent;

	public RectTransform flowerIcons;
	public RectTransform lightColorIcons;

	void Awake()
	{
		firstBar.gameObject.SetActive(false);
		secondBar.gameObject.SetActive(false);
		// Scroll content that holds the single tool bar shown in the second bar.
		m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;

		flowerIcons.gameObject.SetActive(false);
		lightColorIcons.gameObject.SetActive(false);
	}

	public void UnlockToolsAndDecoras()
	{
		UnlockToolIcons(flowerIcons);
		UnlockToolIcons(lightColorIcons);
	}

	void UnlockToolIcons(Transform icons)
	{
		if(icons)
		{
			// Includes inactive buttons, so hidden bars are unlocked too; a null icons transform
			// is skipped.
			ToolIconButton[] tbs = icons.GetComponentsInChildren<ToolIconButton>(true);
			foreach(ToolIconButton t in tbs)
			{
				t.Unlock(false);
			}
		}
	}

	public void Init()
	{
	}

	public IEnumerator ShowUI()
	{
		BlockLayer.Show("BlockLayer2");

		firstBar.gameObject.SetActive(true);
		// Children 1 to 6 are shifted 200 left, then slide back one by one after the bar arrives
		// at x = 85; child 0 is left alone.
		for(int i = 1; i < firstBar.childCount && i < 7; i++)
		{
			RectTransform item = firstBar.GetChild(i) as RectTransform;
			Vector2 pp = item.anchoredPosition;
			pp.x -= 200f;
			item.anchoredPosition = pp;
		}

		yield return new WaitForSeconds(0.1f);

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		yield return firstBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

		yield return new WaitForSeconds(0.05f);

		for(int i = 1; i < firstBar.childCount && i < 7; i++)
		{
			RectTransform item = firstBar.GetChild(i) as RectTransform;
			item.DOAnchorPosX(item.anchoredPosition.x + 200f, 0.25f).SetEase(Ease.OutBack);

			yield return new WaitForSeconds(0.1f);

			AudioManager.Instance.PlaySoundEffect("UI/button_common");
		}

		// Input is unblocked before the top buttons drop in, so they animate while the bar is
		// usable.
		BlockLayer.Remove();

		yield return new WaitForSeconds(0.25f);

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		btnStore.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack);
		btnHome.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY(-170f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
		btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f);
	}

	public void HideFirstBar()
	{
		firstBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		firstBar.DOAnchorPosX(-90f, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			firstBar.gameObject.SetActive(false);
		});
	}

	public void HideBtns()
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		btnProgress.DOScale(Vector3.zero, 0.2f);
		btnStore.DOScale(Vector3.zero, 0.2f);
		btnMoregame.DOScale(Vector3.zero, 0.2f);
		btnHome.DOScale(Vector3.zero, 0.2f);
	}

	public void ShowChecklistPopup(Transform btn)
	{
		BasePopUp.Show<CheckListPopup>("PartyDecCheckListPopup", btn);
	}

	public void ShowProgressChangeAnim()
	{
		btnProgress.DOKill();
		btnProgress.DOLocalRotate(new Vector3(0f, 0f, 360f), 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(() =>
		{
			// The 360-degree spin ends back at zero rotation.
			btnProgress.localRotation = Quaternion.identity;
		});
	}

	public void ShowSecondBar(RectTransform bar)
	{
		BlockLayer.Show("BlockLayer2");

		ClearSecondBarContent();

		firstBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.3f);
		// Timing: the first bar leaves after 0.4 s, the second bar arrives from 1.0 to 1.4 s and
		// then unblocks input, and the tool bar slides down from half its height into place
		// starting at 1.4 s.
		firstBar.DOAnchorPosX(-90f, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			firstBar.gameObject.SetActive(false);
		});

		secondBar.gameObject.SetActive(true);

		bar.gameObject.SetActive(true);
		bar.SetParent(m_SecondContent);
		bar.localScale = Vector3.one;

		bar.anchoredPosition = new Vector2(0f, bar.sizeDelta.y * 0.5f);

		m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
		m_SecondContent.anchoredPosition = Vector2.zero;

		secondBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.9f);
		secondBar.DOAnchorPosX(85f, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
		{
			BlockLayer.Remove();
		});

		bar.DOKill();
		bar.DOAnchorPosY(0f, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
	}

	public void HideSecondBar(bool showFirstBar = true)
	{
		BlockLayer.Show("BlockLayer2");

		secondBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
		secondBar.DOAnchorPosX(-120f, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			secondBar.gameObject.SetActive(false);
			// Without the first bar returning, input is unblocked here; otherwise the first bar's
			// tween removes the block layer at 1.3 s.
			if(!showFirstBar)
			{
				BlockLayer.Remove();
			}

			// The tool bar stays parented in the content after hiding, so this sees the bar that
			// was just closed.
			if(m_SecondContent.childCount == 1)
			{
				Transform t = m_SecondContent.GetChild(0);
				if(t == flowerIcons)
				{
					// Only the first close of the flower bar sets step 2; the light-color bar sets
					// step 5 the same way.
					if(!PartyDecoaManager.Instance.STEP_2)
					{
						PartyDecoaManager.Instance.STEP_2 = true;
						PartyDecoaManager.Instance.quanpingParticle.Play();
						PartyDecoaManager.Instance.CheckLevelComplete();

						AudioManager.Instance.PlaySoundEffect("UI/magic");
					}
				}
				else if(t == lightColorIcons)
				{
					if(!PartyDecoaManager.Instance.STEP_5)
					{
						PartyDecoaManager.Instance.STEP_5 = true;
						PartyDecoaManager.Instance.quanpingParticle.Play();
						PartyDecoaManager.Instance.CheckLevelComplete();

						AudioManager.Instance.PlaySoundEffect("UI/magic");
					}
				}
			}
		});

		if(showFirstBar)
		{
			firstBar.gameObject.SetActive(true);
			firstBar.DOKill();
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.9f);
			firstBar.DOAnchorPosX(85f, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
			{
				BlockLayer.Remove();
			});
		}

	}

	void ClearSecondBarContent()
	{
		// Only one bar is ever parented here; it is moved back under this object, sent off screen
		// and hidden.
		if(m_SecondContent.childCount > 0)
		{
			RectTransform bar = m_SecondContent.GetChild(0) as RectTransform;
			bar.SetParent(transform);
			bar.anchoredPosition = new Vector2(2000f, 2000f);
			bar.gameObject.SetActive(false);
		}
	}

	public void ShowDecoraLightPopup(Transform btn)
	{
		BasePopUp.Show<DecoraLightPopupController>("DecoraLightPopup", btn);
	}
}
