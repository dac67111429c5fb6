using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A part of a page with its own pictures: StartPreLoad loads preloadPaths, then PreLoadComplete
/// raises OnPreloaded.
/// </summary>
public class BaseView : MonoBehaviour
{
    /// <summary>
    /// Streaming-asset paths, also the keys of loadedTexture2D and loadedSprite.
    /// </summary>
    public string[] preloadPaths = new string[0];

    public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

    public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();

    public event Action OnPreloaded;

    public void StartPreLoad()
    {
        StartCoroutine(PreLoad());
    }

    private IEnumerator PreLoad()
    {
        yield return LoadPictures(preloadPaths, loadedTexture2D, loadedSprite);
        PreLoadComplete();
    }

    /// <summary>
    /// Loads each path from streaming assets as a texture and a sprite, keyed by the path.
    /// </summary>
    public static IEnumerator LoadPictures(string[] paths, Dictionary<string, Texture2D> textures, Dictionary<string, Sprite> sprites)
    {
        foreach (string path in paths)
        {
            WWW www = new WWW(FileUtil.streamingAssetPath + path);
            yield return www;
            Texture2D tex = www.textureNonReadable;
            tex.name = path;
            textures[path] = tex;
            sprites[path] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            www.Dispose();
        }
    }

    /// <summary>
    /// Destroys and forgets the loaded pictures.
    /// </summary>
    public static void DestroyPictures(Dictionary<string, Texture2D> textures, Dictionary<string, Sprite> sprites)
    {
        foreach (Sprite sprite in sprites.Values)
        {
            Destroy(sprite);
        }
        foreach (Texture2D tex in textures.Values)
        {
            Destroy(tex);
        }
        sprites.Clear();
        textures.Clear();
    }

    protected virtual void PreLoadComplete()
    {
        if (OnPreloaded != null)
        {
            OnPreloaded();
        }
    }

    /// <summary>
    /// Loads a picture from streaming assets into the renderer, destroying the sprite and texture
    /// it showed before; on error it keeps no sprite and the callback gets null.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        return LoadAndReplace(url, () => sr.sprite, s => sr.sprite = s, callBack);
    }

    /// <summary>
    /// As the SpriteRenderer one, for a UI Image.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, Image image, Action<Texture2D> callBack = null)
    {
        return LoadAndReplace(url, () => image.sprite, s => image.sprite = s, callBack);
    }

    private IEnumerator LoadAndReplace(string url, Func<Sprite> get, Action<Sprite> set, Action<Texture2D> callBack)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        Sprite old = get();
        if (old)
        {
            DestroyImmediate(old.texture);
            DestroyImmediate(old);
        }
        Texture2D tex = null;
        if (string.IsNullOrEmpty(www.error))
        {
            tex = www.textureNonReadable;
            tex.wrapMode = TextureWrapMode.Clamp;
            tex.name = url;
            set(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
        }
        else
        {
            set(null);
        }
        www.Dispose();
        if (callBack != null)
        {
            callBack(tex);
        }
    }

    protected virtual void OnDestroy()
    {
        DestroyPictures(loadedTexture2D, loadedSprite);
    }
}
