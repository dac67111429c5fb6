/*
 * Sets up the map page's corner buttons. Init gives the store button its texture. ShowUI slides
 * the buttons in one after another and then links the sound toggle to the saved audio setting, and
 * OnAudioChange keeps that setting, the toggle and the global volume in step.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapUIController : MonoBehaviour
{
    public Toggle btnSound;
    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnStore;

    public void Init()
    {
        btnStore.GetComponent<RawImage>().texture = BasePageManager.loadedTexture2D["HomePage/store.png"];
    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);
        // The slide-ins are staggered by delays of 0, 0.1, 0.2 and 0.4 s.
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");

        btnMoregame.DOAnchorPosY(-170f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);

        (btnSound.transform as RectTransform).DOAnchorPosY(-50, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);

        btnStore.DOAnchorPosX(-80, 0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);

        int audio = PlayerPrefs.GetInt("audio", 1);
        // A saved 1 means sound on, so the toggle is on when sound is muted.
        btnSound.isOn = (audio == 0);
        // The listener is added after isOn is set, so setting the first value doesn't run
        // OnAudioChange, play its click or save again.
        btnSound.onValueChanged.AddListener(OnAudioChange);
    }

    private void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSound.isOn = flag;
        PlayerPrefs.SetInt("audio", flag ? 0 : 1);
        // The toggle on gives 0 saved and volume 0; off gives 1 for both.
        AudioListener.volume = flag ? 0 : 1;
        PlayerPrefs.Save();
    }
}
