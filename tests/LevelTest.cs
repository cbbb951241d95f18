using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on the example's level in scene 1, with the engine's static state reset, after one frame.</summary>
public abstract class LevelTest
{
    protected readonly Level level;

    protected LevelTest()
    {
        Engine.Reset();
        GameManager.checkpointPosition = Vector3.zero;
        Level.Load(1);
        level = Level.Current;
        Program.Hold(1);
    }

    protected PlayerController Player => level.player;
    protected Animator Animator => Player.GetComponent<Animator>();
    protected Vector3 Position => Player.transform.position;

    protected void MoveTo(float x, float y) => Player.transform.position = new Vector3(x, y, 0);

    protected static float Width(GameObject bar) => bar.GetComponent<RectTransform>().sizeDelta.x;

    /// <summary>Health left, read off the health bar.</summary>
    protected float Health => Width(Player.healthBar) / 256 * Player.health;

    /// <summary>A trigger with this tag where the player stands, as a bullet, an area or an enemy would be.</summary>
    protected GameObject Touch(string tag)
    {
        var thing = new GameObject(tag) { tag = tag };
        thing.transform.position = Position;
        thing.AddComponent<BoxCollider2D>().isTrigger = true;
        return thing;
    }

    /// <summary>A bullet of this tag hits the player: the health it cost, after checking that it was removed or not.</summary>
    protected float Hit(string tag, bool removed = true)
    {
        var before = Health;
        var bullet = Touch(tag);
        bullet.AddComponent<ProjectileMovement>();
        Program.Hold(1);
        Assert.Equal(removed, bullet == null);
        Object.Destroy(bullet);
        Program.Hold(1);
        return before - Health;
    }

    protected static string Output(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
