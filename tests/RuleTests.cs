/*
 * Checks single game rules by driving real levels: each test starts a level with Play, moves the
 * cursor and build wheel with simulated controller input, advances time with Step and Steps, and
 * reads or writes non-public state by name with Get and Set. To isolate one rule, tests empty
 * waves, place enemies at chosen offsets, or set health directly instead of playing the level out.
 * Two private helpers wait for the next attack of a given type and follow a projectile until it
 * goes inactive.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Utils;
using Xunit;

namespace xna.Tests
{
    // The rules that the jobs rest on: wave timing, support towers, stats by level, the
    // end of Level 10B, the loss of one of several scoring zones, turrets' aim and
    // animations, missile splash, how long attacks last and where stray shots go.
    [Collection("game")]
    public class RuleTests
    {
        /// <summary>
        /// Shared by every test class in the xUnit "game" collection, whose tests do not run in
        /// parallel; Run hands each test the TestGame it drives.
        /// </summary>
        private readonly GameFixture fixture;

        public RuleTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void WavesStartOnTheirTimerAndSpawnAGroupEveryEnemyDelay()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level1(g.Loaded, true));
                var waves = level.Get<List<List<List<System.Type>>>>("waves");
                g.Steps(44, 1f); // Level 1 gives the first wave 45 s
                // After 44 s the wave must not have started, and after 46 s it must have, which
                // brackets the 45 s timer without depending on the exact frame.
                Assert.False(level.Get<bool>("run_wave"));
                g.Steps(2, 1f);
                Assert.True(level.Get<bool>("run_wave"));
                // Each wave is a list of groups and each group a list of enemy types; spawning
                // removes a group, so the count drops by one per group.
                int groups = waves[0].Count;
                // The first group spawns on the very next step after the wave starts.
                g.Step();
                Assert.Equal(groups - 1, waves[0].Count);
                // Two seconds later no second group has spawned; after four seconds one more has,
                // which brackets the 3 s delay.
                g.Steps(2, 1f);
                Assert.Equal(groups - 1, waves[0].Count);
                g.Steps(2, 1f); // 3 s between groups
                Assert.Equal(groups - 2, waves[0].Count);

                // With no groups left and no live enemies, the next step counts the wave as done,
                // moves current_wave to 1 and stops run_wave.
                waves[0].Clear();
                level.Enemies().Clear();
                g.Step();
                Assert.Equal(1, level.Get<int>("current_wave"));
                Assert.False(level.Get<bool>("run_wave"));
                g.Steps(9, 1f); // and the second 10 s
                Assert.False(level.Get<bool>("run_wave"));
                g.Steps(2, 1f);
                Assert.True(level.Get<bool>("run_wave"));
            });
        }

        [Fact]
        public void SupportTowersExtendRangeWhileTheyStandAndSlowEnemiesInRange()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level2(g.Loaded, true));
                // With the cursor where the level starts it, Build places the default tower, whose
                // base range the test later expects to be 150.
                g.Build();
                var pulse = level.Towers().Single();
                g.Nav(c => c.up = true);
                g.Nav(c => c.up = true);
                g.Nav(c => { c.build = true; c.navright = true; c.navup = true; }); // Radar Tower
                g.Build();
                var radar = Assert.IsType<RadarTower>(level.Towers().Last());
                // 150 × 0.15 = 22.5, which is expected as 22, so the fraction of the bonus is
                // dropped.
                Assert.Contains(radar, pulse.support_towers);
                Assert.Equal(150 + 22, pulse.range); // 15% of its range

                // Cancel sells the tower under the cursor, which is the radar; one more step lets
                // the first tower drop it and fall back to its base range.
                g.Press(c => c.cancel = true); // sold
                g.Step();
                Assert.Empty(pulse.support_towers);
                Assert.Equal(150, pulse.range);

                g.Nav(c => c.up = true);
                g.Nav(c => { c.build = true; c.navright = true; }); // Friction Tower
                g.Build();
                var friction = Assert.IsType<FrictionTower>(level.Towers().Last());
                // One enemy 200 px and one 600 px to the tower's left, so that one falls inside
                // its slowing reach and the other outside.
                var near = g.AddEnemy(typeof(Lemming), friction.pos.X - 200, friction.pos.Y);
                var far = g.AddEnemy(typeof(Lemming), friction.pos.X - 600, friction.pos.Y);
                g.Step();
                // A 35% slow on a speed of 50 gives 50 × 0.65 = 32.5; speeds are floats, so they
                // are compared to 3 decimal places.
                Assert.Equal(50 * (1 - 0.35f), near.constant_speed, 3);
                Assert.Equal(50, far.constant_speed, 3);
            });
        }

        [Fact]
        public void UpgradesNeedFundsAndSellbackFollowsHealth()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level3(g.Loaded, true));
                g.Nav(c => { c.build = true; c.navright = true; c.navdown = true; }); // Laser Cannon
                g.Build();
                var tower = Assert.IsType<LaserTower>(level.Towers().Single());
                Assert.Equal(4f, tower.cooldown);

                level.Set("bank", 199); // level 1 costs 200
                // One short of the cost, the press leaves the tower at level 0.
                g.Press(c => c.upgrade = true);
                Assert.Equal(0, tower.level);
                // Exactly the cost is enough: the upgrade takes all 200, leaving the bank at 0.
                level.Set("bank", 200);
                g.Press(c => c.upgrade = true);
                Assert.Equal(1, tower.level);
                Assert.Equal(0, level.Bank());
                Assert.Equal(3.5f, tower.cooldown);
                Assert.Equal(400, tower.max_health);

                // Health 100 of a maximum of 400 is a quarter, and the refund of 25 is a quarter
                // of 100.
                tower.health = 100;
                g.Press(c => c.cancel = true);
                Assert.Equal(25, level.Bank()); // a quarter of its health: a quarter of half its cost
            });
        }

        [Fact]
        public void LosingLevel10BReplaysLevel10()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level10(g.Loaded, true));
                // The current wave becomes the last and is empty, so skipping ends Level 10 and
                // the game moves on to Level 10B.
                level.ClearLastWave();
                g.Press(c => c.skip = true);
                var sub_level = Assert.IsType<Level10B>(g.Level);
                // Every zone at zero health makes the next step register the loss.
                foreach (var zone in sub_level.Zones())
                {
                    zone.health = 0;
                }
                g.Step();
                Assert.True(sub_level.Get<bool>("loss"));
                g.Press(c => c.confirm = true); // Replay
                // Replay goes back to Level 10, not to Level 10B.
                Assert.IsType<Level10>(g.Level);
            });
        }

        [Fact]
        public void ALostScoringZoneTakesItsBuildZoneAndItsTowers()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level4(g.Loaded, true));
                g.Nav(c => c.up = true);
                g.Nav(c => c.up = true);
                g.Nav(c => c.left = true);
                g.Build();
                var tower = level.Towers().Single();
                // A copy keeps the original order, so it can be compared after the level removes a
                // zone from its own list.
                var zones = level.Zones().ToList();
                // The live list is kept, not a copy, so its later count shows the removal.
                var build_zones = level.Get<Build>("build").build_zones;
                var lost_rect = build_zones[0];
                Assert.True(lost_rect.Contains(new Rectangle((int)tower.pos.X, (int)tower.pos.Y, tower.width, tower.height)));

                g.Press(c => c.skip = true);
                // The zone is left with 100 health and given a lemming already inside it that
                // targets only that zone, so after one step the zone is gone.
                zones[0].health = 100;
                g.AddEnemy(typeof(Lemming), zones[0].pos.X + 50, zones[0].pos.Y + 50, new List<ScoringZone> { zones[0] });
                g.Step();
                Assert.Equal(new[] { zones[1], zones[2] }, level.Zones());
                Assert.Equal(2, build_zones.Count);
                Assert.DoesNotContain(lost_rect, build_zones);
                // The tower is deactivated on the step the zone falls, and is removed from the
                // towers list only on the step after.
                Assert.False(tower.active);
                g.Step();
                Assert.Empty(level.Towers());
                Assert.False(level.Get<bool>("loss"));
            });
        }

        [Fact]
        public void TurretsTurnTheShortWayAndDrawTheFrameTheirAnimationIsAt()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level10(g.Loaded, true));
                g.Nav(c => c.down = true);
                g.Nav(c => { c.build = true; c.navdown = true; }); // Gatling Cannon
                g.Build();
                var tower = Assert.IsType<GatlingTower>(level.Towers().Single());
                var half = new Vector2(g.Loaded.tortoise.Width, g.Loaded.tortoise.Height) / 2;
                // Half the tortoise texture's size is subtracted, centring the sprite on a point
                // offset by (150, 20); atan2(20, 150) is about 0.13 rad.
                var aim = tower.center + new Vector2(150, 20) - half; // aimed at an angle just past zero
                g.AddEnemy(typeof(Tortoise), aim.X, aim.Y, new List<ScoringZone> { level.Zones()[0] });
                // From 6 rad, the short way to about 0.13 rad is up through 2π, roughly 0.42 rad;
                // turning down would be almost 6 rad, so ending in 0..π/2 proves the turret
                // wrapped.
                tower.current_rotation = 6f;
                g.Steps(10);
                Assert.InRange(tower.current_rotation, 0f, Constants.half_pi); // through zero

                var animation = tower.Get<AnimatedTexture>("animation_texture");
                int per_row = animation.Get<int>("frames_per_row");
                bool looped = false, reset = false;
                for (int i = 0; i < 600 && !reset; i++)
                {
                    int before = animation.CurrentFrame;
                    g.Step();
                    // Frames from 50 up follow the attack frame; falling back below 50 while the
                    // enemy lives is the loop, and clearing the enemies then lets the animation
                    // run out.
                    if (before >= 50 && animation.CurrentFrame < 50 && !looped)
                    {
                        looped = true; // back to the attack frame while a target stays
                        level.Enemies().Clear();
                    }
                    reset = before > 0 && animation.CurrentFrame == 0; // run out and stopped
                    // The frame maps to the sheet by division and remainder: with 8 frames per
                    // row, frame 19 is row 2, frame 3.
                    Assert.Equal(animation.CurrentFrame / per_row, animation.Get<int>("row"));
                    Assert.Equal(animation.CurrentFrame % per_row, animation.Get<int>("row_frame"));
                }
                Assert.True(looped);
                Assert.True(reset);
            });
        }

        [Fact]
        public void MissileSplashHitsEnemiesNearerTheImpactHarder()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level10(g.Loaded, true));
                g.Nav(c => c.down = true);
                g.Nav(c => { c.build = true; c.navleft = true; c.navdown = true; }); // Missile Cannon
                g.Build();
                var tower = Assert.IsType<MissileTower>(level.Towers().Single());
                var half = new Vector2(g.Loaded.tortoise.Width, g.Loaded.tortoise.Height) / 2;
                var zones = new List<ScoringZone> { level.Zones()[4] };
                // The target is 150 px to the tower's left, one neighbour 20 px beyond it and
                // another 90 px above it.
                var at = tower.center - new Vector2(150, 0) - half;
                var target = g.AddEnemy(typeof(Tortoise), at.X, at.Y, zones);
                var near = g.AddEnemy(typeof(Tortoise), at.X - 20, at.Y, zones);
                var far = g.AddEnemy(typeof(Tortoise), at.X, at.Y - 90, zones);
                // Steps until the missile lands on the target, up to 300 frames.
                for (int i = 0; i < 300 && target.health == 1000; i++) g.Step();

                // The direct hit deals exactly the tower's power; the neighbours take only splash.
                Assert.Equal(1000 - tower.power, target.health);
                Assert.True(1000 - near.health > 1000 - far.health); // splash falls off from the impact
                Assert.True(far.health < 1000);
            });
        }

        [Fact]
        public void LightningLastsItsDurationAndAFiringMonolithRechargesForItsCooldown()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level2(g.Loaded, true));
                g.Build();
                var tower = level.Towers().Single();
                g.AddEnemy(typeof(Eel), tower.pos.X - 200, tower.pos.Y);
                // Emptying the last wave and skipping starts it, so the tower shoots the eel with
                // the level still running.
                level.ClearLastWave();
                g.Press(c => c.skip = true);
                var lightning = NextAttack<LightningAttack>(g, level);
                int frames = 0;
                // Counts the steps the lightning stays active, stopping at 120.
                for (; frames < 120 && lightning.active; frames++) g.Step();
                Assert.InRange(frames, 53, 56); // 0.9 s

                // Zone 0 of Level 10 is a Monolith, and can_fire lets it start firing.
                var ship = (Monolith)g.Play(new Level10(g.Loaded, true)).Zones()[0];
                ship.can_fire = true;
                for (int i = 0; i < 100 && !ship.Get<bool>("laser_firing"); i++) g.Step(0.05f);
                int period = 0;
                // Counts 0.05 s steps through one firing and the recharge after it, until it fires
                // again: 100 steps × 0.05 s = 5 s.
                for (; period < 200 && ship.Get<bool>("laser_firing"); period++) g.Step(0.05f);
                for (; period < 200 && !ship.Get<bool>("laser_firing"); period++) g.Step(0.05f);
                Assert.InRange(period, 100, 101); // 5 s from one firing to the next
            });
        }

        [Fact]
        public void ShotsWhoseTargetIsGoneFlyOnUntilTheyLeaveTheScreen()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level10(g.Loaded, true));
                g.Nav(c => c.down = true); // within the screen's rectangle of the world
                g.Build();
                var tower = level.Towers().Single();
                var prey = g.AddEnemy(typeof(Lemming), tower.pos.X - 100, tower.pos.Y);
                var pulse = NextAttack<PulseAttack>(g, level);
                // Damage equal to its own health kills the prey while the pulse is in flight.
                prey.Damage(prey.health);
                AssertFliesOffTheScreen(g, pulse);

                level = g.Play(new Level10(g.Loaded, true));
                g.Nav(c => c.down = true);
                g.Build();
                tower = level.Towers().Single();
                g.AddEnemy(typeof(Gnat), tower.pos.X - 100, tower.pos.Y);
                g.Press(c => c.skip = true); // the rest of the wave, far off, keeps the level going
                var orb = NextAttack<EnergyOrbAttack>(g, level);
                // The tower takes its full health in damage, so the orb's target is gone while the
                // orb is in flight.
                tower.Damage(tower.health);
                AssertFliesOffTheScreen(g, orb);
            });
        }

        /// <summary>
        /// Steps up to 600 frames until the level's attacks list holds a T and returns the first
        /// one; if none appears, First throws and the test fails.
        /// </summary>
        private static T NextAttack<T>(TestGame g, Level level) where T : Attack
        {
            var attacks = level.Get<List<Attack>>("attacks");
            for (int i = 0; i < 600 && !attacks.OfType<T>().Any(); i++) g.Step();
            return attacks.OfType<T>().First();
        }

        /// <summary>
        /// One step shows the shot stays active once its target is gone; 0.1 s steps, up to 30 s,
        /// then run until it goes inactive, and its final position must lie outside screen_rect, so
        /// it was ended by leaving the screen.
        /// </summary>
        private static void AssertFliesOffTheScreen(TestGame g, ProjectileAttack shot)
        {
            g.Step();
            Assert.True(shot.active);
            for (int i = 0; i < 300 && shot.active; i++) g.Step(0.1f);
            Assert.False(shot.active);
            Assert.False(g.Loaded.screen_rect.Contains(shot.Get<Microsoft.Xna.Framework.Vector2>("pos")));
        }
    }
}
