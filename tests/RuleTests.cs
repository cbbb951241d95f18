/*
 * Tests the rules under the gameplay jobs: which shield blocks each bullet tag, damage area and
 * elemental enemy, and how shield bars drain, refill and run out. It also covers when a swing may
 * start, what zero health does, and how respawn, boss defeats and LoadLevel choose scenes. Like
 * JobTests, it inherits LevelTest's reset level, one frame in. Many rows build tagged triggers
 * through Touch and Hit instead of level objects, so one theory covers each tag.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules that the jobs rest on, where a fault could hide.</summary>
public class RuleTests : LevelTest
{
    // Shield keys: 1 earth, 2 water, 3 fire.
    [Theory]
    [InlineData("WaterBullet", 10, "1", "2")]
    [InlineData("WaterBigBullet", 100, "1", "3")]
    [InlineData("WaterBossBullet", 50, "1", "2")]
    [InlineData("FireBullet", 10, "2", "3")]
    [InlineData("FireBigBullet", 100, "2", "1")]
    [InlineData("FireBossBullet", 50, "2", "1")]
    [InlineData("EarthBullet", 10, "3", "1")]
    [InlineData("EarthBigBullet", 100, "3", "2")]
    [InlineData("EarthBossBullet", 50, "3", "1")]
    [InlineData("Boss1Bullet", 50, null, "1")]
    [InlineData("Bullet", 25, null, "2")]
    public void Bullet_costs_its_damage_unless_the_shield_that_beats_it_is_up_and_is_removed_either_way(string tag, int damage, string beatingShield, string otherShield)
    {
        // A null beating shield marks tags that no shield blocks.
        if (beatingShield != null)
        {
            Program.Hold(1, beatingShield);
            // Under the beating shield the bullet costs nothing, and Hit still checks that it was
            // removed.
            Assert.Equal(0, Hit(tag));
        }
        // Raising another shield drops the beating one, so the same tag now costs its full damage.
        Program.Hold(1, otherShield);
        Assert.Equal(damage, Hit(tag), 0.01);
    }

    [Fact]
    public void Damaging_always_costs_25_and_stays()
    {
        Program.Hold(1, "1");
        // A Damaging touch costs 25 even under a shield, and the object is not removed.
        Assert.Equal(25, Hit("Damaging", removed: false), 0.01);
    }

    [Theory]
    [InlineData("WaterDot", "1", "3")]
    [InlineData("EarthDot", "3", "2")]
    [InlineData("FireDot", "2", "1")]
    public void Damage_area_is_blocked_only_by_the_shield_that_beats_it(string tag, string beatingShield, string otherShield)
    {
        Program.Hold(1, beatingShield);
        Touch(tag);
        Program.Hold(60);
        // A whole second in the area under the beating shield leaves health at the full 150.
        Assert.Equal(150, Health, 0.01);
        Program.Hold(1, otherShield);
        Program.Hold(60);
        // Under the other shield, the same second costs 10.
        Assert.Equal(140, Health, 0.2);
    }

    [Theory]
    [InlineData("WaterEnemy", "1", "2")]
    [InlineData("FireEnemy", "2", "3")]
    [InlineData("EarthEnemy", "3", "1")]
    public void Elemental_enemy_spares_and_is_hurt_only_under_the_shield_that_beats_it(string tag, string beatingShield, string otherShield)
    {
        var enemy = new GameObject(tag) { tag = tag }.AddComponent<EnemyAI>();
        enemy.transform.position = new Vector3(5, 0.5f, 0);
        enemy.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        // The body touches the enemy after the swing has started; the sword does not reach it.
        void TouchWhileHolding(params string[] keys)
        {
            // The swing (if any) starts first, then the player steps 0.4 units from the enemy for
            // one frame. The player then leaves, and 14 frames let the swing finish.
            Program.Hold(1, keys);
            MoveTo(5.4f, 0.5f);
            Program.Hold(1);
            MoveTo(0, 0.5f);
            Program.Hold(14);
        }
        Program.Hold(1, beatingShield);
        TouchWhileHolding();
        // Under the beating shield, a touch without a swing spares the player.
        Assert.Equal(150, Health, 0.01);
        Program.Hold(1, otherShield);
        TouchWhileHolding("f");
        Assert.Equal(125, Health, 0.01);
        // Under the other shield, the touch costs 25 and the enemy survives the swing.
        Assert.True(enemy != null);
        Program.Hold(1, beatingShield);
        TouchWhileHolding("f");
        Assert.Equal(125, Health, 0.01);
        // Back under the beating shield, the swing kills the enemy and the touch costs nothing.
        Assert.True(enemy == null);
    }

    [Fact]
    public void Choosing_another_shield_stops_the_first_which_refills_after_its_delay()
    {
        Program.Hold(1, "1");
        Program.Hold(29);
        // After 30 frames raised, the earth bar has drained by 16.
        var earth = Width(Player.earthShieldBar);
        Program.Hold(1, "2");
        Assert.Equal("Water Shield Active", Player.activeShieldText.text);
        Assert.False(Player.earthShieldSprite.activeSelf);
        Assert.True(Player.waterShieldSprite.activeSelf);
        Program.Hold(118);
        // Switching to water stops the earth drain, and its refill waits out the delay.
        Assert.Equal(earth, Width(Player.earthShieldBar));
        Program.Hold(32);
        Assert.Equal(earth + 16, Width(Player.earthShieldBar), 1.0);
        // Water has drained for 151 frames at 32 a second, 256 minus about 80.5, while fire was
        // never touched.
        Assert.Equal(256 - 151 * 32 / 60f, Width(Player.waterShieldBar), 1.0);
        Assert.Equal(256, Width(Player.fireShieldBar));
    }

    [Fact]
    public void An_emptied_bar_drops_its_shield()
    {
        Program.Hold(1, "2");
        Program.Hold(8 * 60 + 2);
        // Eight seconds at 32 a second empties the 256 bar, and two more frames take its width
        // below zero instead of stopping at zero.
        Assert.True(Width(Player.waterShieldBar) < 0);
        Assert.False(Player.waterShieldSprite.activeSelf);
        // A fire bullet, which water beats, now costs its full 10.
        Assert.Equal(10, Hit("FireBullet"), 0.01);
    }

    [Fact]
    public void A_shield_key_whose_bar_is_not_set_does_nothing()
    {
        Player.fireShieldBar = null;
        Program.Hold(1, "3");
        Assert.Equal("No Shield Active", Player.activeShieldText.text);
        Assert.False(Player.fireShieldSprite.activeSelf);
        // The fire shield never rose, so an earth bullet, which fire beats, still costs 10.
        Assert.Equal(10, Hit("EarthBullet"), 0.01);
    }

    [Fact]
    public void A_new_swing_waits_for_the_last_and_the_trigger_axis_must_return_to_zero()
    {
        Program.Hold(1, "f");
        Program.Hold(5);
        // Key "j" during the running swing starts no new one, so the sound count stays at 1.
        Program.Hold(1, "j");
        Program.Hold(8);
        Assert.Equal(1, Player.attackSound.timesPlayed);
        Assert.False(Player.swordTrigger.enabled);
        // Holding the Fire0 axis for 30 frames starts just one swing, which has ended by the time
        // the frames run out.
        Program.Hold(30, "Fire0=1");
        Assert.Equal(2, Player.attackSound.timesPlayed);
        Assert.False(Player.swordTrigger.enabled);
        Program.Hold(1);
        // Only after one frame with the axis back at zero does a new press swing again.
        Program.Hold(1, "Fire0=1");
        Assert.Equal(3, Player.attackSound.timesPlayed);
    }

    [Fact]
    public void Damage_down_to_zero_stops_control_and_time()
    {
        Player.PlayerDamage(150);
        Assert.True(Player.gameOverPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Program.Hold(60, "right");
        // With time stopped, a second of walking right leaves the player at x 0.
        Assert.Equal(0, Position.x);
    }

    [Fact]
    public void Respawn_without_a_checkpoint_restarts_the_level_at_its_spawn()
    {
        Program.Hold(60, "right");
        Player.PlayerDamage(150);
        Program.Click("checkPointRespawn");
        Assert.NotSame(level, Level.Current);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
        Program.Hold(1);
        // Without a checkpoint, the new player starts back at spawn x 0 rather than where the old
        // one walked.
        Assert.Equal(0, Level.Current.player.transform.position.x);
    }

    [Theory]
    [InlineData("water", 3, 4)]
    [InlineData("fire", 5, 6)]
    public void Boss_bar_shrinks_with_damage_and_only_a_defeat_in_its_own_scene_loads_the_next(string which, int ownScene, int nextScene)
    {
        // A checkpoint is set first so the test can show that a defeat in scene 1 keeps it.
        GameManager.checkpointPosition = new Vector3(8, 1, 0);
        foreach (var scene in new[] { 1, ownScene })
        {
            Program.Click("LoadLevel", scene);
            var current = Level.Current;
            MonoBehaviour boss = which == "water" ? (MonoBehaviour)current.waterBoss : current.fireBoss;
            var bar = which == "water" ? current.waterBoss.healthBar : current.fireBoss.healthBar;
            Program.Hold(1);
            boss.GetComponent<BoxCollider2D>().SendMessageUpwards("Damage", 100);
            // A bar scale of 0.8 after 100 damage means 500 health, so four more hits of 100
            // finish the boss.
            Assert.Equal(0.8, bar.transform.localScale.x, 0.001);
            for (int hit = 0; hit < 4; hit++)
            {
                boss.GetComponent<BoxCollider2D>().SendMessageUpwards("Damage", 100);
            }
            Program.Hold(1);
            Assert.True(boss == null);
            if (scene == 1)
            {
                Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
                // Outside its own scene, the defeat loads nothing and keeps the checkpoint.
                Assert.Equal(new Vector3(8, 1, 0), GameManager.checkpointPosition);
            }
        }
        Assert.Equal(nextScene, SceneManager.GetActiveScene().buildIndex);
        // A defeat in its own scene loads the next build index and resets the checkpoint to zero.
        Assert.Equal(Vector3.zero, GameManager.checkpointPosition);
    }

    [Fact]
    public void LoadLevel_loads_its_build_index_and_ExitGame_quits()
    {
        var quit = false;
        Action onQuit = () => quit = true;
        // The quitting event is how the test sees ExitGame. It is unsubscribed before the asserts
        // so the handler cannot reach later tests.
        Application.quitting += onQuit;
        Program.Click("LoadLevel", 4);
        Program.Click("ExitGame");
        Application.quitting -= onQuit;
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        Assert.True(quit);
    }
}
