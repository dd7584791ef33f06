/*
 * Tests that drive the single shared TestGame through each step a player takes. Every body is
 * passed to fixture.Run, so it runs on the game's own thread, where the GL context lives. The game
 * and all static state carry over from one test to the next, so each test first sets its own
 * starting point: Restart, ToMainMenu, or Play, which puts a level in place with no menus. Buttons
 * are set as controller flags through Input, Press and Nav, each followed by the game's own
 * frames. Protected state is read and written by field name through Fields.Get and Fields.Set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace xna.Tests
{
    // One test for each thing a player does, through the game's own Update.
    [Collection("game")]
    public class JobTests
    {
        /// <summary>
        /// The one GameFixture of the "game" collection, shared by every test in it.
        /// </summary>
        private readonly GameFixture fixture;

        /// <summary>
        /// xUnit passes in the collection's single fixture instance, so every test here works on
        /// the same game.
        /// </summary>
        public JobTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        // The frame that the video player held by owner's field shows.
        private static Texture2D VideoFrame(object owner, string player)
        {
            return ((dynamic)owner.Get<object>(player)).GetTexture();
        }

        [Fact]
        public void StartPressedLeadsThroughStorageSelectionToTheMainMenu()
        {
            fixture.Run(g =>
            {
                // Restart clears the device and the detected flag, so the start screen runs from
                // the beginning.
                g.Restart();
                g.Steps(30, 0.1f); // the logo, then the title's animation
                Assert.IsType<StartMenu>(g.Menu);
                Assert.Null(g.Device);

                g.Controller.detected = true; // Start pressed
                g.Step();
                Assert.True(g.Device.IsConnected);
                g.Step();
                Assert.IsType<MainMenu>(g.Menu);
                Assert.Equal(1, g.Loaded.level);

                // A separate StartMenu, with its frame fetched before Update, so that the disposal
                // after the logo can be seen.
                var logo = new StartMenu(g.Loaded, true);
                var frame = VideoFrame(logo, "player");
                logo.Update(TestGame.Frame); // the logo has run out
                Assert.True(frame.IsDisposed);

                // Garbage is collected and finalizers run first, so only the texture load changes
                // the device's resource list between the two reads.
                var resources = g.GraphicsDevice.Get<IList>("_resources");
                GC.Collect();
                GC.WaitForPendingFinalizers();
                int count = resources.Count;
                g.Loaded.LoadTexture(@"art\menus\scope");
                // Exactly one new graphics resource: for example, 40 before and 41 after.
                Assert.Equal(count + 1, resources.Count); // the texture, not the file's copy too
            });
        }

        [Fact]
        public void MainMenuOpensEachScreenAndBackReturns()
        {
            fixture.Run(g =>
            {
                // Each time the main menu comes back, its cursor is on the first item, so the
                // number of downs picks the item. One down opens the level select, two open the
                // controls, three open the tower list, and none starts play.
                g.ToMainMenu();
                g.Nav(c => c.down = true);
                g.Press(c => c.confirm = true);
                Assert.IsType<LevelMenu>(g.Menu);
                g.Press(c => c.cancel = true);
                Assert.IsType<MainMenu>(g.Menu);

                g.Nav(c => c.down = true);
                g.Nav(c => c.down = true);
                g.Press(c => c.confirm = true);
                Assert.IsType<ControlsMenu>(g.Menu);
                g.Press(c => c.cancel = true);
                Assert.IsType<MainMenu>(g.Menu);

                for (int i = 0; i < 3; i++) g.Nav(c => c.navdown = true);
                g.Press(c => c.confirm = true);
                Assert.IsType<TowerMenu>(g.Menu);
                // From the tower list, confirm opens the enemy list, and each cancel goes back one
                // screen.
                g.Press(c => c.confirm = true);
                Assert.IsType<EnemyMenu>(g.Menu);
                g.Press(c => c.cancel = true);
                Assert.IsType<TowerMenu>(g.Menu);
                g.Press(c => c.cancel = true);
                Assert.IsType<MainMenu>(g.Menu);

                g.Press(c => c.confirm = true);
                Assert.IsType<Level1>(g.Level);
            });
        }

        [Fact]
        public void MainMenuQuitAsksToExitAndPurchaseLeavesTheGameInTrial()
        {
            fixture.Run(g =>
            {
                g.ToMainMenu();
                var menu = g.Menu;
                // The menu's items are read by reflection. In trial, index 4 is the purchase item
                // and index 5 is Quit, so four downs reach Purchase and a fifth reaches Quit.
                var items = menu.Get<List<MenuItem>>("items");
                Assert.True(items[4].purchase_on_select);
                for (int i = 0; i < 4; i++) g.Nav(c => c.down = true);
                // Press returns false because the purchase does not quit. ShowMarketplace does
                // nothing, so the game stays in trial on the same menu.
                Assert.False(g.Press(c => c.confirm = true)); // Purchase Full Game
                Assert.True(Guide.IsTrialMode);
                Assert.Same(menu, g.Menu);
                Assert.Null(g.Level);

                g.Nav(c => c.down = true);
                Assert.True(g.Press(c => c.confirm = true)); // Quit: Update calls Exit

                // SimulateTrialMode is static and shared with every later test, so finally puts it
                // back to true even when an assertion fails.
                try
                {
                    g.ToMainMenu();
                    items = g.Menu.Get<List<MenuItem>>("items");
                    // One frame after trial ends, the menu drops the purchase item: six items
                    // become five. Quit moves to index 4, at y = 570, the place the purchase item
                    // had.
                    Guide.SimulateTrialMode = false; // bought: the item goes, Quit takes its place
                    g.Step();
                    Assert.Equal(5, items.Count);
                    Assert.DoesNotContain(items, item => item.purchase_on_select);
                    Assert.Equal(570, items[4].pos.Y);
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            });
        }

        [Fact]
        public void LevelSelectStartsOnlyLevelsWithinTheProgress()
        {
            fixture.Run(g =>
            {
                g.ToMainMenu();
                // With progress 2, levels 1 and 2 are open. Two downs from the first entry reach
                // Level 3, which is locked, so confirm leaves the same menu and no level.
                g.Loaded.level = 2;
                g.Nav(c => c.down = true);
                g.Press(c => c.confirm = true);
                var menu = g.Menu;
                Assert.IsType<LevelMenu>(menu);

                g.Nav(c => c.down = true);
                g.Nav(c => c.down = true); // Level 3: locked
                g.Press(c => c.confirm = true);
                Assert.Same(menu, g.Menu);
                Assert.Null(g.Level);

                g.Nav(c => c.up = true); // Level 2
                g.Press(c => c.confirm = true);
                Assert.IsType<Level2>(g.Level);
            });
        }

        [Fact]
        public void PauseMenuResumesRestartsAndQuits()
        {
            fixture.Run(g =>
            {
                // hard_confirm opens the pause menu, and confirm on its first item, Resume, closes
                // it on the same level.
                var level = g.Play(new Level1(g.Loaded, true));
                g.Press(c => c.hard_confirm = true);
                Assert.True(level.Get<bool>("paused"));
                g.Press(c => c.confirm = true); // Resume
                Assert.False(level.Get<bool>("paused"));
                Assert.Same(level, g.Level);

                // skip starts the battle, and four one-second frames give the music fades time to
                // finish. After resume, the music volume must be 1 minus volume_adjust to three
                // decimals: for example, an adjustment of 0.25 expects 0.75.
                g.Press(c => c.skip = true);
                g.Steps(4, 1f); // the setup music fades out, the battle music in
                g.Press(c => c.hard_confirm = true);
                g.Press(c => c.confirm = true); // Resume
                Assert.Equal(1f - g.Loaded.sound_utils.volume_adjust, MediaPlayer.Volume, 3);

                g.Press(c => c.hard_confirm = true);
                // The pause menu reads Resume, Restart, Quit: one down restarts and two downs
                // quit. Restart must give a new Level1 object, not the paused one.
                g.Nav(c => c.down = true);
                g.Press(c => c.confirm = true); // Restart
                Assert.IsType<Level1>(g.Level);
                Assert.NotSame(level, g.Level);

                g.Press(c => c.hard_confirm = true);
                g.Nav(c => c.down = true);
                g.Nav(c => c.down = true);
                g.Press(c => c.confirm = true); // Quit
                Assert.Null(g.Level);
                // Quitting a level leads back to the level select, not to the main menu.
                Assert.IsType<LevelMenu>(g.Menu);
            });
        }

        [Fact]
        public void IntroPauseMenuResumesTheIntroOrSkipsIt()
        {
            fixture.Run(g =>
            {
                // A level made with false starts in intro mode. Its frame is fetched first, so the
                // intro player's disposal can be checked after a skip, after the intro runs out,
                // or after a quit.
                var level = g.Play(new Level1(g.Loaded, false));
                var frame = VideoFrame(level, "intro_player");
                g.Step();
                Assert.True(level.Get<bool>("intro_mode"));
                g.Press(c => c.hard_confirm = true);
                Assert.IsType<IntroPauseMenu>(level.Get<PauseMenu>("pause_menu"));
                g.Press(c => c.confirm = true); // Resume
                Assert.False(level.Get<bool>("paused"));
                Assert.True(level.Get<bool>("intro_mode"));

                g.Press(c => c.hard_confirm = true);
                // In intro mode the pause menu is an IntroPauseMenu. One down picks Skip, which
                // ends the intro and puts a plain PauseMenu in its place.
                g.Nav(c => c.down = true);
                g.Press(c => c.confirm = true); // Skip
                Assert.False(level.Get<bool>("intro_mode"));
                Assert.IsType<PauseMenu>(level.Get<PauseMenu>("pause_menu"));
                Assert.True(frame.IsDisposed);

                level = g.Play(new Level1(g.Loaded, false));
                frame = VideoFrame(level, "intro_player");
                g.Steps(16, 1f); // the intro runs out
                Assert.False(level.Get<bool>("intro_mode"));
                Assert.True(frame.IsDisposed);

                level = g.Play(new Level1(g.Loaded, false));
                frame = VideoFrame(level, "intro_player");
                g.Press(c => c.hard_confirm = true);
                g.Nav(c => c.down = true);
                g.Nav(c => c.down = true);
                g.Press(c => c.confirm = true); // Quit
                Assert.Null(g.Level);
                Assert.True(frame.IsDisposed);
            });
        }

        [Fact]
        public void BuildingNeedsTheZoneAFreePlaceAndFunds()
        {
            fixture.Run(g =>
            {
                // The build takes the cursor's spot and the Pulse Cannon's price: 2000 - 150 =
                // 1850 is left.
                var level = g.Play(new Level1(g.Loaded, true));
                g.Build();
                var tower = Assert.Single(level.Towers());
                Assert.IsType<PulseTower>(tower);
                Assert.Equal(level.Cursor(), tower.pos);
                Assert.Equal(2000 - 150, level.Bank());

                g.Build(); // on the tower
                Assert.Single(level.Towers());

                g.Nav(c => c.left = true); // the cursor leaves the build zone
                g.Build();
                Assert.Single(level.Towers());

                g.Nav(c => c.right = true);
                g.Nav(c => c.down = true);
                g.Nav(c => c.down = true);
                // A bank of 100 is below the price of 150, so nothing is built. A bank of exactly
                // 150 is enough and leaves 0, so the check lets the bank equal the price.
                level.Set("bank", 100);
                g.Build();
                Assert.Single(level.Towers());
                level.Set("bank", 150);
                g.Build();
                Assert.Equal(2, level.Towers().Count);
                Assert.Equal(0, level.Bank());
            });
        }

        [Fact]
        public void UpgradingRaisesTheLevelAndSellingReturnsTheSellback()
        {
            fixture.Run(g =>
            {
                // On Level 2 an upgrade costs 150 and takes the tower from range 150 and level 0
                // to range 169, power 30 and level 1. That leaves 2000 - 150 - 150 = 1700.
                var level = g.Play(new Level2(g.Loaded, true));
                g.Build();
                var tower = level.Towers().Single();
                Assert.Equal(150, tower.range);

                g.Press(c => c.upgrade = true);
                Assert.Equal(1, tower.level);
                Assert.Equal(2000 - 150 - 150, level.Bank());
                Assert.Equal(169, tower.range);
                Assert.Equal(30, tower.power);

                g.Press(c => c.upgrade = true); // level 1 is Level 2's highest for the Pulse Cannon
                Assert.Equal(1, tower.level);
                Assert.Equal(1700, level.Bank());

                // cancel sells the selected tower for a sellback of 75: 1700 + 75 = 1775.
                g.Press(c => c.cancel = true);
                Assert.Empty(level.Towers());
                Assert.Equal(1700 + 75, level.Bank());
            });
        }

        [Fact]
        public void EachPowerCostsItsPriceAndDoesWhatItsClassDoes()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level10(g.Loaded, true));
                g.Nav(c => c.down = true);
                var cursor = level.Cursor();
                // One Tortoise sits on the cursor and one 600 pixels to its right, so the powers'
                // reach can be told apart. Both start with 1000 health.
                var near = g.AddEnemy(typeof(Tortoise), cursor.X, cursor.Y);
                var far = g.AddEnemy(typeof(Tortoise), cursor.X + 600, cursor.Y);

                // The Bomb costs 300 and takes 400 from the near Tortoise only (1000 to 600), so
                // it acts on an area around the cursor.
                g.UsePower(c => c.navup = true); // Bomb
                Assert.Equal(2000 - 300, level.Bank());
                Assert.Equal(600, near.health);
                Assert.Equal(1000, far.health);

                // The Flush costs 400 and takes 175 from both Tortoises (600 to 425 and 1000 to
                // 825), however far they are.
                g.UsePower(c => { c.navleft = true; c.navup = true; }); // Flush
                Assert.Equal(1700 - 400, level.Bank());
                Assert.Equal(425, near.health);
                Assert.Equal(825, far.health);
                // The enemies are cleared so that only the test's own Damage call and the Heal
                // change the tower's health.
                level.Enemies().Clear();

                g.Build();
                var tower = level.Towers().Single();
                Assert.Equal(1300 - 150, level.Bank());

                g.UsePower(c => { c.navright = true; c.navdown = true; }); // Shield
                Assert.Equal(1150 - 100, level.Bank());
                // Under the Shield, 100 damage takes only 10 of the tower's 150 health, leaving
                // 140.
                tower.Damage(100);
                Assert.Equal(150 - 10, tower.health, 3);

                g.UsePower(c => { c.navleft = true; c.navdown = true; }); // Heal
                Assert.Equal(1050 - 100, level.Bank());
                // With the Heal bought, 90 frames (1.5 s) bring the tower back from 140 to its
                // full 150.
                g.Steps(90);
                Assert.Equal(150, tower.health, 3);

                // The Supercharge costs 150, leaving 800, and raises range to 300, power to 36 and
                // health to 300.
                g.UsePower(c => { c.navright = true; c.navup = true; }); // Supercharge
                Assert.Equal(950 - 150, level.Bank());
                Assert.Equal(300, tower.range);
                Assert.Equal(36, tower.power);
                Assert.Equal(300, tower.health, 3);
            });
        }

        [Fact]
        public void WavesSpawnTowersKillAndEnemiesDamageTheZones()
        {
            fixture.Run(g =>
            {
                var level = g.Play(new Level2(g.Loaded, true));
                // Holding build while pushing right and down picks the Laser Cannon from the build
                // choices.
                g.Nav(c => { c.build = true; c.navright = true; c.navdown = true; }); // Laser Cannon
                g.Build();
                var tower = Assert.IsType<LaserTower>(level.Towers().Single());
                var prey = g.AddEnemy(typeof(Lemming), tower.pos.X - 100, tower.pos.Y);
                prey.health = 20;
                int bank = level.Bank();
                // At most 240 frames (4 s), so a tower that never kills ends the loop and fails
                // the test instead of hanging. The kill must pay exactly the prey's reward.
                for (int i = 0; i < 240 && prey.active; i++) g.Step();
                Assert.False(prey.active);
                Assert.Equal(bank + prey.reward, level.Bank());

                // The waves field holds, for each wave, a list of groups, and each group is a list
                // of enemy types. Skip starts the wave and spawns its first group in the same
                // frame.
                var wave = level.Get<List<List<List<System.Type>>>>("waves")[0];
                int groups = wave.Count;
                g.Press(c => c.skip = true);
                Assert.True(level.Get<bool>("run_wave"));
                Assert.Equal(groups - 1, wave.Count); // the first group spawned at once
                Assert.Single(level.Enemies());

                var zone = level.Zones().Single();
                var bar = level.Get<Microsoft.Xna.Framework.Rectangle>("health_rect").Width;
                // A Lemming placed at (300, 300) scores within one frame. The zone drops from 3000
                // by its scoring_damage, and the health bar gets narrower.
                var scorer = g.AddEnemy(typeof(Lemming), 300, 300);
                g.Step();
                Assert.False(scorer.active);
                Assert.Equal(3000 - scorer.scoring_damage, zone.health);
                Assert.True(level.Get<Microsoft.Xna.Framework.Rectangle>("health_rect").Width < bar);
            });
        }

        [Fact]
        public void ClearingTheLastWaveWinsAndLosingEveryZoneEndsTheGame()
        {
            fixture.Run(g =>
            {
                g.Loaded.level = 1;
                var level = g.Play(new Level1(g.Loaded, true));
                level.ClearLastWave();
                // Input runs only the level, without the game's frame, so should_save can be seen
                // set before the next Step saves and clears it. The win raises progress from 1 to
                // 2.
                g.Input(c => c.skip = true);
                Assert.True(level.Get<bool>("victory"));
                Assert.True(level.should_save);
                Assert.Equal(2, g.Loaded.level);
                g.Step();
                Assert.False(level.should_save); // saved
                g.Press(c => c.confirm = true); // Next Level
                Assert.IsType<Level2>(g.Level);

                level = g.Play(new Level1(g.Loaded, true));
                g.Press(c => c.skip = true);
                // With the zone at 300 health, one scoring Lemming ends the game. Progress stays
                // at 2 after the loss.
                level.Zones().Single().health = 300;
                g.AddEnemy(typeof(Lemming), 300, 300);
                g.Step();
                Assert.True(level.Get<bool>("loss"));
                Assert.Equal(2, g.Loaded.level);
                g.Press(c => c.confirm = true); // Replay
                Assert.IsType<Level1>(g.Level);
                Assert.NotSame(level, g.Level);
            });
        }

        [Fact]
        public void Level10CarriesItsBankZonesAndTowersIntoLevel10BWhichLeadsToTheCredits()
        {
            fixture.Run(g =>
            {
                // The tower built on Level 10 leaves 1850, and Level10B gets that bank along with
                // the same zone list and the same tower object: Assert.Same checks references, not
                // copies.
                var level = g.Play(new Level10(g.Loaded, true));
                g.Nav(c => c.down = true);
                g.Build();
                var tower = level.Towers().Single();
                var zones = level.Zones();
                level.ClearLastWave();
                g.Press(c => c.skip = true);
                g.Step();

                var sub_level = Assert.IsType<Level10B>(g.Level);
                Assert.Equal(1850, sub_level.Bank());
                Assert.Same(zones, sub_level.Zones());
                Assert.Same(tower, sub_level.Towers().Single());
                Assert.True(sub_level.Get<bool>("intro_mode"));

                // Sixteen one-second frames get through Level10B's intermission. Clearing its last
                // wave then leads to the credits.
                g.Steps(16, 1f); // the intermission
                Assert.False(sub_level.Get<bool>("intro_mode"));
                sub_level.ClearLastWave();
                g.Press(c => c.skip = true);
                g.Step();
                Assert.IsType<CreditsLevel>(g.Level);
            });
        }

        [Fact]
        public void ProgressIsSavedAndLoadedOnlyOutsideTrial()
        {
            fixture.Run(g =>
            {
                // The fixture points XDG_DATA_HOME, which .NET on Linux uses for the local
                // application data folder, at a temporary folder, so this is the file the storage
                // container writes.
                var file = Path.Combine(fixture.SaveFolder, "savegame.sav");
                g.ToMainMenu();
                try
                {
                    // Outside trial, progress 6 is saved, overwritten with 1 and loaded back as 6.
                    Guide.SimulateTrialMode = false;
                    g.Loaded.level = 6;
                    g.Save();
                    g.Loaded.level = 1;
                    g.Load();
                    Assert.Equal(6, g.Loaded.level);

                    // The file is deleted first, so its absence after Save shows that in trial
                    // nothing is written.
                    Guide.SimulateTrialMode = true;
                    File.Delete(file);
                    g.Save();
                    Assert.False(File.Exists(file));
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            });
        }

        [Fact]
        public void SignOutOfTheControllingPlayerReturnsToTheStartScreen()
        {
            fixture.Run(g =>
            {
                g.ToMainMenu();
                // Progress is set to 4 first, so its reset to 1 by the sign-out can be seen. The
                // sign-out is for the gamer at the controller's player index.
                g.Loaded.level = 4;
                g.Play(new Level3(g.Loaded, true));
                g.SignOut();
                Assert.Null(g.Level);
                Assert.IsType<StartMenu>(g.Menu);
                Assert.Null(g.Device);
                Assert.Equal(1, g.Loaded.level);
                Assert.False(g.Controller.detected);
            });
        }
    }
}
