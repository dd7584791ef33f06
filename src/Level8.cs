/*
 * Sets up the eighth level by filling in state inherited from Level inside one constructor. It
 * sets the starting bank, the intro art and text, two mothership images, three Monolith scoring
 * zones with matching build rectangles, the tower and special types on offer, and six enemy waves.
 * The base constructor runs first, so the collections added to here (backgrounds, scoring_zones,
 * waves) already exist. Several assignments read earlier ones: bank_pos uses bank, extra_pos
 * copies extra_origin, extra_target copies extra_pos, and max_health sums scoring_zones.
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


namespace xna {
	public class Level8 : Level {
		/// <summary>
		/// Overrides of base-class names that select this level's setup and battle data by the
		/// level number.
		/// </summary>
		protected override string setupString { get { return "level_08_setup"; } }
		protected override string battleString { get { return "level_08_battle"; } }

		public Level8(LoadedContent loaded, bool skip_intro) : base(loaded, skip_intro) {
			level = 8;

			// bank must be set before the next line, because the right-aligned X is measured from
			// the rendered width of "$2000", five characters wide in normal_font.
			bank = 2000;
			bank_pos.X = DrawUtils.RightAlignText(loaded.normal_font, "$" + bank, bank_pos.X);

			backgrounds.Add(loaded.LoadTexture(@"art\levels\level_08"));
			intro_image = loaded.LoadTexture(@"art\levels\level_08_intro");

			// The three intro lines pair by index with the three positions below.
			intro_text = new List<string>() {
				"The rescued Monolith joins your fleet.",
				"It reports that there are two other Monoliths nearby, under duress.",
				"You go to investigate.",
			};
			// Each line sits 10 pixels in from the title-safe left edge, spaced 50 pixels apart
			// from Y 510.
			intro_text_pos = new List<Vector2>() {
				new Vector2(this.loaded.title_safe.Left+10, 510),
				new Vector2(this.loaded.title_safe.Left+10, 560),
				new Vector2(this.loaded.title_safe.Left+10, 610),
			};

			name = "Level 8: Double Mothership Attack";
			// When loaded.level is 8 or lower the upgrade notice is shown; at 9 or higher it is
			// hidden.
			if(this.loaded.level <= this.level) {
				new_text = "New Upgrades Available!";
			} else {
				show_new_text = false;
			}

			Texture2D mothership = loaded.LoadTexture(@"art\enemies\mothership");
			// The same texture is drawn twice, and every extra_* list is parallel by index: index
			// 0 has origin Y 90 and index 1 has origin Y 570, both at X 1500.
			extra_images = new List<Texture2D>() { mothership, mothership };
			extra_origin = new List<Vector2>() { new Vector2(1500, +90), new Vector2(1500, +570) };
			// Positions and targets start equal to the origins, and speeds start at zero.
			extra_pos = new List<Vector2>() { new Vector2(extra_origin[0].X, extra_origin[0].Y), new Vector2(extra_origin[1].X, extra_origin[1].Y) };
			extra_target = new List<Vector2>() { new Vector2(extra_pos[0].X, extra_pos[0].Y), new Vector2(extra_pos[1].X, extra_pos[1].Y) };
			extra_speed = new List<Vector2>() { Vector2.Zero, Vector2.Zero };
			extra_spread = 60;
			extra_constant_speed = 10;
			
			// The level area is 2016 by 1134 and screen_pos offsets the view into it. The cursor
			// starts at (360,210) + (600,330) = (960,540).
			level_rect = new Rectangle(0, 0, 2016, 1134);
			screen_pos = new Vector2(360, 210);
			cursor_pos = screen_pos + new Vector2(600, 330);

			// Vertical band, from Y 60 to Y 990, given to the base class as enemy_top and
			// enemy_bottom.
			enemy_top = 60;
			enemy_bottom = 990;

			//Monolith

			Texture2D monolith = loaded.LoadTexture(@"art\ships\monolith");
			Texture2D monolith_damaged = loaded.LoadTexture(@"art\ships\monolith_damaged");
			// Each Monolith's coordinates equal the top-left corner of one build rectangle below.
			// The first two stack vertically, since 330 + 240 = 570.
			scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 720, 330, false));
			scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 720, 570, false));
			scoring_zones.Add(new Monolith(loaded, monolith, monolith_damaged, 1050, 450, false));

			List<Rectangle> build_zones = new List<Rectangle>() {
				new Rectangle(720, 330, 180, 240),
				new Rectangle(720, 570, 180, 240),
				new Rectangle(1050, 450, 180, 240)
			};
			// max_health is the combined health of all three Monoliths.
			max_health = (int)scoring_zones.Sum(zone => zone.health); //health must be set after scoring_zones has been filled

			//Build and Upgrade
			tower_levels = new Dictionary<Type, int>() {
				{ typeof(PulseTower), 4 },
				{ typeof(RadarTower), 2 },
				{ typeof(FrictionTower), 2 },
				{ typeof(LaserTower), 4 },
				{ typeof(GatlingTower), 4 },
				{ typeof(MissileTower), 4 },
				{ typeof(SolarTower), 2 },
			};
			// Holds the same seven types as the keys of tower_levels, where each type has a value
			// of either 4 or 2.
			Type[] towers = new Type[] { typeof(PulseTower), typeof(RadarTower), typeof(FrictionTower), typeof(LaserTower), typeof(GatlingTower), typeof(MissileTower), typeof(SolarTower) };
			// Build, Upgrade and Special all receive this single BottomBar instance.
			BottomBar bottom_bar = new BottomBar(this.loaded);
			build = new Build(this.loaded, build_zones, towers, bottom_bar, screen_pos);
			upgrade = new Upgrade(this.loaded, bottom_bar);

			//Special
			Type[] specials = new[] { typeof(Bomb), typeof(Supercharge), typeof(Shield), typeof(Heal), typeof(Flush) };
			// Build and Special both receive screen_pos along with the shared BottomBar.
			special = new Special(this.loaded, specials, bottom_bar, screen_pos);

			//Level Control
			next_level = typeof(Level9);
			// Holds one time per wave, six in all and matching the six waves added at the end: 15
			// for the first wave, then 10 for each of the others.
			wave_times = new List<int>() {
				15, 10, 10, 10, 10, 10,
			};
			// Each wave is a list of groups, and each inner list names the enemy types in one
			// group. wave1 has 12 groups.
			List<List<Type>> wave1 = new List<List<Type>>() {
				new List<Type>() { typeof(Lemming) },
				new List<Type>() { typeof(Spider) },
				new List<Type>() { typeof(Roadrunner) },
				new List<Type>() { typeof(Lemming) },
				new List<Type>() { typeof(Muskrat) },
				new List<Type>() { typeof(Lemming) },
				new List<Type>() { typeof(Spider) },
				new List<Type>() { typeof(Porcupine) },
				new List<Type>() { typeof(Gnat) },
				new List<Type>() { typeof(Roadrunner), typeof(Lemming) },
				new List<Type>() { typeof(Spider) },
				new List<Type>() { typeof(Roadrunner), typeof(Lemming) }
			};
			// wave2 has 12 groups and brings in Eel.
			List<List<Type>> wave2 = new List<List<Type>>() {
				new List<Type>() { typeof(Roadrunner) },
				new List<Type>() { typeof(Roadrunner), typeof(Porcupine) },
				new List<Type>() { typeof(Porcupine) },
				new List<Type>() { typeof(Gnat) },
				new List<Type>() { typeof(Roadrunner) },
				new List<Type>() { typeof(Lemming), typeof(Spider) },
				new List<Type>() { typeof(Eel) },
				new List<Type>() { typeof(Spider) },
				new List<Type>() { typeof(Porcupine) },
				new List<Type>() { typeof(Muskrat) },
				new List<Type>() { typeof(Roadrunner) },
				new List<Type>() { typeof(Porcupine) }
			};
			// wave3 has 12 groups and is the first to include Tortoise.
			List<List<Type>> wave3 = new List<List<Type>>() {
				new List<Type>() { typeof(Tortoise) },
				new List<Type>() { typeof(Muskrat) },
				new List<Type>() { typeof(Muskrat), typeof(Eel) },
				new List<Type>() { typeof(Lemming) },
				new List<Type>() { typeof(Gnat) },
				new List<Type>() { typeof(Porcupine) },
				new List<Type>() { typeof(Spider) },
				new List<Type>() { typeof(Tortoise) },
				new List<Type>() { typeof(Eel) },
				new List<Type>() { typeof(Muskrat), typeof(Eel) },
				new List<Type>() { typeof(Lemming) },
				new List<Type>() { typeof(Gnat) }
			};
			// wave4 has 12 groups, and its largest groups hold three enemies.
			List<List<Type>> wave4 = new List<List<Type>>() {
				new List<Type>() { typeof(Porcupine), typeof(Eel) },
				new List<Type>() { typeof(Muskrat) },
				new List<Type>() { typeof(Spider), typeof(Lemming) },
				new List<Type>() { typeof(Eel) },
				new List<Type>() { typeof(Roadrunner), typeof(Muskrat) },
				new List<Type>() { typeof(Spider) },
				new List<Type>() { typeof(Eel), typeof(Muskrat) },
				new List<Type>() { typeof(Porcupine), typeof(Eel), typeof(Muskrat) },
				new List<Type>() { typeof(Spider) },
				new List<Type>() { typeof(Porcupine), typeof(Eel) },
				new List<Type>() { typeof(Muskrat) },
				new List<Type>() { typeof(Spider), typeof(Lemming), typeof(Tortoise) }
			};
			// wave5 has 13 groups, including a Muskrat pair and three three-enemy groups.
			List<List<Type>> wave5 = new List<List<Type>>() {
				new List<Type>() { typeof(Gnat) },
				new List<Type>() { typeof(Porcupine), typeof(Eel) },
				new List<Type>() { typeof(Spider), typeof(Eel) },
				new List<Type>() { typeof(Lemming) },
				new List<Type>() { typeof(Lemming) },
				new List<Type>() { typeof(Gnat), typeof(Tortoise), typeof(Gnat) },
				new List<Type>() { typeof(Gnat) },
				new List<Type>() { typeof(Roadrunner) },
				new List<Type>() { typeof(Muskrat) },
				new List<Type>() { typeof(Muskrat), typeof(Muskrat) },
				new List<Type>() { typeof(Roadrunner), typeof(Muskrat) },
				new List<Type>() { typeof(Eel), typeof(Muskrat), typeof(Tortoise) },
				new List<Type>() { typeof(Lemming), typeof(Porcupine) }
			};
			// wave6 has 16 groups and repeats types within a group, for example three Roadrunners
			// or three Tortoises.
			List<List<Type>> wave6 = new List<List<Type>>() {
				new List<Type>() { typeof(Roadrunner) },
				new List<Type>() { typeof(Roadrunner), typeof(Roadrunner) },
				new List<Type>() { typeof(Roadrunner), typeof(Roadrunner), typeof(Roadrunner) },
				new List<Type>() { typeof(Gnat), typeof(Gnat), typeof(Gnat) },
				new List<Type>() { typeof(Gnat), typeof(Gnat), typeof(Gnat) },
				new List<Type>() { typeof(Porcupine), typeof(Porcupine) },
				new List<Type>() { typeof(Roadrunner) },
				new List<Type>() { typeof(Spider) },
				new List<Type>() { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) },
				new List<Type>() { typeof(Tortoise), typeof(Tortoise), typeof(Tortoise) },
				new List<Type>() { typeof(Spider), typeof(Spider) },
				new List<Type>() { typeof(Spider), typeof(Spider) },
				new List<Type>() { typeof(Eel), typeof(Eel), typeof(Spider) },
				new List<Type>() { typeof(Eel), typeof(Eel), typeof(Muskrat) },
				new List<Type>() { typeof(Muskrat), typeof(Muskrat) },
				new List<Type>() { typeof(Muskrat), typeof(Spider) }
			};

			// The order of these Add calls sets the order the waves are played in, so wave1 pairs
			// with the first entry of wave_times.
			waves.Add(wave1);
			waves.Add(wave2);
			waves.Add(wave3);
			waves.Add(wave4);
			waves.Add(wave5);
			waves.Add(wave6);
		}
	}
}
