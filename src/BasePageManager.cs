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
        foreach (string path in preloadPaths)
        {
            WWW www = new WWW(FileUtil.streamingAssetPath + path);
            yield return www;
            Texture2D tex = www.textureNonReadable;
            tex.name = path;
            loadedTexture2D[path] = tex;
            loadedSprite[path] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            www.Dispose();
        }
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
        foreach (Sprite sprite in loadedSprite.Values)
        {
            Destroy(sprite);
        }
        foreach (Texture2D tex in loadedTexture2D.Values)
        {
            Destroy(tex);
        }
        loadedSprite.Clear();
        loadedTexture2D.Clear();
    }

    protected virtual void OnDestroy()
    {
        DestroyLoaded();
    }
}
