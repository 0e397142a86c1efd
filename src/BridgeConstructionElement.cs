using UnityEngine;

/// <summary>
/// A part of a bridge under construction, a joint or a link: it knows the bridge's controller, can
/// be selected, and has its rigidbody turned on and off.
/// </summary>
public abstract class BridgeConstructionElement : MonoBehaviour {

    public bool		IsBuildingUIElement = false;

    protected BridgeController	_brCtrl;

    public bool IsSelected { get; private set; }

    public abstract float GetMass();

    /// <summary>
    /// A disabled body is kinematic and stands still; an enabled one moves with the physics. Out
    /// of the simulation an enabled body starts at rest too.
    /// </summary>
    public void EnableRigidbody(bool enable, bool isSimulationRunning) {
        if (rigidbody) {
            rigidbody.isKinematic = !enable;
            if (!enable || !isSimulationRunning) {
                rigidbody.velocity = Vector3.zero;
            }
        }
    }

    internal virtual void _OnSelect() {
        IsSelected = true;
    }

    internal virtual void _OnDeselect() {
        IsSelected = false;
    }

    protected void _InitConstructionElement() {
        _brCtrl = SingletonMonoBehaviour<BridgeController>.Instance;
    }
}
