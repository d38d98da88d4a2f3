// Stand-ins for the 2D toolkit's components, written from their callers: DynamicAsset,
// SpriteMask, Particle2DSystem, RenderTexturePainter, PaintCompleteChecker, Native2dScreenUtil.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>Loads the image that url names, under the streaming-assets folder, into the object's
/// SpriteRenderer or Image; a blank placeholder when the file isn't there.</summary>
public class DynamicAsset : MonoBehaviour
{
    static readonly Dictionary<string, Sprite> _cache = new Dictionary<string, Sprite>();

    public bool autoLoad = true;
    public bool cacheAsset;
    public UnityEvent onInited = new UnityEvent();
    [SerializeField] string _url;
    string _loaded;

    public string url
    {
        get { return _url; }
        set { _url = value; Load(); }
    }

    void Start()
    {
        if (autoLoad && !string.IsNullOrEmpty(_url) && _loaded != _url) Load();
    }

    void Load()
    {
        _loaded = _url;
        Sprite sprite;
        if (!cacheAsset || !_cache.TryGetValue(_url, out sprite))
        {
            string path = Path.Combine(Application.streamingAssetsPath, _url ?? string.Empty);
            Texture2D tex = new Texture2D(1, 1) { name = _url };
            if (File.Exists(path)) tex.LoadImage(File.ReadAllBytes(path));
            sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            if (cacheAsset) _cache[_url] = sprite;
        }
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null) sr.sprite = sprite;
        Image img = GetComponent<Image>();
        if (img != null) img.sprite = sprite;
        if (onInited != null) onInited.Invoke();
    }
}

public class SpriteMask : MonoBehaviour
{
    /// <summary>The visible part of the masked sprite, in world units.</summary>
    public Rect maskSize;
}

public class Particle2DSystem : MonoBehaviour
{
    public bool isPlaying { get; private set; }
    public void Play() { isPlaying = true; }
}

/// <summary>Paints (or erases) round brush dabs at screen points into a texture laid over
/// canvasSize world units centred on the object.</summary>
public class RenderTexturePainter : MonoBehaviour
{
    public Vector2 canvasSize = new Vector2(2, 2);
    public float brushSize = 0.3f;
    public int pixelsPerUnit = 50;
    public bool isErase;
    Texture2D _texture;

    public Texture2D texture
    {
        get
        {
            if (_texture == null) _texture = new Texture2D(Mathf.CeilToInt(canvasSize.x * pixelsPerUnit), Mathf.CeilToInt(canvasSize.y * pixelsPerUnit));
            return _texture;
        }
    }

    public void ClickDraw(Vector3 screenPos)
    {
        Vector3 w = Camera.main.ScreenToWorldPoint(screenPos) - transform.position;
        float cx = (w.x + canvasSize.x / 2) * pixelsPerUnit, cy = (w.y + canvasSize.y / 2) * pixelsPerUnit, r = brushSize * pixelsPerUnit;
        Texture2D t = texture;
        Color dab = isErase ? Color.clear : Color.white;
        for (int y = Math.Max(0, (int)(cy - r)); y < Math.Min(t.height, (int)(cy + r) + 1); y++)
            for (int x = Math.Max(0, (int)(cx - r)); x < Math.Min(t.width, (int)(cx + r) + 1); x++)
                if ((x - cx) * (x - cx) + (y - cy) * (y - cy) <= r * r) t.SetPixel(x, y, dab);
    }

    /// <summary>Finishes the picture at once: all painted, or all erased when erasing.</summary>
    public void ShowScribbleComplete()
    {
        Texture2D t = texture;
        Color dab = isErase ? Color.clear : Color.white;
        for (int y = 0; y < t.height; y++)
            for (int x = 0; x < t.width; x++) t.SetPixel(x, y, dab);
    }
}

/// <summary>Marks the cells of a grid over areaSize world units, centred on the object, that
/// ClickDraw's brush has covered; Progress is the covered share.</summary>
public class PaintCompleteChecker : MonoBehaviour
{
    public Vector2 areaSize = new Vector2(2, 2);
    public int gridSize = 10;
    public float brushSize = 0.3f;
    bool[] _cells;
    int _covered;

    public float Progress { get { return _cells == null ? 0 : _covered / (float)_cells.Length; } }

    public void ClickDraw(Vector3 screenPos)
    {
        if (_cells == null) _cells = new bool[gridSize * gridSize];
        Vector3 w = Camera.main.ScreenToWorldPoint(screenPos) - transform.position;
        for (int i = 0; i < _cells.Length; i++)
        {
            if (_cells[i]) continue;
            float x = ((i % gridSize) + 0.5f) / gridSize * areaSize.x - areaSize.x / 2 - w.x;
            float y = ((i / gridSize) + 0.5f) / gridSize * areaSize.y - areaSize.y / 2 - w.y;
            if (x * x + y * y <= brushSize * brushSize) { _cells[i] = true; _covered++; }
        }
    }
}

/// <summary>The main camera's visible world size.</summary>
public static class Native2dScreenUtil
{
    public static float GetScreenHeight() { return Camera.main.orthographicSize * 2; }
    public static float GetScreenWidth() { return GetScreenHeight() * Screen.width / Screen.height; }
}
