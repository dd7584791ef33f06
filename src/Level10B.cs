/*
 * Sets up a battle level that carries the player's state over from the previous level and names
 * CreditsLevel as the level that follows. The constructor copies the passed bank, scoring zones,
 * health cap and towers into the base level and derives build slots from the zones' rectangles. It
 * then configures a station image, the allowed towers and specials, and four waves of enemy groups
 * with a list of wave times. Build, Upgrade and Special all share one BottomBar created here.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace xna
{
    public class Level10B : Level
    {
        protected override string setupString { get { return "level_10_battle_2"; } }
        protected override string battleString { get { return "level_10_battle_2"; } }
        protected override string videoString { get { return "level_10_intermission"; } }
        public Level10B(Utils.LoadedContent loaded, int bank, List<ScoringZone> scoring_zones, int max_health, List<Tower> towers, bool show_video)
            : base(loaded, !show_video)
        {
            // Build receives the rectangles of the incoming scoring zones as its empty spaces, so
            // the build slots follow the zones this level inherits.
            List<Rectangle> empty_spaces = new List<Rectangle>();
            foreach (ScoringZone zone in scoring_zones)
            {
                empty_spaces.Add(zone.rect);
            }

            level = 11;

            //save inventory
            this.bank = bank;
            // Measures "$" plus the amount in normal_font against the current bank_pos.X, so this
            // must come after bank is assigned; a bank of 250 is measured as "$250".
            bank_pos.X = Utils.DrawUtils.RightAlignText(loaded.normal_font, "$" + this.bank.ToString(), bank_pos.X);
            this.scoring_zones = scoring_zones;
            this.max_health = max_health;
            this.towers = towers;

            this.name = "Level 10: Revenge";
            this.show_new_text = false;
            this.enemy_color = new Color(0.9f, 0.0f, 0.0f);
            this.enemy_multiplier = 3;

            //load background
            this.backgrounds.Add(loaded.LoadTexture(@"art\levels\level_10"));

            //setup pause menu
            pause_menu = new IntroPauseMenu(this.loaded);

            // The extra_* lists are parallel, one entry per image, so index 0 of each belongs to
            // the station. Adding an image means adding an entry to every list.
            Texture2D station = loaded.LoadTexture(@"art\enemies\station");
            this.extra_images = new List<Texture2D>() { station };
            this.extra_origin = new List<Vector2>() { new Vector2(1500, 240) };
            // Position and target start as copies of the origin at (1500, 240), and the speed
            // below starts at zero.
            this.extra_pos = new List<Vector2>() { new Vector2(extra_origin[0].X, extra_origin[0].Y) };
            this.extra_target = new List<Vector2>() { new Vector2(extra_pos[0].X, extra_pos[0].Y) };
            this.extra_speed = new List<Vector2>() { Vector2.Zero };
            this.extra_spread = 60;
            this.extra_constant_speed = 10;

            // The level area is larger than the view. screen_pos offsets the view inside it, and
            // cursor_pos adds (600, 330) to that offset, giving (960, 540).
            this.level_rect = new Rectangle(0, 0, 2016, 1134);
            this.screen_pos = new Vector2(360, 210);
            this.cursor_pos = screen_pos + new Vector2(600, 330);
            this.enemy_top = 240;
            this.enemy_bottom = 660;

            // The seven tower types offered to Build.
            Type[] possible_towers = new Type[] { typeof(PulseTower), typeof(RadarTower), typeof(FrictionTower), typeof(LaserTower), typeof(GatlingTower), typeof(MissileTower), typeof(SolarTower) };
            // Its keys match the seven possible_towers types one to one, so a tower type added to
            // one list belongs in the other as well.
            this.tower_levels = new Dictionary<Type, int>
            {
                {typeof(PulseTower), 4},
                {typeof(RadarTower), 2},
                {typeof(FrictionTower), 2},
                {typeof(LaserTower), 4},
                {typeof(GatlingTower), 4},
                {typeof(MissileTower), 4},
                {typeof(SolarTower), 2}
            };
            Type[] possible_specials = new Type[] { typeof(Bomb), typeof(Supercharge), typeof(Shield), typeof(Heal), typeof(Flush) };
            // Build, Upgrade and Special share this single BottomBar; Build and Special also
            // receive screen_pos.
            BottomBar bottom_bar = new BottomBar(this.loaded);
            build = new Build(this.loaded, empty_spaces, possible_towers, bottom_bar, screen_pos);
            upgrade = new Upgrade(this.loaded, bottom_bar);
            special = new Special(this.loaded, possible_specials, bottom_bar, screen_pos);

            // CreditsLevel's constructor takes the same parameter list as this one, including
            // bank, scoring zones, max health, towers and show_video.
            this.next_level = typeof(CreditsLevel);
            this.next_level_sub = true;
            this.link_levels = true;

            // Four entries, matching the four waves added below: 15 for the first and 10 for each
            // of the others.
            this.wave_times = new List<int>() { 15, 10, 10, 10 };

            // Each wave is a list of groups, and each group is a list of enemy types. This first
            // wave has 13 groups holding 32 enemies.
            List<List<Type>> wave = new List<List<Type>>();

            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Porcupine), typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });

            wave.Add(new List<Type> { typeof(Eel), typeof(Eel) });
            wave.Add(new List<Type> { typeof(Eel), typeof(Eel) });
            wave.Add(new List<Type> { typeof(Eel), typeof(Eel), typeof(Eel) });

            wave.Add(new List<Type> { typeof(Porcupine), typeof(Porcupine), typeof(Muskrat) });
            wave.Add(new List<Type> { typeof(Porcupine), typeof(Muskrat) });
            wave.Add(new List<Type> { typeof(Porcupine), typeof(Muskrat) });

            wave.Add(new List<Type> { typeof(Eel), typeof(Eel), typeof(Eel) });
            wave.Add(new List<Type> { typeof(Eel), typeof(Eel)});
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat)});
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat)});
            
            this.waves.Add(wave);

            // A fresh list is needed because the previous one is already stored in waves; clearing
            // or reusing it would change the stored wave. This second wave has 13 groups holding
            // 35 enemies.
            wave = new List<List<Type>>();

            wave.Add(new List<Type> { typeof(Muskrat), typeof(Muskrat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat) });

            wave.Add(new List<Type> { typeof(Eel), typeof(Eel), typeof(Spider) });
            wave.Add(new List<Type> { typeof(Spider), typeof(Spider), typeof(Spider) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Spider), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Porcupine), typeof(Spider) });
            wave.Add(new List<Type> { typeof(Porcupine), typeof(Porcupine) });

            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });

            wave.Add(new List<Type> { typeof(Roadrunner), typeof(Roadrunner), typeof(Roadrunner) });
            wave.Add(new List<Type> { typeof(Roadrunner), typeof(Roadrunner), typeof(Gnat) });

            this.waves.Add(wave);

            wave = new List<List<Type>>();

            // The third wave has 13 groups of three, 39 enemies in all, ending with seven Gnat
            // groups and then a Spider group.
            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) });
            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) });
            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) });

            wave.Add(new List<Type> { typeof(Muskrat), typeof(Muskrat), typeof(Tortoise) });
            wave.Add(new List<Type> { typeof(Muskrat), typeof(Muskrat), typeof(Muskrat) });

            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Gnat), typeof(Gnat), typeof(Gnat) });
            wave.Add(new List<Type> { typeof(Spider), typeof(Spider), typeof(Spider) });

            this.waves.Add(wave);

            wave = new List<List<Type>>();

            // The fourth wave is the longest, with 19 groups that each hold three of one type, 57
            // enemies in all.
            wave.Add(new List<Type> { typeof(Eel), typeof(Eel), typeof(Eel) });
            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) });
            wave.Add(new List<Type> { typeof(Eel), typeof(Eel), typeof(Eel) });

            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) });
            wave.Add(new List<Type> { typeof(Eel), typeof(Eel), typeof(Eel) });

            wave.Add(new List<Type> { typeof(Spider), typeof(Spider), typeof(Spider) });
            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) });

            wave.Add(new List<Type> { typeof(Roadrunner), typeof(Roadrunner), typeof(Roadrunner) });
            wave.Add(new List<Type> { typeof(Roadrunner), typeof(Roadrunner), typeof(Roadrunner) });
            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) });

            wave.Add(new List<Type> { typeof(Eel), typeof(Eel), typeof(Eel) });
            wave.Add(new List<Type> { typeof(Eel), typeof(Eel), typeof(Eel) });
            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) });
            wave.Add(new List<Type> { typeof(Eel), typeof(Eel), typeof(Eel) });
            wave.Add(new List<Type> { typeof(Eel), typeof(Eel), typeof(Eel) });
            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) });
            wave.Add(new List<Type> { typeof(Porcupine), typeof(Porcupine), typeof(Porcupine) });
            wave.Add(new List<Type> { typeof(Spider), typeof(Spider), typeof(Spider) });
            wave.Add(new List<Type> { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) });
            this.waves.Add(wave);
        }
    }
}
