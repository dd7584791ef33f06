/*
 * Configures the first level entirely in its constructor by filling fields inherited from Level,
 * with no methods of its own. In order, it sets the starting bank, background, name and
 * new-content banner, then the level geometry and one scoring zone, then derives max_health from
 * that zone. Next it creates the build, upgrade and special controllers around one shared bottom
 * bar. Last, it lists three waves of enemy types, with one wave_times entry per wave.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

using Utils;

namespace xna
{
    /// <summary>
    /// This is the first level, with waves of Lemmings, Muskrats and Roadrunners
    /// </summary>
    public class Level1 : Level
    {
        protected override string setupString
        {
            get { return "level_01_setup"; }
        }
        protected override string battleString
        {
            get { return "level_01_battle"; }
        }
        protected override string videoString
        {
            get { return "level_01"; }
        }
        
        public Level1(LoadedContent loaded, bool skip_intro)
            : base(loaded, skip_intro)
        {
            level = 1;

            bank = 2000;
            // The X is recomputed from the formatted text "$2000", so this must follow the bank
            // assignment; changing bank afterwards leaves the position based on the old string's
            // width.
            bank_pos.X = DrawUtils.RightAlignText(loaded.normal_font, "$" + bank.ToString(), bank_pos.X);

            backgrounds.Add(loaded.LoadTexture(@"art\levels\level_01"));

            name = "Level 1: First Line of Defense";

            // Traced: with loaded.level 0 or 1 the banner text is set; with 2 or higher, 1 <=
            // level fails and show_new_text is turned off instead.
            if (this.loaded.level <= level) new_text = "New Towers & Powers Available!";
            else show_new_text = false;

            level_rect = new Rectangle(0, 0, 2016, 1134);
            screen_pos = new Vector2(510, 210);
            // Worked value: (510, 210) + (600, 330) = (1110, 540), which lies inside the buildable
            // rectangle added below (X 1110 to 1350, Y 330 to 780).
            cursor_pos = screen_pos + new Vector2(600, 330);

            scoring_zones.Add(new ScoringZone(loaded, null, 0, 0, 840, 750, 3000));
            enemy_top = 330;
            // The 330 to 570 band starts at the same Y as the buildable rectangle, whose range 330
            // to 780 covers it.
            enemy_bottom = 570;

            List<Rectangle> buildable = new List<Rectangle>();
            buildable.Add(new Rectangle(1110, 330, 240, 450));

            // The sum only covers zones already added, so any scoring zone added after this line
            // would be left out of max_health.
            max_health = (int)scoring_zones.Sum(zone => zone.health);

            Type[] types = { typeof(PulseTower), typeof(RadarTower), typeof(FrictionTower) };
            // The keys match the types array one for one, all starting at 0.
            tower_levels = new Dictionary<Type, int> 
            { 
                { typeof(PulseTower), 0 }, 
                { typeof(RadarTower), 0 }, 
                { typeof(FrictionTower), 0 } 
            };

            Type[] powers = { typeof(Bomb) };

            // Build, Upgrade and Special share this single bar. Vector2 is a struct, so Build and
            // Special receive a copy of screen_pos, and that is why they are created after
            // screen_pos is set.
            BottomBar bar = new BottomBar(this.loaded);
            build = new Build(this.loaded, buildable, types, bar, screen_pos);
            upgrade = new Upgrade(this.loaded, bar);
            special = new Special(this.loaded, powers, bar, screen_pos);

            next_level = typeof(Level2);

            // Three entries, matching the three waves appended below, in the same order.
            wave_times = new List<int> { 45, 10, 10 };
            // Each inner list is one slot in the wave and holds the enemy types for that slot. An
            // empty list gives a slot with no enemies, and a slot with two types holds both. This
            // wave has 12 slots, 3 of them empty.
            List<List<Type>> wave1 = new List<List<Type>>();
            wave1.Add(new List<Type> { typeof(Lemming) });
            wave1.Add(new List<Type>());
            wave1.Add(new List<Type> { typeof(Lemming) });
            wave1.Add(new List<Type>());
            wave1.Add(new List<Type> { typeof(Lemming) });
            wave1.Add(new List<Type> { typeof(Lemming) });
            wave1.Add(new List<Type>());
            wave1.Add(new List<Type> { typeof(Lemming) });
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Lemming) });
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Lemming) });
            waves.Add(wave1);

            // 11 slots with none empty; two slots pair a Muskrat with a Lemming.
            List<List<Type>> wave2 = new List<List<Type>>();
            wave2.Add(new List<Type> { typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Muskrat) });
            wave2.Add(new List<Type> { typeof(Muskrat) });
            wave2.Add(new List<Type> { typeof(Muskrat) });
            wave2.Add(new List<Type> { typeof(Muskrat), typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Muskrat) });
            wave2.Add(new List<Type> { typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Muskrat), typeof(Lemming) });
            waves.Add(wave2);

            // 13 slots. Roadrunner first appears here, after a single empty slot.
            List<List<Type>> wave3 = new List<List<Type>>();
            wave3.Add(new List<Type> { typeof(Muskrat), typeof(Lemming) });
            wave3.Add(new List<Type> { typeof(Muskrat), typeof(Lemming) });
            wave3.Add(new List<Type>());
            wave3.Add(new List<Type> { typeof(Roadrunner) });
            wave3.Add(new List<Type> { typeof(Roadrunner) });
            wave3.Add(new List<Type> { typeof(Roadrunner) });
            wave3.Add(new List<Type> { typeof(Roadrunner) });
            wave3.Add(new List<Type> { typeof(Roadrunner) });
            wave3.Add(new List<Type> { typeof(Roadrunner), typeof(Lemming) });
            wave3.Add(new List<Type> { typeof(Roadrunner), typeof(Lemming) });
            wave3.Add(new List<Type> { typeof(Roadrunner) });
            wave3.Add(new List<Type> { typeof(Roadrunner) });
            wave3.Add(new List<Type> { typeof(Roadrunner), typeof(Lemming) });
            waves.Add(wave3);
        }
    }
}
