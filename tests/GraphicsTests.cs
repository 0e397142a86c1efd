using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class GraphicsTests : SceneTest
{
    [Fact]
    public void TheScreenQuadCoversTheMainCameraView()
    {
        // near 1 and far 1001 put the quad at depth 2.
        Camera cam = Add<Camera>(c => { c.near = 1.0f; c.far = 1001.0f; c.aspect = 2.0f; });
        cam.transform.position = new Vector3(0.0f, 0.0f, -5.0f);
        ScreenQuad quad = Add<ScreenQuad>();
        Run(0.02f);
        // The test uses a 60-degree vertical view, so the half-angle is 30°. The height is
        // 2·tan(30°)·2 ≈ 2.309, and with aspect 2 the width is ≈ 4.619.
        float height = 2.0f * Mathf.Tan(30.0f * Mathf.Deg2Rad) * 2.0f;
        Assert.Equal(height, quad.transform.localScale.y, 4);
        Assert.Equal(2.0f * height, quad.transform.localScale.x, 4);
        // The camera sits at z = -5, so depth 2 puts the quad at -3.
        Assert.Equal(-3.0f, quad.transform.position.z, 4);

        cam.orthographic = true;
        Run(0.02f);
        // In orthographic mode the quad is 10 high, and aspect 2 makes it 20 wide.
        Assert.Equal(new Vector3(20.0f, 10.0f, 1.0f), quad.transform.localScale);
    }

    private static ScreenTransitionFX Transition()
    {
        GameObject quad = new GameObject("Screen Quad");
        // The Renderer must be there before ScreenTransitionFX is added, because the effect shows
        // and hides it.
        quad.AddComponent<Renderer>();
        return quad.AddComponent<ScreenTransitionFX>();
    }

    [Fact]
    public void ATransitionPlaysOverOneOverSpeedSecondsThenNotifiesOnceAndHidesTheQuad()
    {
        ScreenTransitionFX fx = Transition();
        fx.speed = 2.0f;
        int finished = 0;
        fx.notifyTransitionFinished = () => ++finished;
        Material material = new Material("_transitionValue");
        Assert.False(fx.renderer.enabled);
        fx.Transition(material);
        // At speed 2, one 0.25 s frame moves the value 2 × 0.25 = 0.5. A second frame brings it to
        // 1.
        EngineHost.Frame(0.25f);
        Assert.Equal(0.5f, material.GetFloat("_transitionValue"));
        Assert.True(fx.renderer.enabled);
        EngineHost.Frame(0.25f);
        Assert.Equal(1.0f, material.GetFloat("_transitionValue"));
        Run(1.0f);
        // The notification fires once, even though Run goes on for 50 more frames.
        Assert.Equal(1, finished);
        Assert.False(fx.renderer.enabled || fx.enabled);
    }

    [Fact]
    public void AReverseTransitionPlaysBackAndANullMaterialIsRefused()
    {
        ScreenTransitionFX fx = Transition();
        fx.Transition(null);
        // A null material leaves the effect disabled.
        Assert.False(fx.enabled);
        Material material = new Material("_transitionValue");
        fx.Transition(material, true);
        EngineHost.Frame(0.2f);
        // Played in reverse, the value counts down from 1, and one 0.2 s frame is expected to
        // leave 0.8.
        Assert.Equal(0.8f, material.GetFloat("_transitionValue"), 4);
        Assert.Same(material, fx.renderer.material);
    }

    /// <summary>
    /// Depth alone gives Depth, and depth with normals gives DepthNormals. Normals without depth is
    /// not tested.
    /// </summary>
    [Theory]
    [InlineData(false, false, DepthTextureMode.None)]
    [InlineData(true, false, DepthTextureMode.Depth)]
    [InlineData(true, true, DepthTextureMode.DepthNormals)]
    public void CameraSettingsSetTheDepthTextureModeFromItsFlags(bool depth, bool normals, DepthTextureMode mode)
    {
        Camera cam = Add<Camera>(c =>
        {
            // The settings component is added in the camera's callback, so it is in place before
            // the camera wakes.
            CameraSettings settings = c.gameObject.AddComponent<CameraSettings>();
            settings.GenerateDepthTexture = depth;
            settings.GenerateNormalTexture = normals;
        });
        Assert.Equal(mode, cam.depthTextureMode);
    }

    private static FxTester Tester(bool poolable)
    {
        GameObject prefab = new GameObject("Sparks");
        // The prefab stays inactive, so the lookup in Press finds only the spawned copy.
        prefab.SetActive(false);
        prefab.AddComponent<ParticleEmitter>();
        prefab.AddComponent<PoolableOneShot>();
        return Add<FxTester>(tester => { tester.FxPrefab = prefab; tester.PoolableFx = poolable; tester.Key = KeyCode.F; });
    }

    /// <summary>
    /// Presses the key, and gives the spawned one-shot a frame to burst.
    /// </summary>
    private static ParticleEmitter Press(FxTester tester, Vector3 position)
    {
        tester.transform.position = position;
        EngineHost.PressKey(KeyCode.F);
        // Two frames pass: the key-down is seen in the frame after PressKey, and the spawned
        // effect bursts in the next.
        Run(0.04f);
        return Assert.Single(GameObject.FindObjectsOfType<ParticleEmitter>());
    }

    [Fact]
    public void APooledOneShotBurstsReturnsToThePoolAndIsReusedAtTheNewPlace()
    {
        FxTester tester = Tester(true);
        ParticleEmitter first = Press(tester, new Vector3(1.0f, 2.0f, 3.0f));
        Assert.Equal(10, first.particleCount);
        Assert.Equal(new Vector3(1.0f, 2.0f, 3.0f), first.transform.position);
        Run(1.1f);
        // 1.1 s after the burst, the pooled copy is inactive again, back in the pool.
        Assert.False(first.gameObject.activeSelf);

        ParticleEmitter second = Press(tester, new Vector3(4.0f, 5.0f, 6.0f));
        // The next press reuses the same instance and moves it to the new position.
        Assert.Same(first, second);
        Assert.Equal(10, second.particleCount);
        Assert.Equal(new Vector3(4.0f, 5.0f, 6.0f), second.transform.position);
    }

    [Fact]
    public void AOneShotOutsideThePoolIsDestroyedOnceItsParticlesDie()
    {
        ParticleEmitter sparks = Press(Tester(false), new Vector3(0.0f, 0.0f, 0.0f));
        Run(1.1f);
        // A destroyed object tests false.
        Assert.False(sparks.gameObject);
    }

    [Fact]
    public void GuiScreenBaseScalesTheReferenceLayoutToTheScreen()
    {
        GuiScreenBase gui = Add<GuiScreenBase>();
        Run(0.02f);
        // On a 1920×1200 screen the 1280×720 layout scales by 1.5 to 1920×1080, centred with (1200
        // - 1080) / 2 = 60 above and below. PosRel puts a 300×150 box centred at x = 960 - 150 =
        // 810 and y = 60 + 540 - 75 = 525. PosRelWide anchors to the full screen: 1920 - 150 =
        // 1770 and 1200 - 150 = 1050.
        gui.UpdateScreenSize(1920, 1200);
        Assert.Equal(new Rect(0.0f, 60.0f, 1920.0f, 1080.0f), gui.PosAbs(new Rect(0.0f, 0.0f, 1280.0f, 720.0f)));
        Assert.Equal(new Rect(810.0f, 525.0f, 300.0f, 150.0f), gui.PosRel(new Vector2(0.5f, 0.5f), new Vector2(200.0f, 100.0f)));
        Assert.Equal(new Rect(1770.0f, 1050.0f, 150.0f, 150.0f), gui.PosRelWide(new Vector2(1.0f, 1.0f), new Vector2(100.0f, 100.0f)));
        gui.SetScaleMode(GuiScreenBase.GuiScaleMode.eVertical);
        // In vertical mode the scale is the screen height over the 720 reference.
        Assert.Equal(1200.0f / 720.0f, gui.GetScreenScaleFactor().y, 4);
    }

    [Fact]
    public void TheHelpersCopyWhatTheyHold()
    {
        ByteArray bytes = new ByteArray();
        bytes.writeByte(1);
        bytes.writeByte(2);
        Assert.Equal(new byte[] { 1, 2 }, bytes.GetAllBytes());
        bytes.writeByte(3);
        // A later write shows up in the next GetAllBytes call.
        Assert.Equal(new byte[] { 1, 2, 3 }, bytes.GetAllBytes());

        Assert.Equal(new[] { "a", "b" }, new ArrayList { "a", "b" }.ToList<string>());
        // ToList<string> throws InvalidCastException when the list holds an element that is not a
        // string.
        Assert.Throws<InvalidCastException>(() => new ArrayList { "a", 1 }.ToList<string>());
    }
}
