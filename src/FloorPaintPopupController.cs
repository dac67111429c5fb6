/*
 * Runs a drawing popup in which the player paints on a canvas, places stickers and tints a
 * background, then captures the result as a texture when the popup closes. One tool bar at a time
 * sits inside secondContent, and Update reads that bar to decide whether mouse input paints.
 * Stickers are built by AddSticker, picked by OnDown, dragged, pinched and rotated in Update, and
 * dropped by OnUp or when all touches end. Close renders the screenshot camera into a render
 * texture and crops it, and OnClose passes that texture and the background color to the view
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class FloorPaintPopupController : BasePopUp
{
	[Space]
	public RectTransform secondContent;
	public RectTransform penIcons;
	public RectTransform stickerIcons;
	public RectTransform bgColorIcons;

	public Image bg;
	public RenderTexturePainter paintCanvas;
	public RectTransform stickerContainer;

	public Camera screenShotCamera;
	public Transform rect;

	/// <summary>
	/// Sticker currently being dragged or pinched; null when no sticker is held.
	/// </summary>
	private GameObject m_SelectedSticker;
	private Texture2D m_ScreenTexture;

	public Material maskMat;
	public RectTransform handTip;

	/// <summary>
	/// lastDistance and preRadian hold the previous frame's finger spacing and angle, so each frame
	/// applies only the change since the last one.
	/// </summary>
	private float lastDistance;
	private float preRadian;
	/// <summary>
	/// Set once a two-finger gesture starts and cleared only when all touches end on mobile, so
	/// lifting one finger does not make the sticker jump to the remaining finger.
	/// </summary>
	private bool isTwoFinger;

	/// <summary>
	/// Sound list handed to the page manager in OnShow; PlayRandomSound picks from it.
	/// </summary>
	private string[] m_Sounds = new string[] {
			"lv5/satisfying2",
			"lv5/nice",
			"lv5/perfect",
			"lv5/stunning",
			"lv5/great",
			"lv5/good_job",
		};

	private void Awake()
	{
		penIcons.gameObject.SetActive(false);
		stickerIcons.gameObject.SetActive(false);
		bgColorIcons.gameObject.SetActive(false);
	}

	protected override void OnUnlockContents()
	{
		UnlockToolIcons(penIcons);
		UnlockToolIcons(stickerIcons);
		UnlockToolIcons(bgColorIcons);
	}

	protected override void OnShow()
	{
		base.OnShow();

		GamePageManager.gamePageInstance.ResetSoundRandCount();
		GamePageManager.gamePageInstance.SetSounds(m_Sounds);

		// The pen bar is the default tool, so painting works as soon as the popup opens.
		ShowSecondBar(penIcons);

		paintCanvas.canvasMat.SetFloat("_BlendSrc", 1f);
	}

	public void ShowSecondBar(RectTransform bar)
	{
		// Parks the previous bar first, so secondContent holds at most one child and Update can
		// test GetChild(0).
		ClearSecondBarContent();

		bar.gameObject.SetActive(true);
		bar.SetParent(secondContent);
		bar.localScale = Vector3.one;
		// Starts the bar 30% of its width to the right and slides it to 0, e.g. a 1000-wide bar
		// starts at x = 300.
		bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0f);

		secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
		secondContent.anchoredPosition = Vector2.zero;

		bar.DOKill();
		bar.DOAnchorPosX(0f, 1f).SetDelay(0.1f).SetEase(Ease.OutBack);

		// Sticker colliders and multi-touch are on only while the sticker bar is shown, so
		// stickers cannot be grabbed while painting or picking a color.
		if(bar == stickerIcons)
		{
			foreach(Collider2D co in stickerContainer.GetComponentsInChildren<Collider2D>(true))
			{
				co.enabled = true;
			}

			Input.multiTouchEnabled = true;
		}
		else
		{
			foreach(Collider2D co in stickerContainer.GetComponentsInChildren<Collider2D>(true))
			{
				co.enabled = false;
			}

			Input.multiTouchEnabled = false;
		}
	}

	private void ClearSecondBarContent()
	{
		// Only child 0 is moved; the parked bar goes far off screen and is hidden until shown
		// again.
		if(secondContent.childCount > 0)
		{
			RectTransform bar = secondContent.GetChild(0) as RectTransform;
			bar.SetParent(transform);
			bar.anchoredPosition = new Vector2(2000f, 2000f);
			bar.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// While the purchase popup exists, no painting or sticker input is handled.
		if(IapPopUp.Instance != null) return;

		//paint canvas
		if(secondContent.childCount > 0 && secondContent.GetChild(0) == penIcons)
		{
			if(Input.GetMouseButton(0))
			{
				paintCanvas.Drawing(Input.mousePosition);
			}
			else if(Input.GetMouseButtonUp(0))
			{
				paintCanvas.EndDraw();
			}
		}

		//sticker
		if(m_SelectedSticker)
		{
			if(Input.touchCount < 2)
			{
				if(!isTwoFinger)
				{
					// Single-finger drag: the sticker follows the pointer in world space but keeps
					// its own z, which sets its draw order.
					Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					pos.z = m_SelectedSticker.transform.position.z;
					m_SelectedSticker.transform.position = pos;
				}
			}
			else
			{
				//缩放  
				Touch t1 = Input.touches[0];
				Touch t2 = Input.touches[1];
				float distance = t1.position.x - t2.position.x; //求两个手指位置的差值
				float distance1 = t1.position.y - t2.position.y; //求两个手指位置的差值
				float newdistance = Mathf.Sqrt((distance * distance) + (distance1 * distance1));  //计算两个手指间的距离
				// On the first two-finger frame the previous distance and angle are seeded with
				// the current ones, so the change starts at zero.
				if(!isTwoFinger)
					lastDistance = newdistance;
				float movedScale = newdistance - lastDistance; //前后两次距离的差值  
				// Pixel change in finger spacing is added straight to the scale, e.g. fingers
				// going from 200 to 230 px apart grow a scale of 100 to 130, then the result is
				// clamped to 70..300.
				m_SelectedSticker.transform.localScale += new Vector3(movedScale, movedScale, 0);
				if(m_SelectedSticker.transform.localScale.x < 70)
				{
					m_SelectedSticker.transform.localScale = new Vector3(70, 70, 1);
				}
				else if(m_SelectedSticker.transform.localScale.x > 300)
				{
					m_SelectedSticker.transform.localScale = new Vector3(300, 300, 1);
				}
				lastDistance = newdistance;
				//旋转
				float currentRadian = Mathf.Atan2((Input.touches[0].position.y - Input.touches[1].position.y), (Input.touches[0].position.x - Input.touches[1].position.x));
				if(!isTwoFinger)
					preRadian = currentRadian;
				m_SelectedSticker.transform.Rotate(0f, 0f, Mathf.Rad2Deg * (currentRadian - preRadian));
				preRadian = currentRadian;

				isTwoFinger = true;
			}
		}

		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if(Input.touchCount == 0)
			{
				isTwoFinger = false;
				if(m_SelectedSticker)
				{
					// A sticker released with its local position outside the container's 0..size
					// box is deleted rather than kept off the canvas.
					if(m_SelectedSticker.transform.localPosition.x < 0 || m_SelectedSticker.transform.localPosition.x > stickerContainer.sizeDelta.x
					   || m_SelectedSticker.transform.localPosition.y < 0 || m_SelectedSticker.transform.localPosition.y > stickerContainer.sizeDelta.y)
					{
						Destroy(m_SelectedSticker.gameObject);
					}
					m_SelectedSticker = null;
				}
			}
		}
	}

	public void AddSticker(GameObject go)
	{
		// The container holds at most 20 stickers; beyond that only an error sound plays.
		if(stickerContainer.childCount < 20)
		{
			GameObject temp = new GameObject(go.name);
			SpriteRenderer sprite = temp.AddComponent<SpriteRenderer>();
			sprite.material = maskMat;
			sprite.sortingLayerName = "UI";
			sprite.sortingOrder = 10;
			// The sticker's sprite comes from the button's child named "Icon".
			sprite.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
			temp.transform.parent = stickerContainer;
			temp.layer = stickerContainer.gameObject.layer;
			// A scale of 100 sits inside the 70..300 range the pinch clamp allows.
			temp.transform.localScale = Vector3.one * 100f;
			// New stickers start at the container center; childCount already includes this one, so
			// the third sticker gets z = -0.003 and lies in front of older ones.
			temp.transform.localPosition = new Vector3(stickerContainer.sizeDelta.x * 0.5f, stickerContainer.sizeDelta.y * 0.5f, -stickerContainer.childCount * 0.001f);
			BoxCollider2D bc = temp.AddComponent<BoxCollider2D>();
			// The trigger collider lets the sticker be picked by touch.
			bc.isTrigger = true;

			GamePageManager.gamePageInstance.PlayRandomSound();
		}
		else
		{
			AudioManager.Instance.PlaySoundEffect("UI/Error", 1f, 0.2f);
		}
	}

	private void OnDown(SpriteLayerInputManager.TouchEvent evt)
	{
		// Picks a sticker only when none is held and the pressed object is a direct child of the
		// container.
		if(m_SelectedSticker == null && m_SelectedSticker != evt.pressObject && evt.pressObject.transform.parent == stickerContainer)
		{
			m_SelectedSticker = evt.pressObject;
			m_SelectedSticker.transform.SetAsLastSibling();

			// After moving the picked sticker last, z is rewritten from sibling order (child i
			// gets -i * 0.001), so the held sticker is drawn in front.
			for(int i = 0; i < stickerContainer.childCount; i++)
			{
				Transform t = stickerContainer.GetChild(i);
				Vector3 pos = t.localPosition;
				pos.z = -i * 0.001f;
				t.localPosition = pos;
			}
		}
	}

	private void OnUp(SpriteLayerInputManager.TouchEvent evt)
	{
		if(m_SelectedSticker && m_SelectedSticker == evt.pressObject && evt.pressObject.transform.parent == stickerContainer)
		{
			var t = m_SelectedSticker.transform;
			// Same bounds test as in Update: a sticker dropped outside the container is destroyed.
			if(t.localPosition.x < 0 || t.localPosition.x > stickerContainer.sizeDelta.x || t.localPosition.y < 0 || t.localPosition.y > stickerContainer.sizeDelta.y)
			{
				Destroy(m_SelectedSticker.gameObject);
			}
			m_SelectedSticker = null;
		}
	}

	public void ChangePenColor(GameObject go)
	{
		// The button named "Item_0" selects the colorful line; any other reads its color from its
		// child named "Color".
		if(go.name == "Item_0")
		{
			paintCanvas.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
		}
		else
		{
			paintCanvas.paintType = RenderTexturePainter.PaintType.DrawLine;
			paintCanvas.penColor = go.transform.Find("Color").GetComponent<Image>().color;
		}

		GamePageManager.gamePageInstance.PlayRandomSound();
	}

	public void ChangeBgColor(GameObject go)
	{
		bg.DOKill();
		bg.DOColor(go.transform.Find("Color").GetComponent<Image>().color, 0.5f);

		GamePageManager.gamePageInstance.PlayRandomSound();
	}

	public void Clear()
	{
		paintCanvas.ClearCanvas();

		// Children are collected first and destroyed afterwards, so the loop over childCount is
		// not walking a list that Destroy changes.
		List<GameObject> delList = new List<GameObject>();
		for(int i = 0; i < stickerContainer.childCount; i++)
		{
			delList.Add(stickerContainer.GetChild(i).gameObject);
		}
		foreach(GameObject go in delList)
		{
			Destroy(go);
		}

		bg.DOKill();
		bg.DOColor(Color.white, 0.5f);
		// Only the first toggle found on is turned off and its graphic reset to white.
		foreach(Toggle t in bgColorIcons.GetComponentsInChildren<Toggle>(true))
		{
			if(t.isOn)
			{
				t.isOn = false;
				t.graphic.color = Color.white;
				break;
			}
		}
	}

	public override void Close()
	{
		int tempAntiAliasing = QualitySettings.antiAliasing;
		// Anti-aliasing is turned off for the capture and restored afterwards.
		QualitySettings.antiAliasing = 0;

		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 0);
		Graphics.SetRenderTarget(rt);
		// Clears to white with zero alpha, so unpainted areas come out transparent in the captured
		// texture.
		GL.Clear(true, true, new Color(1f, 1f, 1f, 0f));
		RenderTexture.active = null;

		// The two children of rect mark the capture corners: p1 is top-left and p2 bottom-right in
		// screen space, e.g. p1 (100, 800) and p2 (900, 200) give x 100, y 200, width 800, height
		// 600.
		Vector3 p1 = this.rect.GetChild(0).position;
		Vector3 p2 = this.rect.GetChild(1).position;
		Rect rect = new Rect();
		p1 = Camera.main.WorldToScreenPoint(p1);
		p2 = Camera.main.WorldToScreenPoint(p2);
		rect.x = p1.x;
		rect.y = p2.y;
		rect.width = p2.x - p1.x;
		rect.height = p1.y - p2.y;

		screenShotCamera.gameObject.SetActive(true);
		screenShotCamera.targetTexture = rt;
		screenShotCamera.Render();
		RenderTexture.active = rt;

		//截屏
		m_ScreenTexture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
		// ReadPixels copies from RenderTexture.active, which is set to the rendered texture just
		// above.
		m_ScreenTexture.ReadPixels(rect, 0, 0, false);
		m_ScreenTexture.Apply();
		RenderTexture.active = null;
		rt.Release();
		// The screenshot camera is destroyed after one capture.
		Destroy(screenShotCamera.gameObject);

		QualitySettings.antiAliasing = tempAntiAliasing;

		base.Close();
	}

	protected override void OnClose()
	{
		// m_ScreenTexture is set only in Close; here it is handed on with the current background
		// color.
		PartyDecoaManager.Instance.viewController.ShowFloorPaint(bg.color, m_ScreenTexture);
		base.OnClose();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		GamePageManager.gamePageInstance.ResetSoundRandCount();

		// Multi-touch may still be on if the sticker bar was open, so it is turned off here.
		Input.multiTouchEnabled = false;
	}
}
