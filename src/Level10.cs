/*
 * Configures the tenth level as a subclass of Level, and all of its work happens in the
 * constructor, which fills inherited fields instead of adding new behaviour. It loads art, places
 * five Monolith scoring zones on matching build rectangles, and totals their health into
 * max_health. It then builds the tower, upgrade and special menus around one shared BottomBar.
 * Last, it sets the link to Level10B and six scripted waves of enemy types, each paired by index
 * with an entry in wave_times.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System;
using System.Collections.Generic;
using System.Linq;

namespace xna
{
    public class Level10 : Level
    {
        /// <summary>
        /// These three overrides give the base class fixed keys for this level's setup, battle and
        /// video resources; only the literal strings differ between levels.
        /// </summary>
        protected override string setupString { get { return "level_10_setup"; } }
        protected override string battleString { get { return "level_10_battle"; } }
        protected override string videoString { get { return "level_10"; } }

        /// <summary>
        /// skip_intro goes to the base constructor unchanged, so the base runs before any field
        /// below is set.
        /// </summary>
        public Level10(Utils.LoadedContent loaded, bool skip_intro)
            : base(loaded, skip_intro)
        {
            this.level = 10;
            this.bank = 2000;
            // The X position is recomputed from the font and the text "$2000", so this must follow
            // the bank assignment; a later change to bank does not move it.
            this.bank_pos.X = Utils.DrawUtils.RightAlignText(loaded.normal_font, "$" + this.bank, this.bank_pos.X);

            this.backgrounds.Add(loaded.LoadTexture(@"art\levels\level_10"));

            this.name = "Level 10: Revenge";
            this.show_new_text = false;

            // The level area is 2016 by 1134 pixels, larger than the view that starts at
            // screen_pos.
            this.level_rect = new Rectangle(0, 0, 2016, 1134);
            this.screen_pos = new Vector2(360, 210);
            // Works out to (960, 540), which is the first Monolith's corner (600, 330) shifted by
            // screen_pos.
            this.cursor_pos = this.screen_pos + new Vector2(600, 330);

            // Enemies are kept between y 210 and 810; 810 is also the bottom edge of the lower
            // build rectangles (570 + 240).
            enemy_top = 210;
            enemy_bottom = 810;
            
            var ship_texture = loaded.LoadTexture(@"art\ships\monolith");
            var ship_damaged_texture = loaded.LoadTexture(@"art\ships\monolith_damaged");

            // Each Monolith's coordinates equal the top-left corner of one build rectangle below,
            // so moving a zone means editing both lists.
            this.scoring_zones.Add(new Monolith(loaded, ship_texture, ship_damaged_texture, 600, 330, false));
            this.scoring_zones.Add(new Monolith(loaded, ship_texture, ship_damaged_texture, 900, 330, false));
            this.scoring_zones.Add(new Monolith(loaded, ship_texture, ship_damaged_texture, 600, 570, false));
            this.scoring_zones.Add(new Monolith(loaded, ship_texture, ship_damaged_texture, 900, 570, false));
            this.scoring_zones.Add(new Monolith(loaded, ship_texture, ship_damaged_texture, 1200, 450, false));

            var build_zones = new List<Rectangle>();
            // Every rectangle is 180 by 240, so the two left columns stack with no gap, for
            // example 330 to 570 and then 570 to 810, while the fifth sits alone at x 1200,
            // centred between them at y 450 to 690.
            build_zones.Add(new Rectangle(600, 330, 180, 240));
            build_zones.Add(new Rectangle(900, 330, 180, 240));
            build_zones.Add(new Rectangle(600, 570, 180, 240));
            build_zones.Add(new Rectangle(900, 570, 180, 240));
            build_zones.Add(new Rectangle(1200, 450, 180, 240));

            // Summed only after all five zones are added; zones added later would not raise this
            // total, and the cast drops any fractional health.
            this.max_health = (int)this.scoring_zones.Sum(zone => zone.health);

            // The order of this array is the order in which it is handed to Build.
            var tower_types = new Type[] {
                typeof(PulseTower),
                typeof(RadarTower),
                typeof(FrictionTower),
                typeof(LaserTower),
                typeof(GatlingTower),
                typeof(MissileTower),
                typeof(SolarTower)
            };

            // Holds one entry per tower type listed above: Pulse, Laser, Gatling and Missile get
            // 4, the other three get 2. A repeated key here would make the initializer throw.
            this.tower_levels = new Dictionary<Type, int>()
            {
                {typeof(PulseTower), 4},
                {typeof(RadarTower), 2},
                {typeof(FrictionTower), 2},
                {typeof(LaserTower), 4},
                {typeof(GatlingTower), 4},
                {typeof(MissileTower), 4},
                {typeof(SolarTower), 2}
            };

            var special_types = new Type[] {
                typeof(Bomb),
                typeof(Supercharge),
                typeof(Shield),
                typeof(Heal),
                typeof(Flush)
            };
             
            // One BottomBar instance is passed to all three menus, so they share its state.
            BottomBar bottom_bar = new BottomBar(this.loaded);
            // Build receives both the rectangles and screen_pos, the same offset used for
            // cursor_pos.
            this.build = new Build(this.loaded, build_zones, tower_types, bottom_bar, this.screen_pos);
            this.upgrade = new Upgrade(this.loaded, bottom_bar);
            this.special = new Special(this.loaded, special_types, bottom_bar, this.screen_pos);

            // A Type rather than an instance is stored, so Level10B is not built here.
            this.next_level = typeof(Level10B);
            this.next_level_sub = true;

            this.link_levels = true;

            // Six entries, one for each wave added at the end: 15 for the first and 10 for each of
            // the rest.
            this.wave_times = new List<int> { 15, 10, 10, 10, 10, 10 };
            // Each inner list is one group of enemy types, and a type listed twice in a group, as
            // in wave2's pair of Muskrats, means two of that enemy. This wave has twelve groups
            // with fifteen enemies in all.
            var wave1 = new List<List<Type>> {
                new List<Type>() { typeof(Lemming)},
                new List<Type>() { typeof(Gnat) },
                new List<Type>() { typeof(Eel) },
                new List<Type>() { typeof(Muskrat) },
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Muskrat) },
                new List<Type>() { typeof(Roadrunner) },
                new List<Type>() { typeof(Lemming), typeof(Muskrat) },
                new List<Type>() { typeof(Lemming), typeof(Roadrunner), typeof(Eel) },
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Muskrat) }
            };
            var wave2 = new List<List<Type>> {
                new List<Type>() { typeof(Eel) },
                new List<Type>() { typeof(Muskrat), typeof(Muskrat) },
                new List<Type>() { typeof(Porcupine) },
                new List<Type>() { typeof(Lemming), typeof(Muskrat) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Tortoise) },
                new List<Type>() { typeof(Lemming), typeof(Lemming) },
                new List<Type>() { typeof(Lemming), typeof(Roadrunner) },
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Muskrat), typeof(Eel) },
                new List<Type>() { typeof(Muskrat), typeof(Muskrat) },
                new List<Type>() { typeof(Spider) }
            };
            // This wave has ten groups, fewer than the others, but more of them have three
            // members.
            var wave3 = new List<List<Type>> {
                new List<Type>() { typeof(Spider), typeof(Eel), typeof(Tortoise) },
                new List<Type>() { typeof(Eel), typeof(Spider) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Lemming), typeof(Gnat) },
                new List<Type>() { typeof(Roadrunner) },
                new List<Type>() { typeof(Porcupine), typeof(Tortoise) },
                new List<Type>() { typeof(Porcupine) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Spider), typeof(Eel), typeof(Spider) },
                new List<Type>() { typeof(Eel), typeof(Spider), typeof(Lemming) }
            };
            var wave4 = new List<List<Type>> {
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Porcupine) },
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Spider), typeof(Muskrat), typeof(Tortoise) },
                new List<Type>() { typeof(Eel), typeof(Spider), typeof(Spider) },
                new List<Type>() { typeof(Porcupine) },
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Tortoise) },
                new List<Type>() { typeof(Spider), typeof(Gnat), typeof(Roadrunner) },
                new List<Type>() { typeof(Spider), typeof(Tortoise) },
                new List<Type>() { typeof(Spider), typeof(Roadrunner), typeof(Gnat) },
                new List<Type>() { typeof(Lemming) }
            };
            var wave5 = new List<List<Type>> {
                new List<Type>() { typeof(Porcupine), typeof(Roadrunner), typeof(Lemming) },
                new List<Type>() { typeof(Eel) },
                new List<Type>() { typeof(Porcupine) },
                new List<Type>() { typeof(Porcupine) },
                new List<Type>() { typeof(Porcupine) },
                new List<Type>() { typeof(Roadrunner), typeof(Eel), typeof(Spider) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Gnat), typeof(Eel) },
                new List<Type>() { typeof(Muskrat), typeof(Eel) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Tortoise), typeof(Roadrunner), typeof(Muskrat) },
                new List<Type>() { typeof(Lemming) }
            };
            // This wave has eleven groups, and it opens and closes with the same three-type group.
            var wave6 = new List<List<Type>> {
                new List<Type>() { typeof(Porcupine), typeof(Tortoise), typeof(Gnat) },
                new List<Type>() { typeof(Roadrunner), typeof(Muskrat) },
                new List<Type>() { typeof(Muskrat), typeof(Roadrunner), typeof(Spider) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Gnat), typeof(Muskrat), typeof(Muskrat) },
                new List<Type>() { typeof(Gnat), typeof(Porcupine) },
                new List<Type>() { typeof(Porcupine), typeof(Roadrunner) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Tortoise) },
                new List<Type>() { typeof(Roadrunner), typeof(Eel) },
                new List<Type>() { typeof(Porcupine), typeof(Tortoise), typeof(Gnat) }
            };

            // The order of these calls sets the order of the waves and must stay in step with
            // wave_times.
            this.waves.Add(wave1);
            this.waves.Add(wave2);
            this.waves.Add(wave3);
            this.waves.Add(wave4);
            this.waves.Add(wave5);
            this.waves.Add(wave6);
        }
    }
}
