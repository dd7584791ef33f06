/*
 * Sets up the fourth level of the tower-defence game. One constructor fills fields inherited from
 * Level with this level's values: starting money, map and camera sizes, three cruisers to defend,
 * a build zone over each cruiser, the allowed towers and special powers, and five scripted waves
 * of enemies. The three overridden properties name the content for the setup screen, the battle
 * and the intro video. A single bottom bar is shared by the build, upgrade and special panels.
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
using Utils;
namespace xna
{
    /// <summary>
    /// Holds no logic of its own; all of its state is assigned once in the constructor.
    /// </summary>
    public class Level4 : Level
    {
		/// <summary>
		/// Content name for this level's setup data, returned to the base class in place of its
		/// own.
		/// </summary>
		protected override string setupString { get { return "level_04_setup"; } }
		protected override string battleString { get { return "level_04_battle"; } }
		/// <summary>
		/// Video name, passed through together with skip_intro.
		/// </summary>
		protected override string videoString { get { return "level_04"; } }
		/// <summary>
		/// The base constructor runs first, so inherited lists such as backgrounds, scoring_zones
		/// and waves already exist here and are only added to.
		/// </summary>
		public Level4(LoadedContent loaded, bool skip_intro) : base(loaded, skip_intro)
        {
			level = 4;
            bank = 2000;
            // Right-aligns the text "$2000" in the normal font against the current bank_pos.X. It
            // must follow the bank assignment, because the text width depends on the number of
            // digits.
            bank_pos.X = DrawUtils.RightAlignText(loaded.normal_font, "$" + bank, bank_pos.X);
            backgrounds.Add(loaded.LoadTexture("art\\levels\\level_04"));
            name = "Level 4: Cruiser Kills";
            
			// If the saved progress in loaded.level is already past 4, the banner about new
			// upgrades is hidden. On a first visit, or a replay of level 4, it is set instead.
			if (this.loaded.level > level)
				show_new_text = false;
			else
				new_text = "New Upgrades & Powers Available!";

            // One decorative transport image. Its position and target are separate Vector2 copies
            // of the origin, so it starts at (30, 300) and is not moving.
            var transport = loaded.LoadTexture("art\\ships\\transport");
			extra_images = new List<Texture2D> { transport };
			extra_origin = new List<Vector2> { new Vector2(30, 300) };
			extra_pos = new List<Vector2> { new Vector2(extra_origin[0].X, extra_origin[0].Y) };
			extra_target = new List<Vector2> { new Vector2(extra_pos[0].X, extra_pos[0].Y) };			
			extra_speed = new List<Vector2> { Vector2.Zero, Vector2.Zero };
			extra_spread = 60;	
			extra_constant_speed = 10f;

			// The map is 2016 by 1134. The view starts at (420, 210), and the cursor is placed 600
			// right and 330 down from it, at (1020, 540).
			level_rect = new Rectangle(0, 0, 2016, 1134);
            screen_pos = new Vector2(420, 210);
			cursor_pos = screen_pos + new Vector2(600, 330);
			// Enemies are kept to a vertical band from y 60 to y 990 inside the 1134-pixel-high
			// map.
			enemy_top = 60;
			enemy_bottom = 990;

			var cruiser = loaded.LoadTexture("art\\ships\\cruiser");
            var cruiser_damaged = loaded.LoadTexture("art\\ships\\cruiser_damaged");

			// Two cruiser textures are passed in, one intact and one damaged, and all three ships
			// share them. Each cruiser's coordinates match the top-left corner of a build
			// rectangle below.
			scoring_zones.Add(new Cruiser(loaded, cruiser, cruiser_damaged, 900, 330));
            scoring_zones.Add(new Cruiser(loaded, cruiser, cruiser_damaged, 1140, 450));
            scoring_zones.Add(new Cruiser(loaded, cruiser, cruiser_damaged, 690, 540));
			// Each build zone is 150 wide by 210 high and sits over one cruiser. For example, the
			// first covers x 900 to 1050 and y 330 to 540.
			var build_zones = new List<Rectangle> { 
				new Rectangle(900, 330, 150, 210),
                new Rectangle(1140, 450, 150, 210),
                new Rectangle(690, 540, 150, 210)};
			// Summed only after all three cruisers have been added, so the maximum health covers
			// every ship on the level.
			max_health = (int)scoring_zones.Sum(zone => zone.health);

			// These are the only five tower types the build panel is given for this level.
			var tower_types = new Type[] 
			{ 
				typeof(PulseTower),
				typeof(RadarTower),
				typeof(FrictionTower),
				typeof(LaserTower),
                typeof(GatlingTower)
			};

			// Each tower type above gets an integer level. Pulse and Friction get 2, and the other
			// three get 1.
			tower_levels = new Dictionary<Type, int>();
			tower_levels.Add(typeof(PulseTower), 2);
			tower_levels.Add(typeof(RadarTower), 1);
			tower_levels.Add(typeof(FrictionTower), 2);
			tower_levels.Add(typeof(LaserTower), 1);
            tower_levels.Add(typeof(GatlingTower), 1);

			// These four special powers are the ones handed to the Special panel.
			var special_types = new Type[]
            {
                typeof(Bomb),
                typeof(Supercharge),
                typeof(Shield),
                typeof(Heal)
            };

            // The same BottomBar instance goes to Build, Upgrade and Special, so all three panels
            // draw into one shared bar.
            var bottom_bar = new BottomBar(this.loaded);
			// Build receives the cruiser rectangles as the only places towers may go, plus the
			// starting screen position.
			build = new Build(this.loaded, build_zones, tower_types, bottom_bar, screen_pos);
			upgrade = new Upgrade(this.loaded, bottom_bar);
			special = new Special(this.loaded, special_types, bottom_bar, screen_pos);
            // The type of the level that follows this one.
            next_level = typeof(Level5);

			// Five time values, one for each of the five waves added below. The first wave gets 15
			// and the rest get 10.
			wave_times = new List<int>{ 15, 10, 10, 10, 10 };
            // Each wave is a list of slots, and each slot lists the enemy types it holds. An empty
            // slot holds no enemy, which leaves a gap between spawns. This first wave has nine
            // slots, three of them empty.
            waves.Add(new List<List<Type>>()
            {
                new List<Type>
                {
                    typeof(Gnat)
                },
                new List<Type>{},
                new List<Type>{},
                new List<Type>
                {
                    typeof(Lemming)
                },
                new List<Type>{},
                new List<Type>
                {
                    typeof(Lemming)
                },
                new List<Type>
                {
                    typeof(Roadrunner)
                },
                new List<Type>
                {
                    typeof(Lemming)
                },
                new List<Type>
                {
                    typeof(Gnat)
                }
            });

            // The second wave also has nine slots and brings in Eel and Muskrat.
            waves.Add(new List<List<Type>>()
            {
                new List<Type>
                {
                    typeof(Eel)
                },
                new List<Type>
                {
                    typeof(Lemming)
                },
                new List<Type>
                {
                    typeof(Muskrat)
                },
                new List<Type>{},
                new List<Type>
                {
                    typeof(Muskrat)
                },
                new List<Type>
                {
                    typeof(Gnat)
                },
                new List<Type>
                {
                    typeof(Roadrunner)
                },
                new List<Type>
                {
                    typeof(Gnat)
                },
                new List<Type>
                {
                    typeof(Lemming)
                }
            });

            // The third wave fills all nine slots and ends on a Tortoise.
            waves.Add(new List<List<Type>>()
            {
                new List<Type>
                {
                    typeof(Muskrat)
                },
                new List<Type>
                {
                    typeof(Muskrat)
                },
                new List<Type>
                {
                    typeof(Porcupine)
                },
                new List<Type>
                {
                    typeof(Lemming)
                },
                new List<Type>
                {
                    typeof(Lemming)
                },
                new List<Type>
                {
                    typeof(Gnat)
                },
                new List<Type>
                {
                    typeof(Gnat)
                },
                new List<Type>
                {
                    typeof(Lemming)
                },
                new List<Type>
                {
                    typeof(Tortoise)
                }
            });

            // The fourth wave has ten slots. It opens with a Tortoise, and its ninth slot holds
            // two enemies together.
            waves.Add(new List<List<Type>>()
            {
                new List<Type>
                {
                    typeof(Tortoise)
                },
                new List<Type>
                {
                    typeof(Muskrat)
                },
                new List<Type>
                {
                    typeof(Lemming)
                },
                new List<Type>
                {
                    typeof(Gnat)
                },
                new List<Type>
                {
                    typeof(Gnat)
                },
                new List<Type>
                {
                    typeof(Lemming)
                },
                new List<Type>
                {
                    typeof(Gnat)
                },
                new List<Type>
                {
                    typeof(Roadrunner)
                },
                new List<Type>
                {
                    typeof(Muskrat), 
                    typeof(Eel) 
                },
                new List<Type>
                {
                    typeof(Muskrat)
                }
            });

            // The fifth and final wave has twelve slots, with one empty slot and four slots that
            // each hold a pair of enemies.
            waves.Add(new List<List<Type>>()
            {
                new List<Type>
                {
                    typeof(Gnat)
                },
                new List<Type>
                {
                    typeof(Porcupine)
                },
                new List<Type>
                {
                    typeof(Gnat)
                },
                new List<Type>
                {
                    typeof(Lemming)
                },
                new List<Type>
                { 
                },
                new List<Type>
                {
                    typeof(Eel)
                },
                new List<Type>
                {
                    typeof(Porcupine),
                    typeof(Muskrat)
                },
                new List<Type>
                {
                    typeof(Lemming),
                    typeof(Gnat)
                },
                new List<Type>
                {
                    typeof(Muskrat)
                },
                new List<Type>
                {
                    typeof(Muskrat)
                },
                new List<Type>
                {
                    typeof(Eel),
                    typeof(Roadrunner)
                },
                new List<Type>
                {
                    typeof(Eel),
                    typeof(Porcupine)
                }
            });
        }
    }
}
