/*
 * Sets up level six by filling fields inherited from Level inside its constructor: a starting
 * bank, background and intro screen, an escorted transport image, the play area, one Monolith
 * scoring zone, the tower and power choices, and five enemy waves. Several steps depend on order:
 * bank is set before its label is aligned, intro_text before its positions are measured, and the
 * Monolith is added before max_health is summed from scoring_zones. The build, upgrade and special
 * controllers share one BottomBar, and next_level names Level7 by type.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace xna {
    public class Level6 : Level {
        /// <summary>
        /// Level-specific resource key returned through this override; battleString below follows
        /// the same pattern with a different suffix.
        /// </summary>
        protected override string setupString {
            get {
                return "level_06_setup";
            }
        }

        protected override string battleString {
            get {
                return "level_06_battle";
            }
        }

        /// <summary>
        /// Calls the base constructor first, then relies on it having created backgrounds,
        /// scoring_zones and waves, since these are appended to rather than assigned.
        /// </summary>
        public Level6(Utils.LoadedContent loaded, bool skip_intro) : base(loaded, skip_intro) {
            level = 6;
            bank = 2000;
            // Replaces bank_pos.X with the value RightAlignText computes from the font, the text
            // "$2000" and the current X, so it must come after bank is set or the measured width
            // would be wrong.
            bank_pos.X = Utils.DrawUtils.RightAlignText(loaded.normal_font, "$" + bank.ToString(), bank_pos.X);
            backgrounds.Add(loaded.LoadTexture("art\\levels\\level_06"));

            intro_image = loaded.LoadTexture("art\\levels\\level_06_intro");
            intro_text = new System.Collections.Generic.List<string>
            {
                "Your Destroyer upgrades to a Monolith!",
                "You now protect the transport with the most powerful ship."
            };
            // Measures intro_text[0] and intro_text[1], so intro_text must already hold at least
            // two lines; both use the same right edge (title_safe.Right - 10) and sit 40 pixels
            // apart vertically (Top + 10 and Top + 50).
            intro_text_pos = new System.Collections.Generic.List<Vector2>
            {
                new Vector2(Utils.DrawUtils.RightAlignText(loaded.normal_font, intro_text[0], loaded.title_safe.Right - 10), loaded.title_safe.Top + 10),
                new Vector2(Utils.DrawUtils.RightAlignText(loaded.normal_font, intro_text[1], loaded.title_safe.Right - 10), loaded.title_safe.Top + 50),
            };

            name = "Level 6: Monolith Mayhem";
            // With loaded.level at 6 or below the new_text message is set; at 7 or above, for
            // example, show_new_text is turned off instead.
            if (loaded.level <= level) {
                new_text = "New Towers & Upgrades & Powers Available!";
            } else {
                show_new_text = false;
            }

            Texture2D transport = loaded.LoadTexture("art\\ships\\transport");
            extra_images = new System.Collections.Generic.List<Texture2D> { transport };
            extra_origin = new System.Collections.Generic.List<Vector2> { new Vector2(30, 300) };
            // Position and target are built as new Vector2 values from the origin, so the
            // transport starts at (30, 300) with its target equal to its position.
            extra_pos = new System.Collections.Generic.List<Vector2> { new Vector2(extra_origin[0].X, extra_origin[0].Y) };
            extra_target = new System.Collections.Generic.List<Vector2> { new Vector2(extra_pos[0].X, extra_pos[0].Y) };
            extra_speed = new System.Collections.Generic.List<Vector2> { Vector2.Zero, Vector2.Zero };
            extra_spread = 60;
            extra_constant_speed = 10f;

            // The level rectangle is 1920 by 1080; the cursor starts offset (600, 330) from
            // screen_pos, which puts it at (1050, 480).
            level_rect = new Rectangle(0, 0, 1920, 1080);
            screen_pos = new Vector2(450f, 150f);
            cursor_pos = screen_pos + new Vector2(600, 330);
            // Vertical band from 60 to 990 given to the base class for enemies.
            enemy_top = 60;
            enemy_bottom = 990;

            Texture2D monolith = loaded.LoadTexture("art\\ships\\monolith");
            Texture2D monolith_damaged = loaded.LoadTexture("art\\ships\\monolith_damaged");
            // The Monolith is placed at (990, 390), the same top-left corner as the single
            // buildable rectangle below, which spans x 990 to 1170 and y 390 to 630.
            scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 990, 390, false));
            var buildable = new System.Collections.Generic.List<Rectangle>
            {
                new Rectangle(990, 390, 180, 240),
            };
            // Must follow the scoring_zones additions; with only the Monolith in the list,
            // max_health equals its health, truncated to int.
            max_health = (int)scoring_zones.Sum(zone => zone.health);

            // Seven tower types offered to Build; tower_levels has an entry for each of the same
            // seven types, with values from 0 to 3.
            var towers = new System.Type[] { typeof(PulseTower), typeof(RadarTower), typeof(FrictionTower), typeof(LaserTower), typeof(GatlingTower), typeof(MissileTower), typeof(SolarTower) };
            tower_levels = new System.Collections.Generic.Dictionary<System.Type, int> { { typeof(PulseTower), 3 }, { typeof(RadarTower), 1 }, { typeof(FrictionTower), 2 }, { typeof(LaserTower), 2 }, { typeof(GatlingTower), 3 }, { typeof(MissileTower), 1 }, { typeof(SolarTower), 0 } };

            // Five power types handed to Special together with screen_pos.
            var actions = new System.Type[] { typeof(Bomb), typeof(Supercharge), typeof(Shield), typeof(Heal), typeof(Flush) };

            // One BottomBar instance is passed to Build, Upgrade and Special so all three work
            // against the same bar.
            var bottom_bar = new BottomBar(loaded);
            build = new Build(loaded, buildable, towers, bottom_bar, screen_pos);
            upgrade = new Upgrade(loaded, bottom_bar);
            special = new Special(loaded, actions, bottom_bar, screen_pos);

            // Stored as a Type rather than an instance, so no Level7 is constructed here.
            next_level = typeof(Level7);

            // Five entries, one per wave added below in the same order: the first wave gets 15,
            // the rest 10 each.
            wave_times = new System.Collections.Generic.List<int> {
                15,
                10,
                10,
                10,
                10,
                };
            // Each wave is a list of groups and each inner list holds the enemy types of one
            // group; the third group here is empty and holds no enemies. This wave has 12 groups.
            var wave1 = new System.Collections.Generic.List<System.Collections.Generic.List<System.Type>> {
                new System.Collections.Generic.List<System.Type>(){typeof(Spider)},
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Eel)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Porcupine)},
                new System.Collections.Generic.List<System.Type>(){typeof(Gnat)},
                };
            waves.Add(wave1);
            // Twelve single-enemy groups, with Lemming appearing five times.
            var wave2 = new System.Collections.Generic.List<System.Collections.Generic.List<System.Type>> {
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){typeof(Porcupine)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Gnat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Tortoise)},
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){typeof(Spider)},
                new System.Collections.Generic.List<System.Type>(){typeof(Porcupine)},
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming)},
                };
            waves.Add(wave2);
            // Ten groups; the fourth and eighth pair a Gnat with a second enemy type.
            var wave3 = new System.Collections.Generic.List<System.Collections.Generic.List<System.Type>> {
                new System.Collections.Generic.List<System.Type>(){typeof(Gnat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Tortoise)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Gnat), typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){typeof(Spider)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Gnat), typeof(Eel)},
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){typeof(Gnat)},
                };
            waves.Add(wave3);
            // Thirteen groups, with Roadrunner appearing in three of them, more than in any
            // earlier wave; six groups hold two enemy types.
            var wave4 = new System.Collections.Generic.List<System.Collections.Generic.List<System.Type>> {
                new System.Collections.Generic.List<System.Type>(){typeof(Roadrunner), typeof(Spider)},
                new System.Collections.Generic.List<System.Type>(){typeof(Spider)},
                new System.Collections.Generic.List<System.Type>(){typeof(Tortoise)},
                new System.Collections.Generic.List<System.Type>(){typeof(Roadrunner)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Porcupine), typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Gnat), typeof(Spider)},
                new System.Collections.Generic.List<System.Type>(){typeof(Porcupine)},
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming)},
                new System.Collections.Generic.List<System.Type>(){typeof(Eel), typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Gnat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Roadrunner), typeof(Spider)},
                };
            waves.Add(wave4);
            // Sixteen groups, the longest wave; nine of them hold two enemy types, including a
            // group of two Tortoise.
            var wave5 = new System.Collections.Generic.List<System.Collections.Generic.List<System.Type>> {
                new System.Collections.Generic.List<System.Type>(){typeof(Roadrunner), typeof(Tortoise)},
                new System.Collections.Generic.List<System.Type>(){typeof(Spider)},
                new System.Collections.Generic.List<System.Type>(){typeof(Lemming), typeof(Roadrunner)},
                new System.Collections.Generic.List<System.Type>(){typeof(Roadrunner)},
                new System.Collections.Generic.List<System.Type>(){typeof(Spider)},
                new System.Collections.Generic.List<System.Type>(){typeof(Spider)},
                new System.Collections.Generic.List<System.Type>(){typeof(Porcupine)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Tortoise), typeof(Gnat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Porcupine), typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Porcupine), typeof(Gnat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Gnat), typeof(Tortoise)},
                new System.Collections.Generic.List<System.Type>(){typeof(Tortoise), typeof(Tortoise)},
                new System.Collections.Generic.List<System.Type>(){typeof(Gnat), typeof(Muskrat)},
                new System.Collections.Generic.List<System.Type>(){typeof(Muskrat), typeof(Porcupine)},
                new System.Collections.Generic.List<System.Type>(){typeof(Spider)},
                };
            // Fifth and last wave added, matching the fifth entry of wave_times.
            waves.Add(wave5);
        }
    }
}
