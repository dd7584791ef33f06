/*
 * Configures the seventh level by filling in fields inherited from Level, in a constructor that
 * runs after the base constructor has set up `loaded` and the shared collections it adds to. It
 * sets the starting money and its label position, the backdrop, an extra mothership image, the
 * camera and cursor start, and the vertical band for enemies. It then places two Monolith scoring
 * zones and the matching build rectangles, and derives max_health from them. Finally it builds the
 * tower, upgrade and special panels around one shared bottom bar, names Level8 as the next level,
 * and lists six enemy waves with their timings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace xna
{
    public class Level7 : Level
    {
        /// <summary>
        /// Content key for this level's setup stage; the battle and video properties below give the
        /// matching keys for the other stages.
        /// </summary>
        protected override string setupString{ get{ return "level_07_setup"; } }
       	protected override string battleString { get { return "level_07_battle"; } }
        protected override string videoString { get { return "level_07"; } }

        public Level7(Utils.LoadedContent loaded, bool skip_intro) : base(loaded, skip_intro)
        {
            level = 7;

            bank = 2000;
            // bank_pos.X becomes whatever RightAlignText returns for the text "$2000" in the
            // normal font and the current X. This must follow the bank assignment, because the
            // text is built from bank.
            bank_pos.X = Utils.DrawUtils.RightAlignText(loaded.normal_font, "$" + bank, bank_pos.X);

            backgrounds.Add(loaded.LoadTexture("art\\levels\\level_07"));

            name = "Level 7: Mothership Attack";

            // Compares saved progress with this level's number. For example, a stored level of 5
            // or 7 sets the "New Upgrades Available!" text, while 8 hides it.
            if (this.loaded.level <= level)
            {
                new_text = "New Upgrades Available!";
            }
            else
            {
                show_new_text = false;
            }

            // Setup extra background images
            var mothership = loaded.LoadTexture("art\\enemies\\mothership");
            // The extra_* lists are parallel, so index 0 of each list describes the mothership.
            // Any further image needs one entry added to every list.
            extra_images = new List<Microsoft.Xna.Framework.Graphics.Texture2D> { mothership };
            // The mothership's resting point is (1530, 345) in level coordinates.
            extra_origin = new List<Microsoft.Xna.Framework.Vector2> { new Microsoft.Xna.Framework.Vector2(1530, 345) };
            // Position and target start as copies of the origin, so the mothership starts at rest
            // and its first target is the point it already occupies.
            extra_pos = new List<Microsoft.Xna.Framework.Vector2> { new Microsoft.Xna.Framework.Vector2(extra_origin[0].X, extra_origin[0].Y) };
            extra_target = new List<Microsoft.Xna.Framework.Vector2> { new Microsoft.Xna.Framework.Vector2(extra_pos[0].X, extra_pos[0].Y) };
            // Zero initial velocity. The spread and constant speed below apply to whatever moves
            // these images.
            extra_speed = new List<Microsoft.Xna.Framework.Vector2> { Microsoft.Xna.Framework.Vector2.Zero };
            extra_spread = 60;
            extra_constant_speed = 10;

            // The level is 2016 by 1134 units.
            level_rect = new Microsoft.Xna.Framework.Rectangle(0, 0, 2016, 1134);
            screen_pos = new Microsoft.Xna.Framework.Vector2(360, 210);
            // The cursor starts at (960, 540), which is screen_pos (360, 210) plus the offset
            // (600, 330).
            cursor_pos = screen_pos + new Microsoft.Xna.Framework.Vector2(600, 330);
            
            // Enemies are kept between y = 60 and y = 930.
            enemy_top = 60;
            enemy_bottom = 930;

            var monolith = loaded.LoadTexture("art\\ships\\monolith");
            // One normal and one damaged texture are shared by both Monolith instances.
            var monolith_damaged = loaded.LoadTexture("art\\ships\\monolith_damaged");

            // The two monoliths share y = 450 and sit at x = 780 and x = 1050. The final false
            // argument is the same for both.
            scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 780, 450, false));
            scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 1050, 450, false));

            // Zone rectangles for building
            var zone_rects = new List<Microsoft.Xna.Framework.Rectangle>();
            // Each build rectangle has the same top-left corner as its monolith and is 180 by 240.
            // That gives x ranges of 780–960 and 1050–1230, with y running from 450 to 690.
            zone_rects.Add(new Microsoft.Xna.Framework.Rectangle(780, 450, 180, 240));
            zone_rects.Add(new Microsoft.Xna.Framework.Rectangle(1050, 450, 180, 240));

            // Sums the current health of every scoring zone added so far and casts the total to
            // int. It must run after both monoliths are added, or the total would miss one.
            max_health = (int)scoring_zones.Sum(zone => zone.health);

            // The seven tower types handed to the build panel, in this order.
            var tower_types = new Type[] { 
                typeof(PulseTower), 
                typeof(RadarTower), 
                typeof(FrictionTower), 
                typeof(LaserTower), 
                typeof(GatlingTower),
                typeof(MissileTower),
                typeof(SolarTower)
            };

            // Assigns a number to each of the same seven tower types, ranging from 1 for
            // SolarTower to 4 for PulseTower. A type given to the build panel but left out of this
            // dictionary would have no entry.
            tower_levels = new Dictionary<Type, int>
            {
                { typeof(PulseTower), 4 },
                { typeof(RadarTower), 2 },
                { typeof(FrictionTower), 2 },
                { typeof(LaserTower), 3 },
                { typeof(GatlingTower), 3 },
                { typeof(MissileTower), 3 },
                { typeof(SolarTower), 1 }
            };

            // The five special actions handed to the special panel.
            var special_types = new Type[] {
                typeof(Bomb),
                typeof(Supercharge),
                typeof(Shield),
                typeof(Heal),
                typeof(Flush)
            };

            // A single BottomBar instance is passed to the build, upgrade and special panels, so
            // all three share it.
            var bottom_bar = new BottomBar(this.loaded);
            build = new Build(this.loaded, zone_rects, tower_types, bottom_bar, screen_pos);
            upgrade = new Upgrade(this.loaded, bottom_bar);
            special = new Special(this.loaded, special_types, bottom_bar, screen_pos);

            // Stored as a Type rather than an instance.
            next_level = typeof(Level8);

            // Waves
            wave_times = new List<int> { 15, 10, 10, 10, 10, 10 };

            // Each wave is a list of groups, and each group is a list of enemy types. The first
            // wave has 12 groups holding 13 enemies, because one group pairs a Lemming with an
            // Eel.
            var wave1 = new List<List<Type>>();
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Porcupine) });
            wave1.Add(new List<Type> { typeof(Lemming) });
            wave1.Add(new List<Type> { typeof(Lemming) });
            wave1.Add(new List<Type> { typeof(Spider) });
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Lemming), typeof(Eel) });
            wave1.Add(new List<Type> { typeof(Gnat) });
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Muskrat) });
            waves.Add(wave1);

            var wave2 = new List<List<Type>>();
            wave2.Add(new List<Type> { typeof(Roadrunner) });
            wave2.Add(new List<Type> { typeof(Spider) });
            wave2.Add(new List<Type> { typeof(Spider) });
            wave2.Add(new List<Type> { typeof(Muskrat) });
            wave2.Add(new List<Type> { typeof(Gnat), typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Muskrat) });
            wave2.Add(new List<Type> { typeof(Muskrat) });
            wave2.Add(new List<Type> { typeof(Eel), typeof(Eel) });
            wave2.Add(new List<Type> { typeof(Eel) });
            wave2.Add(new List<Type> { typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Lemming), typeof(Lemming) });
            waves.Add(wave2);

            var wave3 = new List<List<Type>>();
            wave3.Add(new List<Type> { typeof(Lemming) });
            wave3.Add(new List<Type> { typeof(Eel) });
            wave3.Add(new List<Type> { typeof(Lemming) }); 
            wave3.Add(new List<Type> { typeof(Muskrat) });
            wave3.Add(new List<Type> { typeof(Muskrat), typeof(Spider) });
            wave3.Add(new List<Type> { typeof(Lemming), typeof(Eel) });
            wave3.Add(new List<Type> { typeof(Eel), typeof(Muskrat) });
            wave3.Add(new List<Type> { typeof(Eel), typeof(Porcupine) });
            wave3.Add(new List<Type> { typeof(Muskrat) });
            wave3.Add(new List<Type> { typeof(Lemming) });
            waves.Add(wave3);

            var wave4 = new List<List<Type>>();
            // The fourth wave is the first to include Tortoise. Three of its groups hold three
            // enemies each.
            wave4.Add(new List<Type> { typeof(Roadrunner), typeof(Tortoise) });
            wave4.Add(new List<Type> { typeof(Muskrat) });
            wave4.Add(new List<Type> { typeof(Spider), typeof(Spider) });
            wave4.Add(new List<Type> { typeof(Eel) });
            wave4.Add(new List<Type> { typeof(Spider), typeof(Lemming), typeof(Eel) });
            wave4.Add(new List<Type> { typeof(Muskrat) });
            wave4.Add(new List<Type> { typeof(Tortoise), typeof(Spider), typeof(Eel) });
            wave4.Add(new List<Type> { typeof(Eel) });
            wave4.Add(new List<Type> { typeof(Gnat) });
            wave4.Add(new List<Type> { typeof(Tortoise), typeof(Spider), typeof(Lemming) });
            wave4.Add(new List<Type> { typeof(Eel) });
            wave4.Add(new List<Type> { typeof(Lemming) });
            waves.Add(wave4);

            var wave5 = new List<List<Type>>();
            wave5.Add(new List<Type> { typeof(Eel) });
            wave5.Add(new List<Type> { typeof(Muskrat) });
            wave5.Add(new List<Type> { typeof(Roadrunner), typeof(Roadrunner) });
            wave5.Add(new List<Type> { typeof(Muskrat) });
            wave5.Add(new List<Type> { typeof(Eel) });
            wave5.Add(new List<Type> { typeof(Gnat) });
            wave5.Add(new List<Type> { typeof(Eel), typeof(Lemming) });
            wave5.Add(new List<Type> { typeof(Porcupine), typeof(Muskrat) });
            // This group holds three enemies, the largest group in the fifth wave.
            wave5.Add(new List<Type> { typeof(Porcupine), typeof(Tortoise), typeof(Muskrat) });
            wave5.Add(new List<Type> { typeof(Roadrunner) });
            wave5.Add(new List<Type> { typeof(Tortoise) });
            wave5.Add(new List<Type> { typeof(Gnat) });
            wave5.Add(new List<Type> { typeof(Muskrat), typeof(Gnat) });
            waves.Add(wave5);

            // The sixth wave has 16 groups, more than any other wave. Its group sizes grow toward
            // the end, closing with two groups of three Lemmings.
            var wave6 = new List<List<Type>>();
            wave6.Add(new List<Type> { typeof(Muskrat), typeof(Porcupine) });
            wave6.Add(new List<Type> { typeof(Spider), typeof(Spider), typeof(Porcupine) });
            wave6.Add(new List<Type> { typeof(Porcupine), typeof(Lemming) });
            wave6.Add(new List<Type> { typeof(Spider) });
            wave6.Add(new List<Type> { typeof(Gnat), typeof(Gnat) });
            wave6.Add(new List<Type> { typeof(Gnat), typeof(Gnat) });
            wave6.Add(new List<Type> { typeof(Spider), typeof(Spider) });
            wave6.Add(new List<Type> { typeof(Spider), typeof(Roadrunner) });
            wave6.Add(new List<Type> { typeof(Roadrunner), typeof(Roadrunner) });
            wave6.Add(new List<Type> { typeof(Muskrat) });
            wave6.Add(new List<Type> { typeof(Muskrat), typeof(Eel) });
            wave6.Add(new List<Type> { typeof(Muskrat), typeof(Eel) });
            wave6.Add(new List<Type> { typeof(Lemming), typeof(Eel) });
            wave6.Add(new List<Type> { typeof(Lemming), typeof(Lemming) });
            wave6.Add(new List<Type> { typeof(Lemming), typeof(Lemming), typeof(Lemming) });
            wave6.Add(new List<Type> { typeof(Lemming), typeof(Lemming), typeof(Lemming) });
            waves.Add(wave6);
        }
    }
}
