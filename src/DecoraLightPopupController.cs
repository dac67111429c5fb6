/*
 * Runs a popup where the player picks one of four light styles and then rebuilds that style from
 * scattered debris pieces. Choosing a style loads its part, bottom and top sprites, and a shared
 * countdown of pending loads starts the intro only after every load has reported back. The intro
 * moves each part onto its matching bottom point while dragging is off, then turns dragging back
 * on and shows a looping hand hint. Each completed drop raises a counter, and when it matches the
 * number of bottom points the finished top appears, effects play, and closing applies the chosen
 * style.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DecoraLightPopupController : BasePopUp
{
	[Space]
	public Transform styles;
	public Transform bgKuang;
	private Image m_Top;
	private Image m_Bottom;
	private Transform m_Parts;
	private Transform m_BottomPoints;
	private int m_Count;
	private string m_StyleIndex;
	private int m_LoadCount;
	public RectTransform handTip;

	protected override void OnStart()
	{
		base.OnStart();
		styles.Find("Style1").GetComponent<Image>().sprite = base.loadedSprite["Level5/decoalight/select/1.png"];
		styles.Find("Style2").GetComponent<Image>().sprite = base.loadedSprite["Level5/decoalight/select/2.png"];
		styles.Find("Style3").GetComponent<Image>().sprite = base.loadedSprite["Level5/decoalight/select/3.png"];
		styles.Find("Style4").GetComponent<Image>().sprite = base.loadedSprite["Level5/decoalight/select/4.png"];
		GamePageManager.gamePageInstance.ResetSoundRandCount();
	}

	protected override void OnUnlockContents()
	{
		base.OnUnlockContents();
		foreach (ToolIconButton icon in styles.GetComponentsInChildren<ToolIconButton>(true))
		{
			icon.Unlock(false);
		}
	}

	/// <summary>
	/// Swaps the style picker for the assembly view. Dragging stays off during the 2-second tweens
	/// so a piece can't be grabbed mid-flight, and it is turned back on only after they end.
	/// </summary>
	private IEnumerator Init()
	{
		yield return new WaitForSeconds(0.5f);
		if (styles)
		{
			Destroy(styles.gameObject);
		}
		bgKuang.gameObject.SetActive(true);
		m_Parts.parent.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		AudioManager.Instance.PlaySoundEffect("lv5/GlassCrackCrunch1", 1f, 0f);
		for (int i = 0; i < m_Parts.childCount; i++)
		{
			Transform child = m_Parts.GetChild(i);
			// Each part needs a child of the same name under BottomPart, or Find returns null.
			Transform bottomPart = m_BottomPoints.Find(child.name);
			child.DOLocalMove(bottomPart.localPosition, 2f).SetEase(Ease.InOutQuart);
			child.DOScale(bottomPart.localScale, 2f);
			child.DOLocalRotate(bottomPart.localEulerAngles, 2f, RotateMode.FastBeyond360);
			child.GetComponent<UGUIDrag>().enabled = false;
		}
		yield return new WaitForSeconds(2f);
		for (int j = 0; j < m_Parts.childCount; j++)
		{
			Transform child = m_Parts.GetChild(j);
			child.GetComponent<UGUIDrag>().enabled = true;
		}
		handTip.gameObject.SetActive(true);
		handTip.DOAnchorPos(new Vector2(40f, 137f), 2f).SetLoops(-1, LoopType.Restart);
	}

	public void OnSelectSytle(string index)
	{
		GamePageManager.gamePageInstance.SetSounds("lv5/nice", "lv5/perfect", "lv5/sparkling", "lv5/stunning");
		GamePageManager.gamePageInstance.PlayRandomSound();
		m_StyleIndex = index;
		// Input stays blocked until LoadCallback removes this layer once loading is done.
		BlockLayer.Show("BlockLayer2");
		Transform select = container.Find("Select" + index);
		m_Top = select.Find("Top").GetComponent<Image>();
		m_Bottom = select.Find("Bottom").GetComponent<Image>();
		m_Parts = select.Find("Parts");
		m_BottomPoints = select.Find("BottomPart");
		// Style "1" has 4 parts and the others have 5, plus a bottom and a top. For index "2" that
		// is 7 loads: i 1–5 fill the parts, 6 the bottom and 7 the top.
		int partCount = index == "1" ? 4 : 5;
		m_LoadCount = partCount + 2;
		for (int i = 1; i <= m_LoadCount; i++)
		{
			string url = "Level5/decoalight/part/Debris_5_" + index + "_" + i + ".png";
			if (i <= partCount)
			{
				StartCoroutine(LoadSpriteAndReplace(url, m_Parts.Find("Part" + i).GetComponent<Image>(), LoadCallback));
			}
			else if (i == partCount + 1)
			{
				StartCoroutine(LoadSpriteAndReplace(url, m_Bottom, LoadCallback));
			}
			else if (i == partCount + 2)
			{
				StartCoroutine(LoadSpriteAndReplace(url, m_Top, LoadCallback));
			}
		}
	}

	private void LoadCallback(Texture2D t)
	{
		// This reaches zero only after the last of the m_LoadCount callbacks set in OnSelectSytle,
		// which is when Init starts.
		m_LoadCount--;
		if (m_LoadCount == 0)
		{
			BlockLayer.Remove(0f);
			StartCoroutine(Init());
		}
	}

	/// <summary>
	/// Snaps the dropped part onto the collider it hit. It moves there, grows to 1.2 after 0.5 s,
	/// then shrinks back while spinning two extra turns over 1.5 s before the completion step runs.
	/// </summary>
	public void OnPartHover(CollisionTriggerTool tool)
	{
		Transform part = tool.transform;
		Transform target = tool.currentCollider.transform;
		part.DOMove(target.position, 0.5f);
		part.DOScale(Vector3.one * 1.2f, 0.5f).SetDelay(0.5f);
		AudioManager.Instance.PlaySoundEffect("UI/Click", 1f, 0f);
		part.DOScale(Vector3.one, 1.5f).SetDelay(1f).SetEase(Ease.InBack);
		part.DOLocalRotate(target.localEulerAngles + new Vector3(0f, 0f, 720f), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart)
			.SetDelay(1f)
			.OnComplete(delegate
			{
				tool.drager.dragTarget.SetParent(tool.drager.prevParent);
				PartyDecoaManager.Instance.togetherParticle.transform.position = target.position;
				PartyDecoaManager.Instance.togetherParticle.Play();
				AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
				m_Count++;
				// Assembly finishes once the count of placed parts equals the number of BottomPart
				// children.
				if (m_Count == m_BottomPoints.childCount)
				{
					Destroy(m_Parts.gameObject);
					Destroy(m_Bottom.gameObject);
					m_Top.gameObject.SetActive(true);
					BlockLayer.Show("BlockLayer2");
					StartCoroutine(Complete());
				}
			});
		// Removing the collider, drag and tool components keeps the placed part from being dropped
		// or counted again.
		Destroy(tool.currentCollider);
		Destroy(tool.drager);
		Destroy(tool);
	}

	private IEnumerator Complete()
	{
		yield return new WaitForSeconds(1f);
		PartyDecoaManager.Instance.quanpingsmallParticle.transform.position = Vector3.up * 0.5f;
		PartyDecoaManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash", 1f, 0f);
		yield return new WaitForSeconds(1.5f);
		BlockLayer.Remove(0f);
		// The listener is added before Close so the style change runs as the popup closes.
		onCloseEvent.AddListener(delegate
		{
			PartyDecoaManager.Instance.viewController.ChangeDecoraLight(m_StyleIndex);
		});
		Close();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GamePageManager.gamePageInstance.ResetSoundRandCount();
		// Loaded part textures and sprites are destroyed at once, but only if the assembly view
		// was ever shown.
		if (m_Parts && m_Parts.parent.gameObject.activeSelf)
		{
			foreach (Image image in m_Parts.GetComponentsInChildren<Image>())
			{
				if (image.sprite)
				{
					DestroyImmediate(image.sprite.texture);
					DestroyImmediate(image.sprite);
				}
			}
		}
	}
}
