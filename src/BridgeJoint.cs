/*
 * Models a bridge node whose mass is half the summed mass of its attached links, registered with
 * the BridgeController and physics-disabled while grounded. PhysicsUpdate sums link forces, a
 * capped constant drag and gravity into one plane force. It also replaces the joint's velocity
 * with one in which the relative velocity along each active link is exponentially damped, averaged
 * over those links. Either Init or Start registers the joint. Detaching the last link of an
 * ungrounded joint destroys and unregisters it. Selection and deselection cascade to child
 * construction elements.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/Bridge/BridgeJoint")]
public class BridgeJoint : BridgeConstructionElement {
		
    public bool		Grounded       = false;
    public bool		ConcreteBase   = false;
		
    protected bool		_IsInit = false;
    private class _LinkData {
        public BridgeLink		link;
        public int			jointID;    // 0 or 1: to which of the joint the link end is attached (first or second)
    }
    /// <summary>
    /// Newest links come first because AttachLink inserts at index 0.
    /// </summary>
    private List<_LinkData> 	_brLinks    = new List<_LinkData>();
    private float			_massSum    = 0.0f;
    private Vector2 		_planePos   = new Vector2();

    public void Init(Vector2 planePos, bool isBuildingUI) {
        IsBuildingUIElement = isBuildingUI;
        _planePos = planePos;
        if (isBuildingUI) {
            EnableRigidbody(false, false);
        }
        // Setting _IsInit after registering stops Start from calling Init and registering the
        // joint a second time.
        _brCtrl.RegisterJoint(this);
        _IsInit = true;
    }

	
    private void Awake() {
        _IsInit = false;
        // The controller is cached in Awake so Init can run before Start.
        _brCtrl = SingletonMonoBehaviour<BridgeController>.Instance;
    }

    public override float GetMass()	{
        return _massSum;
    }

    /// <summary>
    /// A non-positive sum stores 0 but gives the rigidbody a mass of 1, so the body keeps a
    /// positive mass once all links are gone.
    /// </summary>
    protected void SetMass(float m)		{
        if (m > 0.0f) {
            _massSum = m;
            if (rigidbody) {
                rigidbody.mass = _massSum;
            }
        }
        else {
            _massSum = 0.0f;
            if (rigidbody) {
                rigidbody.mass = 1.0f;
            }
        }
    }

    public void SetGrounded(bool b) {
        if(Grounded == b) {
            return;
        }

        Grounded = b;
        // Grounding disables the rigidbody of this joint and of its parent's construction element,
        // and ungrounding enables them again.
        _ChangeGroundedStateDependencies(this, b);
        if (gameObject.transform.parent) {
            _ChangeGroundedStateDependencies(gameObject.transform.parent.gameObject.GetComponent<BridgeConstructionElement>(), b);
        }
        
    }

    private void _ChangeGroundedStateDependencies(BridgeConstructionElement obj, bool b) {
        // The second argument tells EnableRigidbody whether the simulation is currently running.
        obj.EnableRigidbody(!b, _brCtrl.isSimulationRunning);
    }

    public void AttachLink(BridgeLink link, int jointID)      	{
        _LinkData linkData = new _LinkData();
        linkData.link   = link;
        linkData.jointID  = jointID;
        _brLinks.Insert(0, linkData);
        // A link of mass 4 adds 2 here, and the joint at its other end receives the other 2.
        SetMass(GetMass() + link.Mass * 0.5f);
    }

    public void DetachLink(BridgeLink link)     {
         // SingleOrDefault throws if the same link was attached more than once.
         _LinkData linkData = _brLinks.Where(x => x.link == link).SingleOrDefault();
        if (linkData == null) {
            Debug.LogWarning("Tried to detach unknown link from joint");
            return;
        }
        _brLinks.Remove(linkData);
        SetMass(GetMass() - link.Mass * 0.5f);
        // Grounded joints stay even without links, while free joints with no links remove
        // themselves.
        if(_brLinks.Count == 0 && !Grounded) {
            DestroyMyself();
        }
    }

    public void DestroyMyself() {
        ObjectPoolController.Destroy(gameObject);
        // Unregisters at once, and because _OnDestroy clears _brCtrl, the later OnDestroy call
        // does nothing.
        _OnDestroy();
    }

    public Vector2 GetCurrentPos() {
        return _brCtrl.CoordPlane(transform.position);
    }

    public Vector2 GetOriginalPos() {
        return _planePos;
    }

    
    internal override void _OnSelect() {
        base._OnSelect();
        for (int i = 0; i < transform.childCount; ++i) {
            GameObject child = transform.GetChild(i).gameObject;
            BridgeConstructionElement childProperties = child.GetComponent<BridgeConstructionElement>();
            if (childProperties) {
                childProperties._OnSelect();
            }
        }
    }

    internal override void _OnDeselect() {
        base._OnDeselect();
        for (int i = 0; i < transform.childCount; ++i) {
            GameObject child = transform.GetChild(i).gameObject;
            BridgeConstructionElement childProperties = child.GetComponent<BridgeConstructionElement>();
            if (childProperties) {
                childProperties._OnDeselect();
            }
        }
    }

    public List<BridgeLink> GetLinks() {
        List<BridgeLink> brLinks = new List<BridgeLink>();
        foreach (_LinkData linkData in _brLinks) {
            if (linkData.link != null) {
                brLinks.Add(linkData.link);
            }
        }
        return brLinks;
    }

    public void GoToInitialPosition() {
        transform.localPosition = _brCtrl.CoordWorld(GetOriginalPos());
        // The velocity is reset only on dynamic bodies.
        if (rigidbody && !rigidbody.isKinematic) {
            rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
        }
    }

    public Vector2 GetVelocity() {
        // Grounded joints report zero without touching the rigidbody, which may be disabled.
        if(Grounded) {
            return new Vector2(0.0f, 0.0f);
        }
        else {
            return _brCtrl.CoordPlane(rigidbody.velocity);
        }
    }

    public void SetVelocity(Vector2 v) {

        if(Grounded) {
            return;
        }
        rigidbody.velocity = _brCtrl.CoordWorld(v);
    }


    /// <summary>
    /// The return value is the plane force to apply, and newVelocity is the link-damped velocity
    /// that replaces the current one.
    /// </summary>
    protected Vector2 _ComputeForce(out Vector2 newVelocity) {
        Vector2 sumForce = new Vector2(0, 0);

        if(Grounded) {
            newVelocity = Vector2.zero;
            return sumForce;
        }


        Vector2 selfVelBefore = GetVelocity();
        Vector2 linkPull = Vector2.zero;

        float numLinks = 0;
        // With a damping of 10 and a step of 0.02, eRatio is exp(-0.2), about 0.82, so about 18%
        // of the relative speed along each link is removed per step.
        float eRatio = Mathf.Exp(-_brCtrl.ExponentialVelocityDamping * Time.fixedDeltaTime);


        foreach (_LinkData linkData in _brLinks) {
            BridgeLink link = linkData.link;
            if (link == null) {
                continue;
            }

            if (link.IsBroken()) {
                continue;
            }


            Vector2 force = link.GetForce(this);

            // Truss links that currently carry no force exert no pull and are left out of the
            // velocity average.
            if(link.LinkType == BridgeLinkType.TrussLink
                && force.sqrMagnitude <= 0) {
                continue;


            }
            // jointID is this joint's end of the link, so the opposite index selects the other
            // end.
            BridgeJoint otherJoint = link.GetJoint(linkData.jointID == 0 ? 1 : 0);
            Vector2 linkedSelfVelBefore = otherJoint.GetVelocity();


            // Only the relative velocity along the link is damped, and the perpendicular part is
            // kept.
            Vector2 relVel = selfVelBefore - linkedSelfVelBefore;
            Vector2 lenDir = link.GetLengthVector();
            Vector2 projRelVel = UnityExtensions.Vector2Project(relVel, lenDir);
            Vector2 notProjRelVel = relVel - projRelVel;

            Vector2 linklenPull = projRelVel * eRatio;
            Vector2 linkPulledSelfVel = linkedSelfVelBefore + linklenPull + notProjRelVel;
            // The change is projRelVel*(eRatio-1); with 2 units of relative speed along the link
            // and an eRatio of 0.8, that is -0.4.
            linkPull += linkPulledSelfVel - selfVelBefore;
            numLinks++;

            sumForce = sumForce + force;
        }

        //constant drag
        //make constant drag velocity independent: limit its effect
        if (rigidbody) {
            float maxVel = _brCtrl.ConstantDragMaxVelocity;
            Vector3 relVel = rigidbody.velocity / _brCtrl.WorldScaleFactor;

            float vel = relVel.magnitude;
            Vector3 vel2;
            // With a speed of 5 and a cap of 2, the velocity is scaled by 0.4 to length 2, so the
            // drag stops growing above the cap.
            if(vel > maxVel) {
                vel2 = relVel * (maxVel / vel);
            }
            else {
                vel2 = relVel;
            }

            // The force is scaled back up by WorldScaleFactor and projected onto the plane.
            Vector2 constantForce = _brCtrl.CoordPlane(-vel2 * _massSum * _brCtrl.ConstantDragStrength * _brCtrl.WorldScaleFactor);
            sumForce += constantForce;
        }

        //gravity
        sumForce += (_brCtrl.GetGravityAcceleration() * _massSum);	

		
        // The average keeps joints with many links from being damped more strongly, and the guard
        // avoids dividing by zero.
        if(numLinks > 0) {
            linkPull = linkPull / numLinks;
        }

        newVelocity = selfVelBefore + linkPull;
        return sumForce;
    }

    /// <summary>
    /// Removes only the component of v pointing along dir; v=(3,1) with dir=(1,0) becomes (0,1),
    /// while v=(-3,1) is unchanged.
    /// </summary>
    private void _RemoveVectorDirection(ref Vector2 v, Vector2 dir) {
        Vector2 n = dir.normalized;
        float a = Vector2.Dot(n, v);
        if(a > 0.0f) {
            v = v - a * n;
        }
    }

    private void Start() {
        _InitConstructionElement();
        if (!_IsInit) {
            // Joints not set up through Init take their current position as their original
            // position.
            Init(GetCurrentPos(), false);
        }
    }

    private void Update() {
    }


    private void _ProjectToConstructionPlane() {
        // A round trip through plane coordinates drops the offset off the construction plane.
        transform.localPosition = _brCtrl.CoordWorld(_brCtrl.CoordPlane(transform.localPosition));
    }

    public void AddForce_world(Vector3 forceWorld) {
        if (rigidbody) {
            rigidbody.AddForce(forceWorld);
        }
    }

    public void AddForce_plane(Vector2 forcePlane) {
        if (rigidbody) {
            rigidbody.AddForce(_brCtrl.CoordWorld(forcePlane));
        }
    }

    public void PhysicsUpdate() {

        if (rigidbody) {
            Vector2 curVel;
            Vector2 force = _ComputeForce(out curVel);
            AddForce_plane(force);
            // AddForce is only integrated in the next physics step, so the velocity set here is
            // what that force acts on.
            SetVelocity(curVel);
        }
    }

    private void _OnDestroy() {
        if (_brCtrl != null) {
            _brCtrl.UnregisterJoint(this);
        }
        _brCtrl = null;
    }

    private void OnDestroy() {
        _OnDestroy();
    }

    internal int GetCosts() {
        // Grounded joints cost nothing to build.
        return Grounded ? 0 : _brCtrl.CostsPerJoint;
    }

    private void OnCollisionEnter() {
        SingletonMonoBehaviour<BridgeController>.Instance.PlayCollisionSound(this, "JointCollision");
    }

}
