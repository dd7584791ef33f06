/*
 * Sets up the fifth stage by filling state inherited from Level: its art, intro text, a single
 * destroyer scoring zone with its build area, tower and special availability, and five enemy
 * waves. All the work happens in the constructor, which runs after the base constructor and only
 * assigns fields and collections. Some steps depend on earlier ones. The bank label position needs
 * the bank amount, the extra-image lists copy the origin, and max_health totals the scoring zones
 * already added.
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
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Utils;

namespace xna
{
    public class Level5 : Level
    {
        /// <summary>
        /// Override that gives the Level base class this stage's setup name; battleString below
        /// does the same for the battle name.
        /// </summary>
        protected override string setupString
        {
            get
            {
                return "level_05_setup";
            }
        }

        protected override string battleString
        {
            get
            {
                return "level_05_battle";
            }
        }

        public Level5(LoadedContent loaded, bool skip_intro)
            : base(loaded, skip_intro)
        {
            level = 5;
            bank = 2000;
            // Re-derives the label's X from right-aligned text of "$2000" against the previous X.
            // It must come after bank is set, because the label width depends on how many digits
            // the amount has.
            bank_pos.X = DrawUtils.RightAlignText(loaded.normal_font, "$" + bank.ToString(), bank_pos.X);
            backgrounds.Add(loaded.LoadTexture("art\\levels\\" + "level_05"));
            intro_image = loaded.LoadTexture("art\\levels\\" + "level_05_intro");

            this.intro_text = new List<string>() 
            {
                "Your cruisers combine to form a Destroyer!",
                "You now protect the transport with a more powerful ship."
            };

            // Each intro line is centred across screen_rect on its own, since the two strings
            // differ in width; the Y values 550 and 600 stack them 50 pixels apart.
            float x = DrawUtils.CenterAlignText(this.loaded.normal_font, this.intro_text[0], this.loaded.screen_rect);
            float x2 = DrawUtils.CenterAlignText(this.loaded.normal_font, this.intro_text[1], this.loaded.screen_rect);
            this.intro_text_pos = new List<Vector2>() 
            {
                new Vector2(x, 550), 
                new Vector2(x2, 600)
            };

            name = "Level 5: Destroyer Destroys";

            // If loaded.level is at or below this stage's number (for example 5 <= 5), new_text
            // gets the banner. A higher loaded.level turns show_new_text off instead.
            if (this.loaded.level <= this.level)
            {
                this.new_text = "New Towers & Upgrades Available!";
            }
            else
            {
                this.show_new_text = false;
            }
            // One transport sprite is the only extra image. Its origin, current position and
            // target all start at (30, 300), each as its own Vector2 value.
            Texture2D transport = loaded.LoadTexture("art\\ships\\" + "transport");
            this.extra_images = new List<Texture2D>() 
            {
                transport
            };

            this.extra_origin = new List<Vector2>() 
            {
                new Vector2(30, 300)
            };

            this.extra_pos = new List<Vector2>() 
            {
                new Vector2(extra_origin[0].X, extra_origin[0].Y)
            };

            this.extra_target = new List<Vector2>()
            {
                new Vector2(extra_pos[0].X, extra_pos[0].Y)
            };

            this.extra_speed = new List<Vector2>()
            {
                Vector2.Zero,
                Vector2.Zero
            };

            this.extra_spread = 60;
            this.extra_constant_speed = 10;

            // The playfield is 84*24 = 2016 by 54*21 = 1134 pixels. The view starts at (360, 180),
            // and the cursor begins 600 right and 330 down from it, at (960, 510).
            level_rect = new Rectangle(0, 0, 84*24, 54*21);
            screen_pos = new Vector2(15 * 24, 15 * 12);
            cursor_pos = screen_pos + new Vector2(600, 330);

            // Vertical band, from 60 to 990, assigned as this stage's enemy_top and enemy_bottom.
            enemy_top = 60;
            enemy_bottom = 990;

            #region Add ScoringZones
            Texture2D destroyerTexture = loaded.LoadTexture("art\\ships\\" + "destroyer");
            Texture2D destroyerDamagedTexture = loaded.LoadTexture("art\\ships\\" + "destroyer_damaged");
            // The destroyer sits at (900, 420). The single build rectangle below starts at the
            // same corner and spans 180 by 240.
            scoring_zones.Add(new Destroyer(loaded, destroyerTexture, destroyerDamagedTexture, 15 * 60, 420));

            List<Rectangle> area = new List<Rectangle>();
            area.Add(new Rectangle(15 * 60, 420, 3 * 60, 4 * 60));

            // Totals health over every scoring zone. With only the destroyer added, this equals
            // that ship's health, truncated to int.
            max_health = (int)scoring_zones.Sum(zone => zone.health);
            #endregion

            #region Set which towers are available
            // Towers offered to Build. Their entries in tower_levels are written relative to
            // level, so at level 5 they give Pulse 2, Radar 1, Friction 2, Laser 2, Gatling 2 and
            // Missile 0.
            Type[] towers = new Type[] { typeof(PulseTower), typeof(RadarTower), typeof(FrictionTower), typeof(LaserTower), typeof(GatlingTower), typeof(MissileTower) };

            tower_levels = new Dictionary<Type, int>() {
                { typeof(PulseTower), level - 3 },
                { typeof(RadarTower), level - 4 },
                { typeof(FrictionTower), level - 3 },
                { typeof(LaserTower), level - 3 },
                { typeof(GatlingTower), level - 3 },
                { typeof(MissileTower), level - 5}
            };
            #endregion

            #region Set which specials are available
            Type[] specials = new Type[] { typeof(Bomb), typeof(Supercharge), typeof(Shield), typeof(Heal) };

            // One BottomBar instance is passed to Build, Upgrade and Special, so all three share
            // it.
            BottomBar bottom_bar = new BottomBar(this.loaded);

            build = new Build(this.loaded, area, towers, bottom_bar, screen_pos);
            upgrade = new Upgrade(this.loaded, bottom_bar);
            special = new Special(this.loaded, specials, bottom_bar, screen_pos);
            #endregion

            // Stored as a Type rather than an instance; Level6 is not constructed here.
            next_level = typeof(Level6);

            #region Add waves
            // Five entries, one for each wave added below, in the same order.
            this.wave_times = new List<int>() 
            {
                15,
                10,
                10,
                10,
                10
            };

            // Each wave is a list of steps, and each step is a list of enemy types. An empty step
            // holds no enemy, and a step with two types groups both enemies together. The five
            // waves have 11, 12, 10, 11 and 14 steps.
            List<List<Type>> wave;

            wave = new List<List<Type>>();

            wave.Add(new List<Type>() { typeof(Roadrunner) });
            wave.Add(new List<Type>() { typeof(Lemming) });
            wave.Add(new List<Type>() { typeof(Lemming) });
            wave.Add(new List<Type>());
            wave.Add(new List<Type>() { typeof(Roadrunner) });
            wave.Add(new List<Type>() { typeof(Lemming) });
            wave.Add(new List<Type>());
            wave.Add(new List<Type>() { typeof(Muskrat) });
            wave.Add(new List<Type>());
            wave.Add(new List<Type>() { typeof(Muskrat) });
            wave.Add(new List<Type>() { typeof(Lemming) });

            // A fresh list is created for wave after each Add. Clearing and refilling the same
            // list would instead change the wave already stored in waves.
            waves.Add(wave);

            wave = new List<List<Type>>();

            wave.Add(new List<Type>() { typeof(Spider) });
            wave.Add(new List<Type>() { typeof(Muskrat) });
            wave.Add(new List<Type>() { typeof(Lemming) });
            wave.Add(new List<Type>() { typeof(Porcupine) });
            wave.Add(new List<Type>() { typeof(Lemming) });
            wave.Add(new List<Type>());
            wave.Add(new List<Type>() { typeof(Muskrat) });
            wave.Add(new List<Type>() { typeof(Spider) });
            wave.Add(new List<Type>() { typeof(Gnat) });
            wave.Add(new List<Type>() { typeof(Muskrat) });
            wave.Add(new List<Type>() { typeof(Muskrat) });
            wave.Add(new List<Type>() { typeof(Lemming) });

            waves.Add(wave);

            wave = new List<List<Type>>();

            wave.Add(new List<Type>() { typeof(Spider) });
            wave.Add(new List<Type>() { typeof(Roadrunner) });
            wave.Add(new List<Type>() { typeof(Roadrunner) });
            wave.Add(new List<Type>() { typeof(Porcupine) });
            wave.Add(new List<Type>() { typeof(Muskrat) });
            wave.Add(new List<Type>() { typeof(Porcupine) });
            wave.Add(new List<Type>() { typeof(Eel) });
            wave.Add(new List<Type>() { typeof(Lemming) });
            wave.Add(new List<Type>() { typeof(Porcupine) });
            wave.Add(new List<Type>() { typeof(Roadrunner) });

            waves.Add(wave);

            wave = new List<List<Type>>();

            wave.Add(new List<Type>() { typeof(Lemming) });
            wave.Add(new List<Type>() { typeof(Roadrunner) });
            wave.Add(new List<Type>() { typeof(Eel) });
            wave.Add(new List<Type>() { typeof(Roadrunner) });
            wave.Add(new List<Type>() { typeof(Gnat) });
            wave.Add(new List<Type>() { typeof(Lemming), typeof(Eel) });
            wave.Add(new List<Type>() { typeof(Porcupine) });
            wave.Add(new List<Type>() { typeof(Porcupine), typeof(Lemming) });
            wave.Add(new List<Type>() { typeof(Eel) });
            wave.Add(new List<Type>() { typeof(Tortoise), typeof(Gnat) });
            wave.Add(new List<Type>() { typeof(Muskrat) });

            waves.Add(wave);

            wave = new List<List<Type>>();

            // The last wave pairs enemies in several steps and ends with three single Spider
            // steps, then pairs such as Tortoise with Roadrunner.
            wave.Add(new List<Type>() { typeof(Roadrunner), typeof(Lemming) });
            wave.Add(new List<Type>() { typeof(Roadrunner) });
            wave.Add(new List<Type>() { typeof(Porcupine), typeof(Gnat) });
            wave.Add(new List<Type>() { typeof(Muskrat), typeof(Muskrat) });
            wave.Add(new List<Type>());
            wave.Add(new List<Type>() { typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type>() { typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type>() { typeof(Gnat) });
            wave.Add(new List<Type>() { typeof(Spider) });
            wave.Add(new List<Type>() { typeof(Spider) });
            wave.Add(new List<Type>() { typeof(Spider) });
            wave.Add(new List<Type>() { typeof(Tortoise), typeof(Roadrunner) });
            wave.Add(new List<Type>() { typeof(Lemming), typeof(Lemming) });
            wave.Add(new List<Type>() { typeof(Gnat), typeof(Spider) });

            waves.Add(wave);
            #endregion
        }
    }
}
