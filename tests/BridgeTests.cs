/*
 * Builds a small bridge in the constructor: grounded joints at x = -1 and x = 1, a free joint at
 * 0, and two links joining them. Because SceneTest hands each test a fresh scene, every test
 * starts from that same rig after one 0.02 s frame. Each test then steps frames with Run, or calls
 * joint methods directly, and checks positions, mass, costs, breakage, removal, sound and
 * selection.
 */
using UnityEngine;
using Xunit;

public class BridgeTests : SceneTest
{
    private BridgeController _bridge;
    private BridgeJoint _left, _middle, _right;
    private BridgeLink[] _links;

    // A free joint hung between two grounded ones by two links of length 1.
    public BridgeTests()
    {
        // The flag is set inside the settings callback, so it is already on when Add activates the
        // object.
        _bridge = Add<BridgeController>(bridge => bridge.isSimulationRunning = true);
        _left = Joint(-1.0f, true);
        _middle = Joint(0.0f, false);
        _right = Joint(1.0f, true);
        _links = new BridgeLink[] { Link(_left, _middle), Link(_middle, _right) };
        // One frame of 0.02 s lets the new components wake and take their first step before any
        // test looks at them.
        Run(0.02f);
    }

    private static BridgeJoint Joint(float x, bool grounded)
    {
        // The Rigidbody and the Grounded flag go in before Add activates the joint, so the joint
        // wakes with both in place.
        BridgeJoint joint = Add<BridgeJoint>(j => { j.gameObject.AddComponent<Rigidbody>(); j.Grounded = grounded; });
        joint.transform.position = new Vector3(x, 0.0f, 0.0f);
        return joint;
    }

    private static BridgeLink Link(BridgeJoint first, BridgeJoint second)
    {
        return Add<BridgeLink>(link => link.Joints = new BridgeJoint[] { first, second });
    }

    [Fact]
    public void AFreeJointSagsUnderGravityAndComesToRest()
    {
        // The free joint starts at mass 1 while both links hang on it.
        Assert.Equal(1.0f, _middle.GetMass(), 3);
        // Run(10) is 500 frames of 0.02 s, enough for the sag to settle.
        Run(10.0f);
        // At rest the two links' pull holds the weight: 2 k (L - 1) y / L = m g.
        Vector2 position = _middle.GetCurrentPos();
        float length = (float)System.Math.Sqrt(1.0f + position.y * position.y);
        // Each link runs from (±1, 0) to (0, y) and has length L = sqrt(1 + y²), and its vertical
        // pull is k(L - 1)(-y)/L. For example, y = -0.5 gives L ≈ 1.118 and a factor of 0.447. The
        // two pulls together must match Gravity, since the mass is 1. Only one decimal place is
        // checked.
        Assert.Equal(_bridge.Gravity, 2.0f * _links[0].Stiffness * (length - 1.0f) * -position.y / length, 1);
        // The two links mirror each other, so the joint must not drift sideways.
        Assert.Equal(0.0f, position.x, 3);
        Assert.True(_middle.GetVelocity().magnitude < 0.01f);
        Assert.Equal(new Vector2(-1.0f, 0.0f), _left.GetCurrentPos());
    }

    [Fact]
    public void AnOverstretchedLinkBreaksAndTheJointFalls()
    {
        // A 0.01 stretch limit is passed as soon as the weight pulls on the links, so both should
        // fail within the 100 frames of Run(2).
        _links[0].MaxStretch = _links[1].MaxStretch = 0.01f;
        Run(2.0f);
        Assert.True(_links[0].IsBroken() && _links[1].IsBroken());
        // Once nothing holds it, the joint falls freely, well past y = -5.
        Assert.True(_middle.GetCurrentPos().y < -5.0f);
    }

    [Fact]
    public void DestroyingLinksTakesTheirMassAndRemovesAFreeJointLeftAlone()
    {
        Object.Destroy(_links[0].gameObject);
        // The asserts expect each link to add 0.5 to each of its two joints: the middle joint
        // drops from 1 to 0.5, and the left joint, which has no link left, reads 0.
        Assert.Equal(0.5f, _middle.GetMass(), 3);
        Assert.Equal(0.0f, _left.GetMass(), 3);
        // A Unity Object tests true while it exists. The grounded joint stays even with no links.
        Assert.True(_left);
        Object.Destroy(_links[1].gameObject);
        // Removing the last link of the free joint destroys that joint at once.
        Assert.False(_middle);
        Assert.True(_right);
        // Frames still run after the removals.
        Run(0.1f);
    }

    [Fact]
    public void SetGroundedStopsAndRestartsTheBodyAndMakesTheJointFree()
    {
        // A free joint carries CostsPerJoint, and grounding it brings its cost to 0.
        Assert.Equal(_bridge.CostsPerJoint, _middle.GetCosts());
        _middle.SetGrounded(true);
        Vector2 held = _middle.GetCurrentPos();
        Assert.True(_middle.rigidbody.isKinematic);
        Assert.Equal(0, _middle.GetCosts());
        Run(0.5f);
        // A kinematic body ignores gravity, so the position stays fixed through 25 frames.
        Assert.Equal(held, _middle.GetCurrentPos());
        _middle.SetGrounded(false);
        Assert.False(_middle.rigidbody.isKinematic);
        Run(0.1f);
        // Once it is free again, gravity pulls the joint below where it was held within 5 frames.
        Assert.True(_middle.GetCurrentPos().y < held.y);
    }

    [Fact]
    public void GoToInitialPositionPutsTheJointBackAtRest()
    {
        Run(0.3f);
        // After 15 frames of sagging, the reset must restore the start position at (0, 0) and zero
        // velocity.
        _middle.GoToInitialPosition();
        Assert.Equal(new Vector2(0.0f, 0.0f), _middle.GetCurrentPos());
        Assert.Equal(0.0f, _middle.GetVelocity().magnitude);
    }

    [Fact]
    public void ACollisionPlaysTheJointSound()
    {
        // SendMessage calls OnCollisionEnter by name, with no collision data. EngineHost records
        // the sound that plays.
        _middle.gameObject.SendMessage("OnCollisionEnter");
        Assert.Equal(new[] { "JointCollision" }, EngineHost.PlayedSounds);
    }

    [Fact]
    public void SelectingAJointSelectsItsChildElements()
    {
        BridgeJoint child = Joint(0.0f, true);
        // The child is a grounded joint placed under the middle joint in the hierarchy, so
        // selecting the parent reaches it too.
        child.transform.parent = _middle.transform;
        _middle._OnSelect();
        Assert.True(_middle.IsSelected && child.IsSelected);
        _middle._OnDeselect();
        Assert.False(_middle.IsSelected || child.IsSelected);
    }
}
