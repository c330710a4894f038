/*
 * Tests for the particle and motion effect scripts, either spawned from prefabs under
 * Resources/Particles at the origin or added alone to a bare GameObject. Each test advances the
 * engine clock by set amounts and checks whether the object still exists, is active or alive, or
 * where it has moved and turned. Destroyed objects compare as false, which is how the tests see
 * removal.
 */
using UnityEngine;
using Xunit;

// The effect scripts as the game's prefabs and scenes hold them.
public class EffectTests : GameTest
{
    /// <summary>
    /// Loads the prefab from Resources/Particles and places it at the origin with no rotation.
    /// </summary>
    static GameObject Spawn(string prefab) => Object.Instantiate((GameObject)Resources.Load("Particles/" + prefab), Vector3.zero, Quaternion.identity);

    /// <summary>
    /// Creates an empty GameObject named after the component type, so the script starts from its
    /// own default fields.
    /// </summary>
    static T Add<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    [Fact]
    public void EffectDestroysItselfOnceItsParticlesAreGone()
    {
        var explosion = Spawn("DeathExplosion");
        Engine.Run(0.9f);
        // The explosion still exists at 0.9 s and must be gone by 1.6 s.
        Assert.True(explosion);
        Engine.Run(0.7f);
        Assert.False(explosion);
    }

    [Fact]
    public void EffectSetToOnlyDeactivateIsDeactivatedNotDestroyed()
    {
        var dust = Spawn("Dust");
        Engine.Run(1.1f);
        // The object still exists, so it was deactivated rather than destroyed.
        Assert.True(dust);
        Assert.False(dust.activeSelf);
    }

    [Fact]
    public void LoopedEffectStopsAfterItsDurationAndStopsTranslating()
    {
        var fireworks = Spawn("Fireworks");
        Engine.Run(2);
        Assert.True(fireworks.GetComponent<ParticleSystem>().IsAlive());
        Assert.True(fireworks.GetComponent<CFX_Demo_Translate>().enabled);
        // By 2.6 s the loop has stopped and the translate component has been disabled, and by 3.2
        // s the object itself is destroyed.
        Engine.Run(0.6f);
        Assert.False(fireworks.GetComponent<ParticleSystem>().IsAlive());
        Assert.False(fireworks.GetComponent<CFX_Demo_Translate>().enabled);
        Engine.Run(0.6f);
        Assert.False(fireworks);
    }

    [Fact]
    public void AutoRotateTurnsByItsRatePerSecond()
    {
        var spinner = Add<CFX_AutoRotate>();
        spinner.rotation = new Vector3(0, 90, 0);
        Engine.Run(0.5f);
        // 90 degrees per second for 0.5 s gives 45, checked to whole degrees.
        Assert.Equal(45, spinner.transform.eulerAngles.y, 0);
    }

    [Fact]
    public void RandomDirStartsWithinItsBounds()
    {
        var dir = Add<CFX_Demo_RandomDir>();
        // With min and max equal on x, the x angle must come out as exactly 10.
        dir.min = new Vector3(10, 90, 0);
        dir.max = new Vector3(10, 180, 0);
        Engine.Frame();
        var angles = dir.transform.eulerAngles;
        Assert.Equal(10, angles.x, 1);
        Assert.InRange(angles.y, 90, 180);
    }

    [Fact]
    public void RandomDirectionTranslateDriftsAndFallsWithGravity()
    {
        var drift = Add<CFX_Demo_RandomDirectionTranslate>();
        drift.axis = Vector3.zero;
        drift.baseDir = new Vector3(1, 0, 0);
        drift.speed = 2;
        drift.gravity = true;
        Engine.Run(1);
        // At speed 2 for 1 s x reaches 2, and gravity is expected to bring y to -9.81.
        Assert.Equal(2, drift.transform.position.x, 1);
        Assert.Equal(-9.81, drift.transform.position.y, 1);
    }

    [Fact]
    public void TranslateMovesAlongItsAxis()
    {
        var mover = Add<CFX_Demo_Translate>();
        Engine.Run(1);
        // With default fields the object moves 30 units along z in 1 s and stays at 0 on x.
        Assert.Equal(30, mover.transform.position.z, 1);
        Assert.Equal(0, mover.transform.position.x, 1);
    }

    [Fact]
    public void MenuCameraCirclesItsCentre()
    {
        var camera = GameObject.Find("Main Camera").transform;
        Engine.Run(1);
        // After 1 s the camera sits at x -5, z -8.66, which is 10 units from the origin in the x-z
        // plane, at height 2.
        Assert.Equal(-5, camera.position.x, 0);
        Assert.Equal(-8.66, camera.position.z, 0);
        Assert.Equal(2, camera.position.y, 1);
    }
}
