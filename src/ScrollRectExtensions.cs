/*
 * Moves a scroll view's content so that a chosen child lines up with the viewport. It sets the
 * content position to the negated sum of the viewport's and the child's local positions.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
    public static Vector2 GetSnapToPositionToBringChildIntoView(this ScrollRect instance, RectTransform child)
    {
        // Layout is forced to update first so the child's local position is current.
        Canvas.ForceUpdateCanvases();

        Vector2 viewportLocalPosition = instance.viewport.localPosition;
        Vector2 childLocalPosition = child.localPosition;

        Vector2 result = new Vector2(
            -(viewportLocalPosition.x + childLocalPosition.x),
            -(viewportLocalPosition.y + childLocalPosition.y)
        );

        return result;
    }

    public static void SetItemAsActive(this ScrollRect instance, RectTransform itemRect)
    {
        // Content is placed at once, with no animation and no clamping here.
        instance.content.localPosition = GetSnapToPositionToBringChildIntoView(instance, itemRect);
    }
}
