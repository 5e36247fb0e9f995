/*
 * Tells whether a target lies behind a transform, meaning the direction to the target points away
 * from its forward axis.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static bool IsTargetTransformBehind(this Transform instance, Transform targetTransform)
    {
        return Vector3.Dot((targetTransform.position - instance.position).normalized, instance.forward) < 0;
    }
}
