/*
 * Holds arrays of per-vertex colours and local position floats.
 */
using UnityEngine;

public class BridgeLinkVertexData {
    public Color[]               color;
    public float[]               localPos;
}
