/*
 * Sets up the third level by filling inherited Level fields in the constructor: starting money,
 * art, intro text, map geometry, one scoring zone, one build area, tower, upgrade and special
 * menus, and four enemy waves. The base constructor runs first, and this constructor appends to
 * backgrounds, scoring_zones and waves, so those lists must already exist by then. The build,
 * upgrade and special menus are all given the same BottomBar instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace xna
{
    public class Level3 : Level
    {
        protected override string setupString { get { return "level_03_setup"; } }
        protected override string battleString { get { return "level_03_battle"; } }

        public Level3(Utils.LoadedContent loaded, bool skip_intro): base(loaded, skip_intro)
        {
            level = 3;
            bank = 2000;
            // The X position is recomputed only after bank is set, so that the text "$2000" is
            // right-aligned against the X value that bank_pos held before this line.
            bank_pos.X = Utils.DrawUtils.RightAlignText(loaded.normal_font, "$" + bank.ToString(), bank_pos.X);
            backgrounds.Add(loaded.LoadTexture("art\\levels\\level_03"));
            intro_image = loaded.LoadTexture("art\\levels\\level_03_intro");
            intro_text = new List<string> {"Yet again the enemy does not relent.",
                                           "You must retreat to inner-space.",
                                           "This will be Earth's final stand."};
            // Each intro line is centred on its own, so the three strings here must match the
            // intro_text entries exactly, or a changed line would be centred by the wrong width.
            float x0 = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Yet again the enemy does not relent.", this.loaded.screen_rect);
            float x1 = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "You must retreat to inner-space.", this.loaded.screen_rect);
            float x2 = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "This will be Earth's final stand.", this.loaded.screen_rect);
            intro_text_pos = new List<Vector2> {new Vector2(x0, 130), new Vector2(x1, 160), new Vector2(x2, 190)};

            name = "Level 3: Desperation";
            // The new-content notice is kept only while loaded.level is 3 or lower; a higher
            // stored level turns the notice off.
            if(this.loaded.level <= level)
            {
                new_text = "New Towers & Upgrades & Powers Available!";
            }
            else show_new_text = false;

            level_rect = new Rectangle(0,0,2016,1134);
            screen_pos = new Vector2(690, 210);
            // The cursor starts 600 right and 330 down from the screen position, which is (1290,
            // 540).
            cursor_pos = screen_pos + new Vector2(600, 330);
            scoring_zones.Add(new ScoringZone(loaded, null, 0, 0, 900, 840, 3000));
            // Enemies are limited to the vertical band from 330 to 570.
            enemy_top = 330;
            enemy_bottom = 570;
            var build_rects = new List<Rectangle>();
            // The only build area spans x 1230 to 1350 and y 330 to 780.
            build_rects.Add(new Rectangle(1230,330,120,450));
            max_health = (int)scoring_zones.Sum(zone => zone.health);

            Type[] tower_arr = new Type[5] {typeof(PulseTower), typeof(RadarTower),  typeof(FrictionTower), typeof(LaserTower), typeof(GatlingTower)};
            // The keys are the same five types as tower_arr, with RadarTower and GatlingTower at 0
            // and the other three at 1.
            tower_levels = new Dictionary<Type,int>{{typeof(PulseTower),1}, {typeof(RadarTower), 0}, {typeof(FrictionTower), 1},{typeof(LaserTower), 1},{typeof(GatlingTower), 0}};

            Type[] special_array = new Type[3] {typeof(Bomb), typeof(Supercharge), typeof(Shield)};
            var bar = new BottomBar(this.loaded);
            // Build takes screen_pos as well as the build rectangles, so it gets the same start
            // position as the cursor and the special menu.
            build = new Build(this.loaded, build_rects, tower_arr, bar, screen_pos);
            upgrade = new Upgrade(this.loaded, bar);
            special = new Special(this.loaded, special_array, bar, screen_pos);
            // The type is stored rather than an instance, so Level4 is not created here.
            next_level = typeof(Level4);

            wave_times = new List<int> {30, 10, 10, 10};
            // A wave is a list of groups, and each inner list names the enemy types in one group,
            // so a group can hold one or several enemies.
            var wave1 = new List<List<Type>>();
            wave1.Add(new List<Type> {typeof(Roadrunner)   }    );
            wave1.Add(new List<Type> {typeof(Roadrunner)   }    );
            wave1.Add(new List<Type> {typeof(Roadrunner)   }    );
            wave1.Add(new List<Type> {typeof(Muskrat)   }    );
            wave1.Add(new List<Type> {typeof(Muskrat)   }    );
            wave1.Add(new List<Type> {typeof(Roadrunner)   }    );
            wave1.Add(new List<Type> {typeof(Roadrunner)   }    );
            wave1.Add(new List<Type> {typeof(Tortoise)   }    );
            wave1.Add(new List<Type> {typeof(Muskrat)   }    );
            wave1.Add(new List<Type> {typeof(Lemming)   }    );
            wave1.Add(new List<Type> {typeof(Lemming)   }    );
            // An empty group puts no enemy in this slot, leaving a gap before the last pair of
            // Porcupines.
            wave1.Add(new List<Type>());
            wave1.Add(new List<Type> {typeof(Porcupine), typeof(Porcupine)  }    );

            var wave2 = new List<List<Type>>();
            wave2.Add(new List<Type> {typeof(Lemming)   }    );
            wave2.Add(new List<Type> {typeof(Lemming), typeof(Lemming)  }    );
            wave2.Add(new List<Type> {typeof(Porcupine)   }    );
            wave2.Add(new List<Type> {typeof(Lemming)   }    );
            wave2.Add(new List<Type> {typeof(Lemming)   }    );
            wave2.Add(new List<Type> {typeof(Eel)   }    );
            wave2.Add(new List<Type> {typeof(Eel),typeof(Tortoise)   }    );
            wave2.Add(new List<Type> {typeof(Eel),typeof(Muskrat)   }    );
            wave2.Add(new List<Type> {typeof(Muskrat)   }    );
            wave2.Add(new List<Type> {typeof(Porcupine),typeof(Tortoise)   }    );

            var wave3 = new List<List<Type>>();
            wave3.Add(new List<Type> {typeof(Eel)   }    );
            wave3.Add(new List<Type> {typeof(Eel)   }    );
            wave3.Add(new List<Type> {typeof(Muskrat)   }    );
            wave3.Add(new List<Type> {typeof(Porcupine)   }    );
            wave3.Add(new List<Type> {typeof(Lemming)   }    );
            wave3.Add(new List<Type> {typeof(Eel), typeof(Lemming)   }    );
            wave3.Add(new List<Type> {typeof(Roadrunner), typeof(Lemming)   }    );
            wave3.Add(new List<Type> {typeof(Eel),   }    );
            wave3.Add(new List<Type> {typeof(Eel), typeof(Lemming), typeof(Muskrat) } );
            wave3.Add(new List<Type> {typeof(Lemming)   }    );
            wave3.Add(new List<Type> {typeof(Eel),  typeof(Tortoise), typeof(Muskrat) }    );

            var wave4 = new List<List<Type>>();
            wave4.Add(new List<Type> {typeof(Eel)   }    );
            wave4.Add(new List<Type> {typeof(Eel)   }    );
            wave4.Add(new List<Type> {typeof(Porcupine)   }    );
            wave4.Add(new List<Type> {typeof(Lemming)   }    );
            wave4.Add(new List<Type> {typeof(Muskrat)   }    );
            wave4.Add(new List<Type> {typeof(Eel),typeof(Muskrat)   }    );
            wave4.Add(new List<Type> {typeof(Muskrat),typeof(Lemming)   }    );
            // Like the empty group in the first wave, this slot puts no enemy in and spaces the
            // earlier groups from the later ones.
            wave4.Add(new List<Type> {}    );
            wave4.Add(new List<Type> {typeof(Porcupine), typeof(Eel), typeof(Muskrat) } );
            wave4.Add(new List<Type> {typeof(Porcupine), typeof(Eel), typeof(Eel) } );
            wave4.Add(new List<Type> {typeof(Lemming), typeof(Eel), typeof(Eel) } );
            wave4.Add(new List<Type> {typeof(Porcupine), typeof(Porcupine)  }    );
            wave4.Add(new List<Type> {typeof(Roadrunner), typeof(Roadrunner)   }    );
            wave4.Add(new List<Type> {typeof(Roadrunner), typeof(Roadrunner)   }    );
            wave4.Add(new List<Type> {typeof(Tortoise), typeof(Roadrunner), typeof(Roadrunner)   }    );
            wave4.Add(new List<Type> {typeof(Roadrunner), typeof(Roadrunner)   }    );
            // The order of these Add calls sets the order the waves are played in and how they
            // line up with wave_times.
            waves.Add(wave1);waves.Add(wave2);waves.Add(wave3);waves.Add(wave4);     
        }
    }
}
