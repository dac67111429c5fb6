using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of a page: loads the pictures listed in preloadPaths, calls Init, removes the loading
/// layer, then calls OnLoadingRemoved. Subclasses must not define Start.
/// </summary>
public abstract class BasePageManager : MonoBehaviour
{
    public static Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

    public static Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();

    /// <summary>
    /// Kept across pages, e.g. "UnlockedMap" from a level to the map.
    /// </summary>
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

    /// <summary>
    /// Streaming-asset paths, also the keys of loadedTexture2D and loadedSprite.
    /// </summary>
    public string[] preloadPaths = new string[0];

    protected virtual IEnumerator Start()
    {
        yield return BaseView.LoadPictures(preloadPaths, loadedTexture2D, loadedSprite);
        Init();
        Loading loading = FindObjectOfType<Loading>();
        if (loading)
        {
            DestroyImmediate(loading.gameObject);
        }
        OnLoadingRemoved();
    }

    protected abstract void Init();

    protected abstract void OnLoadingRemoved();

    /// <summary>
    /// Destroys and forgets every loaded picture.
    /// </summary>
    protected void DestroyLoaded()
    {
        BaseView.DestroyPictures(loadedTexture2D, loadedSprite);
    }

    protected virtual void OnDestroy()
    {
        DestroyLoaded();
    }
}
