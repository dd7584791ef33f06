/*
 * Level9 builds one complete level inside its constructor, on top of the base Level that first
 * receives the loaded content and the skip flag. It sets the starting bank, the art and intro
 * text, the camera and cursor start, and the enemy bounds. It places five Monolith scoring zones,
 * each matched by a build zone, and derives the level's total health from them. It then wires the
 * build, upgrade and special panels to one shared bottom bar and fills six scripted waves of enemy
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Utils;

namespace xna
{
    public class Level9 : Level{
        protected override string setupString { get { return "level_09_setup"; } }
        protected override string battleString { get { return "level_09_battle"; } }
        public Level9(LoadedContent loaded, bool skip_intro)
            : base(loaded, skip_intro)
        {
            level = 9;
            bank = 2000;
            // The label's X position is recomputed from the text "$2000", so this line has to come
            // after bank is assigned. If bank were changed later, the position would still be
            // based on the old text.
            bank_pos.X = DrawUtils.RightAlignText(loaded.normal_font, "$" + bank.ToString(), bank_pos.X);
            backgrounds.Add(loaded.LoadTexture(@"art\levels\level_09"));
            intro_text = new List<string> { "The two Monoliths join your fleet.", "They report the location of a huge alien force in the area.", "You approach with an armada five strong." };
            // Each position pairs by index with a line in intro_text, so the two lists must stay
            // the same length. The lines sit 10 pixels in from the title-safe left edge and 30
            // pixels apart, at 350, 380 and 410.
            intro_text_pos = new List<Vector2> { new Vector2(loaded.title_safe.Left + 10, 350), new Vector2(loaded.title_safe.Left + 10, 380), new Vector2(loaded.title_safe.Left + 10, 410) };
            intro_image = loaded.LoadTexture(@"art\levels\level_09_intro");
            name = "Level 9: The Alien Horde";
            show_new_text = false;
            level_rect = new Rectangle(0, 0, 2016, 1134);
            screen_pos = new Vector2(360, 210);
            // The cursor starts at (360,210)+(600,330) = (960,540), measured from screen_pos. The
            // (600,330) offset is the same pair of coordinates given to the first Monolith below.
            cursor_pos = screen_pos + new Vector2(600, 330);
            enemy_top = 60;
            // These limits of 60 and 990 lie inside the 1134-pixel height of level_rect.
            enemy_bottom = 990;

            Texture2D monolith = loaded.LoadTexture(@"art\ships\monolith");
            Texture2D monolith_damaged = loaded.LoadTexture(@"art\ships\monolith_damaged");
            // The five positions repeat the top-left corners of the five build zones below, one to
            // one. Moving a Monolith without moving its build zone would separate the two.
            scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 600, 330, false));
            scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 810, 330, false));
            scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 1020, 450, false));
            scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 810, 570, false));
            scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 600, 570, false));

            List<Rectangle> build_zones = new List<Rectangle>();
            // Every build zone is 180 by 240. Zones in the same column sit 30 apart: 600 + 180 =
            // 780, and the next starts at 810. The third zone at (1020,450) is shifted down 120,
            // half a zone's height, which places it between the two rows.
            build_zones.Add(new Rectangle(600, 330, 180, 240));
            build_zones.Add(new Rectangle(810, 330, 180, 240));
            build_zones.Add(new Rectangle(1020, 450, 180, 240));
            build_zones.Add(new Rectangle(810, 570, 180, 240));
            build_zones.Add(new Rectangle(600, 570, 180, 240));

            // Health is summed after all five zones are added. Adding a zone after this line would
            // leave it out of max_health, and an empty list would give 0.
            max_health = (int)scoring_zones.Sum(delegate(ScoringZone zone) { return zone.health; });

            // Both this array and tower_levels list the same seven tower types, so each offered
            // tower has an entry. Pulse, Laser, Gatling and Missile map to 4, and Radar, Friction
            // and Solar map to 2.
            Type[] towers = { typeof(PulseTower), typeof(RadarTower), typeof(FrictionTower), typeof(LaserTower), typeof(GatlingTower), typeof(MissileTower) , typeof(SolarTower)};
            Type[] special_attacks = { typeof(Bomb), typeof(Supercharge) , typeof(Shield) , typeof(Heal) , typeof(Flush) };
            tower_levels = new Dictionary<Type, int>() { { typeof(PulseTower), 4 }, { typeof(RadarTower), 2 }, { typeof(FrictionTower), 2 }, { typeof(LaserTower), 4 }, { typeof(GatlingTower), 4 }, { typeof(MissileTower), 4 }, { typeof(SolarTower), 2 } };
            // A single BottomBar is passed to build, upgrade and special, so all three share it.
            // Build and special also take screen_pos, which is why screen_pos is set earlier in
            // the constructor.
            var bottom_bar = new BottomBar(this.loaded);
            build = new Build(this.loaded, build_zones, towers, bottom_bar, screen_pos);
            upgrade = new Upgrade(this.loaded, bottom_bar);
            special = new Special(this.loaded, special_attacks, bottom_bar, screen_pos);

            next_level = typeof(Level10);

            // There are six times, one per wave added below. The first wave gets 15 and the rest
            // get 10, and the units are whatever the base class uses. Adding a wave without adding
            // a time here would leave the two lists of different lengths.
            wave_times = new List<int>() { 15, 10, 10, 10, 10, 10 };
            // Each wave is a list of groups, and each group is a list of enemy types. This first
            // wave has 12 groups, and two of them hold two types.
            waves.Add(new List<List<Type>>
            {
                new List<Type>() { typeof(Roadrunner), typeof(Spider) },
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Roadrunner) },
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Eel) },
                new List<Type>() { typeof(Roadrunner) },
                new List<Type>() { typeof(Porcupine), typeof(Lemming) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Eel) },
                new List<Type>() { typeof(Lemming) }
            });
            // The second wave also has 12 groups. Its last group holds three types, Eel,
            // Roadrunner and Eel, so the same type can appear twice in one group.
            waves.Add(new List<List<Type>>
            {
                new List<Type>() { typeof(Gnat) },
                new List<Type>() { typeof(Porcupine), typeof(Lemming) },
                new List<Type>() { typeof(Lemming) },
                new List<Type>() { typeof(Eel), typeof(Roadrunner) },
                new List<Type>() { typeof(Porcupine) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Muskrat) },
                new List<Type>() { typeof(Porcupine) },
                new List<Type>() { typeof(Muskrat) },
                new List<Type>() { typeof(Muskrat), typeof(Lemming) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Eel), typeof(Roadrunner), typeof(Eel) },
            });
            // The third wave is the shortest, with 8 groups, and its last group mixes Gnat,
            // Muskrat and Spider.
            waves.Add(new List<List<Type>>
            {
                new List<Type>() { typeof(Lemming), typeof(Muskrat) },
                new List<Type>() { typeof(Muskrat), typeof(Lemming) },
                new List<Type>() { typeof(Roadrunner) },
                new List<Type>() { typeof(Eel), typeof(Roadrunner) },
                new List<Type>() { typeof(Roadrunner), typeof(Tortoise), typeof(Lemming) },
                new List<Type>() { typeof(Spider), typeof(Lemming) },
                new List<Type>() { typeof(Eel) },
                new List<Type>() { typeof(Gnat), typeof(Muskrat), typeof(Spider) },
            });
            // The fourth wave has 12 groups, and it ends with a group of three types that includes
            // a Tortoise.
            waves.Add(new List<List<Type>>
            {
                new List<Type>() { typeof(Porcupine), typeof(Eel) },
                new List<Type>() { typeof(Muskrat) },
                new List<Type>() { typeof(Spider), typeof(Lemming) },
                new List<Type>() { typeof(Eel), typeof(Roadrunner) },
                new List<Type>() { typeof(Roadrunner), typeof(Muskrat) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Eel), typeof(Muskrat) },
                new List<Type>() { typeof(Porcupine), typeof(Eel), typeof(Muskrat) },
                new List<Type>() { typeof(Spider), typeof(Porcupine) },
                new List<Type>() { typeof(Porcupine), typeof(Eel) },
                new List<Type>() { typeof(Muskrat) },
                new List<Type>() { typeof(Spider), typeof(Lemming), typeof(Tortoise) }
            });
            // The fifth wave has 12 groups and ends on a single Tortoise. Several of its groups
            // repeat Spider, one of them with Spider twice.
            waves.Add(new List<List<Type>>
            {
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Porcupine), typeof(Spider) },
                new List<Type>() { typeof(Muskrat), typeof(Spider), typeof(Spider) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Gnat) },
                new List<Type>() { typeof(Muskrat), typeof(Tortoise) },
                new List<Type>() { typeof(Roadrunner), typeof(Gnat) },
                new List<Type>() { typeof(Eel) },
                new List<Type>() { typeof(Spider), typeof(Spider) },
                new List<Type>() { typeof(Muskrat), typeof(Porcupine), typeof(Spider) },
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Tortoise) },
            });
            // The sixth wave has 16 groups. Its eighth group is empty, and it is followed by eight
            // groups of three Lemmings each, 24 Lemmings in all.
            waves.Add(new List<List<Type>>
            {
                new List<Type>() { typeof(Spider) },
                new List<Type>() { typeof(Roadrunner) },
                new List<Type>() { typeof(Tortoise), typeof(Porcupine) },
                new List<Type>() { typeof(Roadrunner) },
                new List<Type>() { typeof(Tortoise), typeof(Porcupine), typeof(Porcupine) },
                new List<Type>() { typeof(Tortoise), typeof(Roadrunner) },
                new List<Type>() { typeof(Eel), typeof(Porcupine), typeof(Muskrat) },
                new List<Type>() { },
                new List<Type>() { typeof(Lemming), typeof(Lemming), typeof(Lemming) },
                new List<Type>() { typeof(Lemming), typeof(Lemming), typeof(Lemming) },
                new List<Type>() { typeof(Lemming), typeof(Lemming), typeof(Lemming) },
                new List<Type>() { typeof(Lemming), typeof(Lemming), typeof(Lemming) },
                new List<Type>() { typeof(Lemming), typeof(Lemming), typeof(Lemming) },
                new List<Type>() { typeof(Lemming), typeof(Lemming), typeof(Lemming) },
                new List<Type>() { typeof(Lemming), typeof(Lemming), typeof(Lemming) },
                new List<Type>() { typeof(Lemming), typeof(Lemming), typeof(Lemming) },
            });
        }
    }
}
