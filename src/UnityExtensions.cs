using UnityEngine;

public static class UnityExtensions {

    /// <summary>
    /// The part of v along onNormal; a zero onNormal gives zero.
    /// </summary>
    public static Vector2 Vector2Project(Vector2 v, Vector2 onNormal) {
        float sqrLength = onNormal.sqrMagnitude;
        if (sqrLength <= 0.0f) {
            return Vector2.zero;
        }
        return onNormal * (Vector2.Dot(v, onNormal) / sqrLength);
    }
}
