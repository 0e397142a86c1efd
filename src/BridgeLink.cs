using UnityEngine;

/// <summary>
/// A link of the bridge, a spring between its two joints. Its rest length is the distance between
/// them when it starts and its mass comes from that length. Stretched past MaxStretch of its rest
/// length, it breaks for good.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Bridge/BridgeLink")]
public class BridgeLink : BridgeConstructionElement {

    public BridgeJoint[]	Joints        = new BridgeJoint[2];
    public BridgeLinkType	LinkType      = BridgeLinkType.TrussLink;
    public float		MassPerLength = 1.0f;
    public float		Stiffness     = 1000.0f;
    public float		MaxStretch    = 0.1f;

    private float		_restLength   = 0.0f;
    private bool		_isBroken     = false;

    public float Mass { get; private set; }

    private void Start() {
        _InitConstructionElement();
        _restLength = GetLengthVector().magnitude;
        Mass = _restLength * MassPerLength;
        Joints[0].AttachLink(this, 0);
        Joints[1].AttachLink(this, 1);
    }

    private void OnDestroy() {
        foreach (BridgeJoint joint in Joints) {
            if (joint) {
                joint.DetachLink(this);
            }
        }
    }

    public override float GetMass() {
        return Mass;
    }

    public BridgeJoint GetJoint(int jointID) {
        return Joints[jointID];
    }

    /// <summary>
    /// From the first joint to the second, in plane space.
    /// </summary>
    public Vector2 GetLengthVector() {
        return Joints[1].GetCurrentPos() - Joints[0].GetCurrentPos();
    }

    public bool IsBroken() {
        if (!_isBroken && GetLengthVector().magnitude > _restLength * (1.0f + MaxStretch)) {
            _isBroken = true;
        }
        return _isBroken;
    }

    /// <summary>
    /// The spring's force on the given joint: toward the other joint while stretched, away from it
    /// while compressed.
    /// </summary>
    public Vector2 GetForce(BridgeJoint joint) {
        Vector2 lengthVector = GetLengthVector();
        Vector2 force = lengthVector.normalized * (Stiffness * (lengthVector.magnitude - _restLength));
        return joint == Joints[0] ? force : -force;
    }
}
