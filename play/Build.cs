/*
 * Static factories that create GameObjects in code with the components a scene or prefab needs.
 * Scene makes a tagged camera and then a Canvas root, and Go places a plain object under an
 * optional parent. Sprite builds on Go; Image, Text and Button build on Ui, each adding its own
 * component to the object the helper beneath made. Every sprite and image gets the Blank sprite,
 * and Add attaches any component to a given component's GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers for the scene and prefab builders: the objects the inspector would hold, with blank
/// placeholder art.
/// </summary>
public static class Build
{
    public static Sprite Blank
    {
        get
        {
            // Each read creates a new 64x64 texture and sprite with its pivot at the centre (0.5,
            // 0.5); nothing is cached, so every caller gets its own instance.
            return UnityEngine.Sprite.Create(new Texture2D(64, 64) { name = "blank" }, new Rect(0, 0, 64, 64), Vector2.one * 0.5f);
        }
    }

    /// <summary>The main camera and the UI root, for a scene.</summary>
    public static RectTransform Scene()
    {
        var cam = Go("Main Camera", null, 0, 0).AddComponent<Camera>();
        cam.gameObject.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return Canvas();
    }

    public static RectTransform Canvas(string name = "Canvas", int sortingOrder = 0)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.AddComponent<Canvas>().sortingOrder = sortingOrder;
        var rt = (RectTransform)go.transform;
        // The root is scaled to 0.01, so its 768x1136 size spans 7.68 x 11.36 world units.
        rt.localScale = Vector3.one * 0.01f;
        rt.sizeDelta = new Vector2(768, 1136);
        return rt;
    }

    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // worldPositionStays false keeps the local values as given; a null parent leaves the
        // object at the scene root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static SpriteRenderer Sprite(string name, Transform parent, float x, float y, float w = 0, float h = 0)
    {
        var sr = Go(name, parent, x, y).AddComponent<SpriteRenderer>();
        sr.sprite = Blank;
        // A collider is added only for a positive width, and h is used as given, so a positive w
        // with h left at 0 gives a zero-height box.
        if (w > 0)
        {
            sr.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        }
        return sr;
    }

    public static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rt.SetParent(parent, false);
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    public static Image Image(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var img = Ui(name, parent, x, y, w, h).gameObject.AddComponent<Image>();
        img.sprite = Blank;
        return img;
    }

    public static Button Button(string name, Transform parent, float x, float y, UnityAction onClick, float w = 100, float h = 100)
    {
        var btn = Image(name, parent, x, y, w, h).gameObject.AddComponent<Button>();
        btn.onClick.AddListener(onClick);
        return btn;
    }

    public static Text Text(string name, Transform parent, float x = 0, float y = 0, float w = 400, float h = 60)
    {
        var text = Ui(name, parent, x, y, w, h).gameObject.AddComponent<Text>();
        text.raycastTarget = false;
        return text;
    }

    public static T Add<T>(Component c) where T : Component
    {
        return c.gameObject.AddComponent<T>();
    }
}
