/*
 * Small helpers for logging, sprites, sizes, layout and lists. They are global because
 * PELVIREX.Extensions is a namespace.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
    public static void Log(this string message, string tag = "")
    {
        // A null or empty tag logs the message alone; otherwise the text is "tag: message".
        Debug.Log(string.IsNullOrEmpty(tag) ? message : tag + ": " + message);
    }

    public static void CreateSprite(this Image image, Texture2D texture)
    {
        // A new sprite is made on each call; ClearSelf frees it together with its texture.
        image.sprite = texture.ToSprite();
    }

    public static Sprite ToSprite(this Texture2D texture)
    {
        // The sprite covers the whole texture, with its pivot at the centre.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Bytes as text with a unit, e.g. 1536 -> "1.5 KB".
    /// </summary>
    public static string GetMemoryFormat(this float bytes)
    {
        string[] units = { "B", "KB", "MB", "GB", "TB" };
        int u = 0;
        // Example: 5242880 bytes is divided twice, giving 5 and "MB"; sizes past TB stay in TB,
        // and negative values scale by their magnitude.
        while (Math.Abs(bytes) >= 1024f && u < units.Length - 1)
        {
            bytes /= 1024f;
            u++;
        }
        return bytes.ToString("0.##") + " " + units[u];
    }

    public static void ForceRebuildLayoutImmediateInNextFrame(RectTransform rt)
    {
        // The first call, made at once by Coroutine, only sets waited and returns true so one
        // frame passes; the call in the next frame rebuilds and returns false, which ends the
        // coroutine.
        bool waited = false;
        CommonManager.Coroutine(() =>
        {
            if (!waited)
            {
                waited = true;
                return true;
            }
            // The element may have been destroyed during the frame that passed.
            if (rt != null)
                LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
            return false;
        });
    }

    public static string Cut(this string s, int length)
    {
        if (s == null || s.Length <= length)
            return s;
        // The result is three characters longer than length: Cut("Pictogram", 4) gives "Pict...".
        return s.Substring(0, length) + "...";
    }

    /// <summary>
    /// Frees a sprite made for this image (and its texture) and leaves the image empty.
    /// </summary>
    public static void ClearSelf(this Image image)
    {
        if (image.sprite != null)
        {
            // The texture is destroyed too, so this suits only sprites whose texture nothing else
            // uses, such as those made by CreateSprite.
            if (image.sprite.texture != null)
                UnityEngine.Object.Destroy(image.sprite.texture);
            UnityEngine.Object.Destroy(image.sprite);
            image.sprite = null;
        }
    }

    public static void CompleteClear(this List<GameObject> list, bool destroy)
    {
        // With destroy false the objects survive and are only dropped from the list.
        if (destroy)
            foreach (GameObject go in list)
                if (go != null)
                    UnityEngine.Object.Destroy(go);
        list.Clear();
    }

    public static void ClearAndDestroy(this List<Outline> list)
    {
        foreach (Outline o in list)
            if (o != null)
                UnityEngine.Object.Destroy(o);
        list.Clear();
    }

    public static T Convert<T>(this object o)
    {
        // A plain cast: a wrong type throws InvalidCastException, and null cast to a value type
        // throws NullReferenceException.
        return (T)o;
    }

    /// <summary>
    /// Stretches the element over its (new) parent with zero offsets.
    /// </summary>
    public static void ResetPositions(this RectTransform rt)
    {
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// Stretches the element over the whole parent.
    /// </summary>
    public static void ResetPositionsFit(this RectTransform rt)
    {
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        // This is the only difference from ResetPositions: the scale goes back to one, undoing any
        // scale carried over from the old parent.
        rt.localScale = Vector3.one;
    }

    public static long GetSizeOf(this string s)
    {
        // Counts UTF-8 bytes, not characters: "ą" gives 2.
        return Encoding.UTF8.GetByteCount(s);
    }

    public static byte[] ToBytesSerialize(this string s)
    {
        return Encoding.UTF8.GetBytes(s);
    }

    public static string FromBytesSerialize(this byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes);
    }

    public static void ScrollHorizontally(this ScrollRect scroll, float value)
    {
        // The position is clamped to 0..1: from 0.9, a step of 0.25 gives 1.
        scroll.horizontalNormalizedPosition = Math.Max(0f, Math.Min(1f, scroll.horizontalNormalizedPosition + value));
    }

    public static void ScrollVertically(this ScrollRect scroll, float value)
    {
        scroll.verticalNormalizedPosition = Math.Max(0f, Math.Min(1f, scroll.verticalNormalizedPosition + value));
    }

    public static void SetParents(this List<GameObject> list, Transform parent)
    {
        // Passing false keeps local position, rotation and scale rather than world ones.
        foreach (GameObject go in list)
            go.transform.SetParent(parent, false);
    }

    /// <summary>
    /// Sizes the cells so that cols x rows of them fill the grid's rectangle.
    /// </summary>
    public static void SetCellSize(this GridLayoutGroup grid, int cols, int rows)
    {
        Rect r = grid.GetComponent<RectTransform>().rect;
        // Example: width 500, spacing 10 and 4 columns give (500 - 30) / 4 = 117.5 per cell; cols
        // and rows must be at least 1.
        grid.cellSize = new Vector2((r.width - grid.spacing.x * (cols - 1)) / cols, (r.height - grid.spacing.y * (rows - 1)) / rows);
    }
}
