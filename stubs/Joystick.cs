// Stands in for the Joystick control of an outside on-screen joystick pack: a UI stick whose handle the player drags; moving the handle is that drag.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public RectTransform handle;
    [Tooltip("Handle travel for a full deflection; 0 takes half the joystick's own size")]
    [SerializeField] private float radius;

    public float Horizontal => Axis(handle.anchoredPosition.x, Size.x);
    public float Vertical => Axis(handle.anchoredPosition.y, Size.y);

    private Vector2 Size => transform is RectTransform rect ? rect.sizeDelta : Vector2.zero;

    /// <summary>The handle's offset from the centre over the radius, clamped to -1..1.</summary>
    private float Axis(float offset, float size)
    {
        float r = radius > 0f ? radius : size / 2f;
        return r > 0f ? Mathf.Clamp(offset / r, -1f, 1f) : 0f;
    }
}
