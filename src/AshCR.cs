/*
 * Builds coroutines that ease a transform's world position or local rotation. ease advances
 * elapsed time by deltaTime, applies the curve at elapsed/seconds each frame, then applies 1 so
 * the target is reached exactly, and calls onDone.
 */
using System;
using System.Collections;
using UnityEngine;

// Eases an object to the target over the seconds along the curve, then calls onDone.
public static class AshCR
{
    public static IEnumerator moveTo(GameObject target, Vector3 position, float seconds, AnimationCurve curve, Action onDone)
    {
        // The start is read when moveTo is called, not when the coroutine first steps, because
        // moveTo itself is not an iterator.
        Vector3 start = target.transform.position;
        return ease(seconds, curve, t => target.transform.position = start * (1 - t) + position * t, onDone);
    }

    public static IEnumerator rotateLocalTo(GameObject target, Quaternion rotation, float seconds, AnimationCurve curve, Action onDone)
    {
        Quaternion start = target.transform.localRotation;
        return ease(seconds, curve, t => target.transform.localRotation = t < 1 ? Quaternion.Lerp(start, rotation, t) : rotation, onDone);
    }

    static IEnumerator ease(float seconds, AnimationCurve curve, Action<float> apply, Action onDone)
    {
        for (float elapsed = 0; elapsed < seconds; elapsed += Time.deltaTime)
        {
            apply(curve.Evaluate(elapsed / seconds));
            yield return null;
        }
        apply(1);
        onDone?.Invoke();
    }
}
