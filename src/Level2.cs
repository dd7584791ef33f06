/*
 * Configures the second level in its constructor by filling fields inherited from Level, following
 * the same order as Level1. It also sets an intro image and two intro lines whose positions are
 * computed from the text. It adds LaserTower and Supercharge to the available types and powers,
 * starts two tower types at level 1, and lists four waves that bring in Eel and Tortoise.
 * next_level points to Level3.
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
    /// This is the second level, which adds upgrades, the Laser tower and the Supercharge power
    /// </summary>
    public class Level2 : Level
    {
        protected override string setupString
        {
            get { return "level_02_setup"; }
        }
        protected override string battleString
        {
            get { return "level_02_battle"; }
        }
        
        public Level2(LoadedContent loaded, bool skip_intro)
            : base(loaded, skip_intro)
        {
            level = 2;

            bank = 2000;
            // As in Level1, this must run after bank is set, because the width used comes from
            // "$2000".
            bank_pos.X = DrawUtils.RightAlignText(loaded.normal_font, "$" + bank.ToString(), bank_pos.X);

            backgrounds.Add(loaded.LoadTexture(@"art\levels\level_02"));
            intro_image = loaded.LoadTexture(@"art\levels\level_02_intro");

            intro_text = new List<string>
            {
                "The first waves were defeated, but the enemy is fierce.",
                "They press forward, pushing you closer to Earth."
            };
            // Each position is paired by index with the intro_text line of the same index. Its X
            // centres that line in screen_rect and its Y is fixed at 135 or 210. Adding a line to
            // intro_text needs a matching entry here.
            intro_text_pos = new List<Vector2>
            {
                new Vector2(DrawUtils.CenterAlignText(this.loaded.normal_font, intro_text[0], this.loaded.screen_rect), 135),
                new Vector2(DrawUtils.CenterAlignText(this.loaded.normal_font, intro_text[1], this.loaded.screen_rect), 210)
            };

            name = "Level 2: Falling Back";

            // Traced: with loaded.level 2 or lower the longer banner is set; with 3 or higher the
            // banner is hidden.
            if (this.loaded.level <= level) new_text = "New Towers & Upgrades & Powers Available!";
            else show_new_text = false;

            level_rect = new Rectangle(0, 0, 2016, 1134);
            screen_pos = new Vector2(690, 210);
            // Worked value: (690, 210) + (600, 330) = (1290, 540), inside the narrower buildable
            // rectangle below (X 1170 to 1350, Y 330 to 780).
            cursor_pos = screen_pos + new Vector2(600, 330);

            scoring_zones.Add(new ScoringZone(loaded, null, 0, 0, 900, 900, 3000));
            enemy_top = 330;
            enemy_bottom = 570;

            List<Rectangle> buildable = new List<Rectangle>();
            buildable.Add(new Rectangle(1170, 330, 180, 450));

            // Computed after the single zone is added, so max_health equals that zone's health.
            max_health = (int)scoring_zones.Sum(zone => zone.health);

            Type[] types = { typeof(PulseTower), typeof(RadarTower), typeof(FrictionTower), typeof(LaserTower) };
            // Keys mirror the four entries of types. PulseTower and FrictionTower start at 1 here,
            // while the others start at 0.
            tower_levels = new Dictionary<Type, int> 
            { 
                { typeof(PulseTower), 1 }, 
                { typeof(RadarTower), 0 }, 
                { typeof(FrictionTower), 1 }, 
                { typeof(LaserTower), 0 } 
            };

            Type[] powers = { typeof(Bomb), typeof(Supercharge) };

            // One bar shared by all three controllers. Build and Special take a copy of
            // screen_pos, so screen_pos must already hold (690, 210).
            BottomBar bar = new BottomBar(this.loaded);
            build = new Build(this.loaded, buildable, types, bar, screen_pos);
            upgrade = new Upgrade(this.loaded, bar);
            special = new Special(this.loaded, powers, bar, screen_pos);

            next_level = typeof(Level3);

            // Four entries for the four waves below. The first entry is 30, where Level1 uses 45.
            wave_times = new List<int> { 30, 10, 10, 10 };
            // 12 slots, two of them empty; Roadrunners arrive in two consecutive single slots.
            List<List<Type>> wave1 = new List<List<Type>>();
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type>());
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Lemming) });
            wave1.Add(new List<Type>());
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Roadrunner) });
            wave1.Add(new List<Type> { typeof(Roadrunner) });
            wave1.Add(new List<Type> { typeof(Lemming) });
            wave1.Add(new List<Type> { typeof(Muskrat) });
            wave1.Add(new List<Type> { typeof(Lemming) });
            waves.Add(wave1);

            // 12 slots. The first five slots hold Eel only, and the last two pair Eel with
            // Roadrunner.
            List<List<Type>> wave2 = new List<List<Type>>();
            wave2.Add(new List<Type> { typeof(Eel) });
            wave2.Add(new List<Type> { typeof(Eel) });
            wave2.Add(new List<Type> { typeof(Eel) });
            wave2.Add(new List<Type> { typeof(Eel) });
            wave2.Add(new List<Type> { typeof(Eel) });
            wave2.Add(new List<Type> { typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Muskrat) });
            wave2.Add(new List<Type> { typeof(Muskrat) });
            wave2.Add(new List<Type> { typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Lemming) });
            wave2.Add(new List<Type> { typeof(Eel), typeof(Roadrunner) });
            wave2.Add(new List<Type> { typeof(Eel), typeof(Roadrunner) });
            waves.Add(wave2);
            
            // 12 slots with three empty ones, each between Tortoise slots, two of which hold two
            // Tortoises.
            List<List<Type>> wave3 = new List<List<Type>>();
            wave3.Add(new List<Type> { typeof(Lemming) });
            wave3.Add(new List<Type> { typeof(Lemming) });
            wave3.Add(new List<Type> { typeof(Muskrat), typeof(Lemming) });
            wave3.Add(new List<Type>());
            wave3.Add(new List<Type> { typeof(Tortoise) });
            wave3.Add(new List<Type>());
            wave3.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise) });
            wave3.Add(new List<Type>());
            wave3.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise) });
            wave3.Add(new List<Type> { typeof(Lemming) });
            wave3.Add(new List<Type> { typeof(Eel), typeof(Lemming) });
            wave3.Add(new List<Type> { typeof(Eel), typeof(Eel) });
            waves.Add(wave3);

            // 16 slots, the longest wave here, with two consecutive empty slots before the
            // Tortoise slots.
            List<List<Type>> wave4 = new List<List<Type>>();
            wave4.Add(new List<Type> { typeof(Lemming) });
            wave4.Add(new List<Type> { typeof(Lemming), typeof(Lemming) });
            wave4.Add(new List<Type> { typeof(Muskrat), typeof(Lemming) });
            wave4.Add(new List<Type> { typeof(Muskrat) });
            wave4.Add(new List<Type> { typeof(Eel), typeof(Muskrat) });
            wave4.Add(new List<Type> { typeof(Eel), typeof(Eel) });
            wave4.Add(new List<Type> { typeof(Eel), typeof(Eel) });
            wave4.Add(new List<Type>());
            wave4.Add(new List<Type>());
            wave4.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise) });
            wave4.Add(new List<Type> { typeof(Tortoise) });
            wave4.Add(new List<Type> { typeof(Roadrunner) });
            wave4.Add(new List<Type> { typeof(Roadrunner), typeof(Roadrunner) });
            wave4.Add(new List<Type> { typeof(Roadrunner), typeof(Eel) });
            wave4.Add(new List<Type> { typeof(Eel), typeof(Eel) });
            wave4.Add(new List<Type> { typeof(Eel), typeof(Tortoise) });
            waves.Add(wave4);
        }
    }
}
