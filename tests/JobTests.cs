/*
 * Drives the level that LevelTest loads through frames and input via Program, then reads
 * positions, animator values, UI bar widths, sound play counts and scene state to check each
 * gameplay job. Each test starts from a freshly reset engine with one frame already run. In these
 * tests the player begins at the level's spawn with 150 health and no shield. Time is counted in
 * frames, with 60 frames taken as one second. Health is mostly read back from the health bar's
 * width rather than a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each job of the game, through the example's level.</summary>
public class JobTests : LevelTest
{
    [Fact]
    public void Walk_moves_at_one_and_a_half_units_a_second_and_faces_its_way()
    {
        // Sixty frames with the right key held must cover 1.5 units, which is what ties 60 frames
        // to one second throughout these tests.
        Program.Hold(60, "right");
        Assert.Equal(1.5, Position.x, 0.01);
        Assert.Equal(1, Animator.GetFloat("Running"));
        Assert.True(Player.transform.localScale.x > 0);
        // A positive x scale faces right, so a negative one after a single frame of "a" shows that
        // key turns the player left.
        Program.Hold(1, "a");
        Assert.True(Player.transform.localScale.x < 0);
        // One idle frame is enough for Running to fall back to 0.
        Program.Hold(1);
        Assert.Equal(0, Animator.GetFloat("Running"));
    }

    [Fact]
    public void Jump_rises_about_two_units_once_while_the_key_is_held_and_lands()
    {
        var groundY = Position.y;
        var peak = groundY;
        // A takeoff is counted on each frame where the controller goes from grounded to airborne.
        // Holding space for two whole seconds must give exactly one, so a held key may not jump
        // again on landing.
        var takeoffs = 0;
        Input.SetKey("space", true);
        for (int frame = 0; frame < 120; frame++)
        {
            var wasGrounded = level.controller.isGrounded;
            Engine.Frame();
            takeoffs += wasGrounded && !level.controller.isGrounded ? 1 : 0;
            peak = Math.Max(peak, Position.y);
        }
        Assert.Equal(1, takeoffs);
        // The highest point must be 1.8 to 2.0 units above the starting ground height.
        Assert.InRange(peak - groundY, 1.8, 2.0);
        Assert.True(level.controller.isGrounded);
        Assert.Equal(groundY, Position.y, 0.01);
        Assert.Equal(0, Animator.GetFloat("Jumping"));
        Assert.Equal(1, Player.JumpSound.timesPlayed);
    }

    [Fact]
    public void Moving_platform_goes_there_and_back_and_carries_the_player_on_it()
    {
        var platform = level.platform.transform;
        // Per the later asserts, x 12 is where the platform starts; 20 frames let the player land
        // on it and become its child.
        MoveTo(12, 2.5f);
        Program.Hold(20);
        Assert.Same(platform, Player.transform.parent);
        var start = Position.x;
        Program.Hold(60);
        // Riding for 60 frames moves the player one unit, so the platform travels at one unit a
        // second.
        Assert.Equal(1, Position.x - start, 0.02);
        Program.Hold(99);
        // After 179 frames of riding, the platform is 3 units out, at x 15.
        Assert.Equal(15, platform.position.x, 0.02);
        Program.Hold(180);
        // Another 180 frames bring it back to x 12, and the player is still parented to it.
        Assert.Equal(12, platform.position.x, 0.02);
        Assert.Same(platform, Player.transform.parent);
        // Walking right for 80 frames takes the player off the platform, which clears the parent.
        Program.Hold(80, "right");
        Assert.Null(Player.transform.parent);
    }

    [Fact]
    public void Sword_swing_hits_an_enemy_for_100_and_a_touch_without_it_costs_25()
    {
        var enemy = level.enemy;
        // Standing 1.2 units to the left of the enemy puts it within the swing's reach.
        MoveTo(enemy.transform.position.x - 1.2f, 0.5f);
        Program.Hold(1, "f");
        Assert.True(Player.swordTrigger.enabled);
        Assert.True(Animator.GetBool("IsAttacking"));
        Assert.Equal(1, Player.attackSound.timesPlayed);
        Program.Hold(1);
        // A destroyed Unity object compares equal to null, so this confirms the enemy was removed
        // one frame after the swing.
        Assert.True(enemy == null);
        Assert.Equal(1, Player.EnemyHit.timesPlayed);
        // Fifteen frames after the swing started, the sword trigger and the attack flag are both
        // off again.
        Program.Hold(13);
        Assert.False(Player.swordTrigger.enabled);
        Assert.False(Animator.GetBool("IsAttacking"));
        MoveTo(level.shooter.transform.position.x, 0.5f);
        Program.Hold(1);
        // Walking onto the shooter without swinging costs 25, so health goes from 150 to 125.
        Assert.Equal(125, Health, 0.01);
    }

    [Fact]
    public void Elemental_enemy_is_hurt_by_the_sword_only_under_the_shield_that_beats_it()
    {
        var earthEnemy = level.earthEnemy;
        MoveTo(earthEnemy.transform.position.x - 1.2f, 0.5f);
        Program.Hold(1, "f");
        Program.Hold(1);
        // Without a shield, the earth enemy survives the swing and its touch costs 25.
        Assert.True(earthEnemy != null);
        Assert.Equal(125, Health, 0.01);
        Program.Hold(13);
        // Key "3" raises the fire shield, the one that beats earth.
        Program.Hold(1, "3");
        MoveTo(earthEnemy.transform.position.x - 1.2f, 0.5f);
        Program.Hold(1, "f");
        Program.Hold(1);
        Assert.True(earthEnemy == null);
        // Health stays at 125, so under the beating shield the enemy dies and its touch costs
        // nothing.
        Assert.Equal(125, Health, 0.01);
    }

    [Fact]
    public void Shield_key_raises_and_drains_it_and_again_drops_it_to_refill_after_the_delay()
    {
        var bar = Player.earthShieldBar;
        // Key "8" also raises the earth shield.
        Program.Hold(1, "8");
        Assert.Equal("Earth Shield Active", Player.activeShieldText.text);
        Assert.True(Player.earthShieldSprite.activeSelf);
        Program.Hold(59);
        // After 60 frames the bar is at 224, which is 256 minus 32, so a raised shield drains 32 a
        // second.
        Assert.Equal(224, Width(bar), 0.5);
        // The joystick button drops the raised shield.
        Program.Hold(1, "joystick button 3");
        Assert.Equal("No Shield Active", Player.activeShieldText.text);
        Assert.False(Player.earthShieldSprite.activeSelf);
        var left = Width(bar);
        Program.Hold(118);
        // For 118 frames after the drop the bar does not move, because refilling waits for a
        // delay.
        Assert.Equal(left, Width(bar));
        Program.Hold(32);
        // At 150 frames the bar has regained 16. That fits a delay of about 120 frames, followed
        // by 30 frames of refilling at 32 a second.
        Assert.Equal(left + 16, Width(bar), 1.0);
        Program.Hold(60);
        // Another 60 frames would add 32 and go past full, but the bar stops at 256.
        Assert.InRange(Width(bar), 256, 257);
    }

    [Fact]
    public void Boss_bullet_costs_50_unless_its_beating_shield_is_up_and_is_removed_either_way()
    {
        var prefab = level.waterBoss.bulletPrefab;
        // A water boss bullet spawned on the player is removed within a frame and costs 50, taking
        // health from 150 to 100.
        var bullet = Object.Instantiate(prefab, Position, Quaternion.identity);
        Program.Hold(1);
        Assert.True(bullet == null);
        Assert.Equal(100, Health, 0.01);
        // Key "1" raises the earth shield, which beats this bullet, so the second bullet is
        // removed without costing anything.
        Program.Hold(1, "1");
        bullet = Object.Instantiate(prefab, Position, Quaternion.identity);
        Program.Hold(1);
        Assert.True(bullet == null);
        Assert.Equal(100, Health, 0.01);
    }

    [Fact]
    public void Damage_area_takes_10_a_second_unless_its_beating_shield_is_up()
    {
        MoveTo(3, 0.5f);
        // Standing at x 3 in the damage area for 61 frames costs 10.
        Program.Hold(61);
        Assert.Equal(140, Health, 0.1);
        Program.Hold(1, "1");
        Program.Hold(60);
        // Under the earth shield, a further second costs nothing. The wider tolerance covers the
        // frame on which the key is pressed.
        Assert.Equal(140, Health, 0.2);
    }

    [Fact]
    public void A_hit_shows_the_damage_screen_for_half_a_second_and_shortens_the_health_bar()
    {
        Object.Instantiate(level.shooter.bulletPrefab, Position, Quaternion.identity);
        Program.Hold(1);
        var size = Player.healthBar.GetComponent<RectTransform>().sizeDelta;
        // The shooter bullet costs 25, so the bar becomes 125/150 of 256, about 213.3 wide, while
        // its height stays at 32.
        Assert.Equal(256 * 125 / 150f, size.x, 0.01);
        Assert.Equal(32, size.y);
        Assert.Equal(1, Player.PlayerDamageSound.timesPlayed);
        Assert.True(Player.DamageScreen.activeSelf);
        Program.Hold(28);
        // The damage screen is still up 29 frames after the hit and is gone by frame 31, about
        // half a second.
        Assert.True(Player.DamageScreen.activeSelf);
        Program.Hold(2);
        Assert.False(Player.DamageScreen.activeSelf);
    }

    [Fact]
    public void Potion_refills_health_to_the_full_and_is_removed()
    {
        // Health is lowered first so that the refill can be seen.
        Player.PlayerDamage(25);
        MoveTo(level.potion.transform.position.x, 0.5f);
        Program.Hold(1);
        Assert.Equal(256, Width(Player.healthBar));
        Assert.Equal(1, Player.healthPickUp.timesPlayed);
        Assert.True(level.potion == null);
    }

    [Fact]
    public void Checkpoint_is_stored_and_removed_and_the_next_player_starts_there()
    {
        MoveTo(8, 0.5f);
        Program.Hold(1);
        // The checkpoint position is a static on GameManager, so it outlives the scene reload and
        // is reset by LevelTest for each test.
        Assert.Equal(new Vector3(8, 1, 0), GameManager.checkpointPosition);
        Assert.True(level.gameManager.hasCheckpoint);
        Assert.True(level.checkpoint == null);
        Program.Click("RestartLevel");
        Program.Hold(1);
        // After RestartLevel, the new level's player spawns at the stored checkpoint.
        Assert.Equal(8, Level.Current.player.transform.position.x);
        Assert.Equal(1, Level.Current.player.transform.position.y, 0.01);
    }

    [Fact]
    public void KillZ_kills_at_once_with_an_empty_bar_and_logs_what_entered()
    {
        MoveTo(-8, 0.5f);
        // Console output is captured during the 60 frames in the kill zone at x -8.
        var log = Output(() => Program.Hold(60));
        Assert.Equal(0, Width(Player.healthBar));
        Assert.True(Player.gameOverPanel.activeSelf);
        Assert.False(Player.playerControl);
        Assert.Equal(0, Time.timeScale);
        // The log must hold "Player" followed on the next line by "HELLO".
        Assert.Contains("Player" + Environment.NewLine + "HELLO", log);
    }

    [Fact]
    public void Respawn_with_a_checkpoint_reloads_the_scene_at_it_and_revives_the_old_player()
    {
        MoveTo(8, 0.5f);
        Program.Hold(1);
        MoveTo(-8, 0.5f);
        Program.Hold(60);
        var old = Player;
        // Respawning revives the old player within the same call, before the new level takes over.
        Program.Click("checkPointRespawn");
        Assert.True(old.playerControl);
        Assert.False(old.gameOverPanel.activeSelf);
        Assert.Equal(256, Width(old.healthBar));
        Assert.Equal(1, Time.timeScale);
        Assert.NotSame(level, Level.Current);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Program.Hold(1);
        // The reloaded scene puts the new player at the checkpoint's x.
        Assert.Equal(8, Level.Current.player.transform.position.x);
    }

    [Fact]
    public void Escape_pauses_and_again_or_resume_carries_on()
    {
        Program.Hold(1, "escape");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Player.PausePanel.activeSelf);
        // A second escape press resumes, so the key toggles the pause.
        Program.Hold(1, "escape");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Player.PausePanel.activeSelf);
        Program.Hold(1, "joystick button 7");
        Assert.Equal(0, Time.timeScale);
        Program.Click("resumeGame");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Player.PausePanel.activeSelf);
    }

    [Theory]
    [InlineData("RestartLevel", "Scene 1", true)]
    [InlineData("ExitLevel", "MainMenu", false)]
    [InlineData("LoadMainMenu", "Scene 0", false)]
    [InlineData("Play", "Scene 1", true)]
    [InlineData("LoadLevel2", "Scene 3", true)]
    [InlineData("LoadLevel3", "Scene 5", true)]
    [InlineData("LoadLevel4", "Scene 7", true)]
    [InlineData("LoadLevel5", "Scene 8", true)]
    [InlineData("LoadControlScene", "Scene 9", false)]
    [InlineData("LoadControlMenu", "Scene 10", false)]
    [InlineData("LoadStoryScene", "Scene 11", false)]
    public void Menu_button_loads_its_scene(string handler, string scene, bool runsTime)
    {
        // Time is stopped first, so the flag shows which handlers set the time scale back to 1 and
        // which leave it at 0.
        Time.timeScale = 0;
        Program.Click(handler);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(runsTime ? 1 : 0, Time.timeScale);
    }

    [Theory]
    [InlineData("enemy", 20, 1.5)]
    [InlineData("shooter", 28, 1)]
    public void Patroller_walks_its_legs_flips_at_each_end_shoots_its_way_and_dies_at_zero(string which, float spawn, float projectileDelay)
    {
        MonoBehaviour patroller = which == "enemy" ? (MonoBehaviour)level.enemy : level.shooter;
        var body = patroller.transform;
        // Both patrollers begin with their x scale at -1.
        Assert.Equal(-1, body.localScale.x);
        var shots = new List<(int frame, float side, float right)>();
        var seen = new HashSet<ProjectileMovement>();
        // The count starts at 2 because LevelTest has already run frame 1.
        for (int frame = 2; frame <= 361; frame++)
        {
            Program.Hold(1);
            // At frame 182, three seconds in, the patroller is 3 units out from its spawn and has
            // flipped to scale 1.
            if (frame == 182)
            {
                Assert.Equal(spawn + 3, body.position.x, 0.05);
                Assert.Equal(1, body.localScale.x);
            }
            // HashSet.Add returns true only the first time, so each bullet is recorded once, on
            // the frame it first appears.
            foreach (var bullet in Object.FindObjectsOfType<ProjectileMovement>().Where(seen.Add))
            {
                // Keeping only bullets within 0.6 units leaves out the other patroller's shots.
                if (Math.Abs(bullet.transform.position.x - body.position.x) < 0.6f)
                {
                    shots.Add((frame, bullet.transform.position.x - body.position.x, bullet.transform.right.x));
                }
            }
        }
        Assert.Equal(spawn, body.position.x, 0.05);
        // Pairing each shot with the one before gives the frame gaps, and each must be the
        // projectile delay times 60, give or take one frame.
        Assert.All(shots.Skip(1).Zip(shots), pair => Assert.Equal(projectileDelay * 60, pair.First.frame - pair.Second.frame, 1.0));
        // On the outbound leg, bullets appear 0.5 units to the +x side and fly toward +x. On the
        // way back, both signs flip.
        Assert.All(shots, shot => Assert.Equal(shot.frame <= 181 ? 0.5 : -0.5, shot.side, 0.001));
        Assert.All(shots, shot => Assert.Equal(shot.frame <= 181 ? 1 : -1, shot.right, 0.001));
        // At least one return-leg shot must exist, or the checks above could pass with nothing to
        // check.
        Assert.Contains(shots, shot => shot.right < 0);
        // A path toward -x: the first bullet appears on that side and flies that way.
        var leftward = new GameObject("Leftward");
        leftward.transform.position = new Vector3(spawn, 3, 0);
        // Using dynamic lets the same fields be set on either component type.
        dynamic walker = which == "enemy" ? (MonoBehaviour)leftward.AddComponent<EnemyAI>() : leftward.AddComponent<shooterAI>();
        walker.endPosition = new Vector3(-3, 0, 0);
        walker.isShooter = true;
        walker.bulletPrefab = level.shooter.bulletPrefab;
        ProjectileMovement first = null;
        for (int frame = 0; first == null && frame < 120; frame++)
        {
            Program.Hold(1);
            // A y of 3 identifies this walker's bullets, because the level's patrollers shoot at
            // other heights.
            first = Object.FindObjectsOfType<ProjectileMovement>().FirstOrDefault(bullet => bullet.transform.position.y == 3);
        }
        Assert.Equal(-0.5, first.transform.position.x - leftward.transform.position.x, 0.001);
        Assert.Equal(-1, first.transform.right.x, 0.001);
        var collider = patroller.GetComponent<BoxCollider2D>();
        collider.SendMessageUpwards("Damage", 50);
        Program.Hold(1);
        // The first 50 leaves the patroller alive, and the second one kills it.
        Assert.True(patroller != null);
        collider.SendMessageUpwards("Damage", 50);
        Program.Hold(1);
        Assert.True(patroller == null);
    }

    [Theory]
    [InlineData("water")]
    [InlineData("fire")]
    public void Boss_fires_two_small_bullets_a_cycle_and_a_big_one_a_second_after_four(string which)
    {
        MonoBehaviour boss = which == "water" ? (MonoBehaviour)level.waterBoss : level.fireBoss;
        var shots = new List<(int frame, float x, float y, string tag)>();
        var seen = new HashSet<ProjectileMovement>();
        for (int frame = 2; frame <= 190; frame++)
        {
            Program.Hold(1);
            foreach (var bullet in Object.FindObjectsOfType<ProjectileMovement>().Where(seen.Add))
            {
                var offset = bullet.transform.position - boss.transform.position;
                // Only bullets that appear 2 units to the +x side of the boss are recorded.
                if (Math.Abs(offset.x - 2) < 0.001)
                {
                    shots.Add((frame, offset.x, offset.y, bullet.tag));
                }
            }
        }
        var small = which == "water" ? "WaterBossBullet" : "FireBossBullet";
        var big = which == "water" ? "WaterBigBullet" : "FireBigBullet";
        // In each cycle, a small bullet appears at +1 and then at -1. After two cycles comes one
        // big bullet, level with the boss.
        Assert.Equal(new[] { (1f, small), (-1f, small), (1f, small), (-1f, small), (0f, big) }, shots.Select(s => (s.y, s.tag)));
        // The first gap is measured from frame 0, and each later gap from the shot before it.
        var gaps = shots.Select((s, i) => s.frame - (i == 0 ? 0 : shots[i - 1].frame));
        // Traced in frames, this puts small bullets near 15, 60, 75 and 120, and the big one near
        // 180, a second after the fourth small bullet.
        Assert.Equal(new[] { 15, 45, 15, 45, 60 }, gaps, new FrameComparer());
    }

    /// <summary>Frame numbers within one frame of each other.</summary>
    class FrameComparer : IEqualityComparer<int>
    {
        /// <summary>
        /// Frames count as equal when they differ by at most one, which allows for rounding in the
        /// frame count.
        /// </summary>
        public bool Equals(int a, int b) => Math.Abs(a - b) <= 1;
        /// <summary>
        /// A constant hash keeps any two ints that this loose Equals calls equal from being split
        /// by their hash codes.
        /// </summary>
        public int GetHashCode(int frame) => 0;
    }

    [Fact]
    public void Projectile_flies_along_its_right_at_5_a_second_until_off_screen_or_told_to_go()
    {
        var prefab = level.shooter.bulletPrefab;
        var right = Object.Instantiate(prefab, new Vector3(2, 3, 0), Quaternion.identity);
        // Rotating 180 degrees about y turns the bullet's right to -x.
        var left = Object.Instantiate(prefab, new Vector3(0, 3, 0), Quaternion.Euler(Vector3.down * 180));
        Program.Hold(60);
        Assert.Equal(7, right.transform.position.x, 0.01);
        // In 60 frames each bullet moves 5 units along its own right: from 2 to 7, and from 0 to
        // -5.
        Assert.Equal(-5, left.transform.position.x, 0.01);
        // Calling the component's Destroy removes the bullet on the next frame.
        left.GetComponent<ProjectileMovement>().Destroy();
        Program.Hold(1);
        Assert.True(left == null);
        Program.Hold(30);
        // Thirty frames later, near x 9.5, the right-moving bullet is gone too, which the test
        // takes as off screen.
        Assert.True(right == null);
    }

    [Fact]
    public void Camera_keeps_its_x_and_y_on_the_player()
    {
        MoveTo(5, 3);
        Program.Hold(10, "right");
        var camera = level.camera.transform.position;
        Assert.Equal(Position.x, camera.x);
        Assert.Equal(Position.y, camera.y);
        // The camera copies x and y exactly but keeps z at -10.
        Assert.Equal(-10, camera.z);
    }

    [Fact]
    public void Gizmos_draw_a_red_line_along_each_path()
    {
        // A fresh reset and load skips the frame that LevelTest runs, so the gizmos are drawn
        // before anything has moved.
        Engine.Reset();
        Level.Load(1);
        var drawn = Output(Engine.DrawGizmos);
        var platform = Level.Current.platform;
        Assert.Contains($"gizmo line {platform.transform.position} -> {platform.transform.position + platform.endPosition} {Color.red}", drawn);
        // Exactly four red lines are drawn in total.
        Assert.Equal(4, drawn.Split(Environment.NewLine).Count(line => line.StartsWith("gizmo line") && line.EndsWith(Color.red.ToString())));
    }
}
