// Stand-in for NGUI: widgets, labels, sprites, grid, scroll view, panel, input, button, toggle,
// EventDelegate, NGUITools and the scale tween. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 20;
    public Vector2 localSize => new Vector2(width, height);
}

/// <summary>Grows with its text: width is the longest line's characters times fontSize.</summary>
public class UILabel : UIWidget
{
    string _text = string.Empty;
    public int fontSize = 20;
    public float floatSpacingX;

    public string text
    {
        get => _text;
        set
        {
            _text = value ?? string.Empty;
            var lines = _text.Split('\n');
            // Width here is characters times fontSize; NGUI measures the glyphs of the label's
            // font.
            width = lines.Max(l => l.Length) * fontSize;
            height = lines.Length * fontSize;
        }
    }
}

public class UISprite : UIWidget { }

/// <summary>Lays its active children out in a column.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 100f;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf) list.Add(transform.GetChild(i));
        return list;
    }

    public void Reposition()
    {
        var list = GetChildList();
        // Always one column spaced by cellHeight; NGUI's grid can also arrange horizontally by
        // cellWidth and wrap at maxPerLine.
        for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(0f, -cellHeight * i, 0f);
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Only zeroes the local position; NGUI moves the content back to the view's start from its
    /// bounds.
    /// </summary>
    public void ResetPosition() => transform.localPosition = Vector3.zero;
}

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
}

public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}

/// <summary>A handler as NGUI keeps it: a target script and a method name.</summary>
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    /// <summary>
    /// Finds only a parameterless method; NGUI's EventDelegate can also pass parameters set on the
    /// delegate.
    /// </summary>
    public void Execute() => target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(target, null);
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        current = this;
        try { onClick.ForEach(d => d.Execute()); }
        finally { current = null; }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool _value;

    public bool value
    {
        get => _value;
        set
        {
            if (_value == value) return;
            _value = value;
            current = this;
            try { onChange.ForEach(d => d.Execute()); }
            finally { current = null; }
        }
    }

    void OnClick() => value = !value;
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }
}

public class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

    public float duration = 1f;
    public float delay;
    public Method method;
    protected float startTime;
}

/// <summary>Moves localScale from where it was to the target over duration, after delay (linearly).</summary>
public class TweenScale : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.duration = duration;
        tween.startTime = Time.time;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        float f = duration <= 0f ? 1f : (Time.time - startTime - delay) / duration;
        if (f < 0f) return;
        // The method field is not read here; NGUI eases by it.
        transform.localScale = Vector3.Lerp(from, to, Math.Min(f, 1f));
        if (f >= 1f) enabled = false;
    }
}
