using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the bridge: it keeps the registered joints and steps their physics on each fixed update
/// while the simulation runs. The bridge lies in the world's x-y plane, and a plane unit is
/// WorldScaleFactor world units.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Bridge/BridgeController")]
public class BridgeController : SingletonMonoBehaviour<BridgeController> {

    public bool		isSimulationRunning        = false;
    public float	Gravity                    = 9.81f;
    public float	ExponentialVelocityDamping = 10.0f;
    public float	ConstantDragMaxVelocity    = 2.0f;
    public float	ConstantDragStrength       = 1.0f;
    public float	WorldScaleFactor           = 1.0f;
    public int		CostsPerJoint              = 100;

    private List<BridgeJoint>	_joints = new List<BridgeJoint>();

    public void RegisterJoint(BridgeJoint joint) {
        _joints.Add(joint);
    }

    public void UnregisterJoint(BridgeJoint joint) {
        _joints.Remove(joint);
    }

    public Vector2 CoordPlane(Vector3 world) {
        return new Vector2(world.x, world.y) / WorldScaleFactor;
    }

    public Vector3 CoordWorld(Vector2 plane) {
        return new Vector3(plane.x, plane.y, 0.0f) * WorldScaleFactor;
    }

    public Vector2 GetGravityAcceleration() {
        return new Vector2(0.0f, -Gravity);
    }

    public void PlayCollisionSound(BridgeConstructionElement element, string soundName) {
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>(soundName), element.transform.position);
    }

    private void FixedUpdate() {
        if (isSimulationRunning) {
            foreach (BridgeJoint joint in _joints) {
                joint.PhysicsUpdate();
            }
        }
    }
}
