using UnityEngine;

/// <summary>
/// Single-axis setters for Transform (and so RectTransform). Each reads the Vector3, changes one
/// component and assigns it back.
/// </summary>
public static class TransformExtensions
{
    public static void SetScaleX(this Transform t, float x)
    {
        Vector3 scale = t.localScale;
        scale.x = x;
        t.localScale = scale;
    }

    public static void SetScaleXToPositive(this Transform t)
    {
        Vector3 scale = t.localScale;
        scale.x = Mathf.Abs(scale.x);
        t.localScale = scale;
    }

    public static void SetPosY(this Transform t, float y)
    {
        Vector3 position = t.position;
        position.y = y;
        t.position = position;
    }

    public static void SetLocalPosX(this Transform t, float x)
    {
        Vector3 position = t.localPosition;
        position.x = x;
        t.localPosition = position;
    }
}
