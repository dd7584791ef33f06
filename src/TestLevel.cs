/*
 * Sets up a fixed test level entirely in the constructor by filling fields of the base Level:
 * money, background, bounds, camera and cursor, one scoring zone, the enemy band, build zones,
 * tower and special types, two waves and seven pre-placed towers. The two overridden properties
 * return the level_01 setup and battle keys.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

using Utils;

namespace xna
{
	public class TestLevel : Level
	{
		protected override string setupString {
			get { return "level_01_setup"; }
		}

		protected override string battleString {
			get { return "level_01_battle"; }
		}

		public TestLevel(LoadedContent loaded, bool skip_intro)
			: base(loaded, true)
		{
			bank = 100000;
			// Right-aligns the "$100000" text against the current X, so its width decides where it
			// starts.
			bank_pos.X = DrawUtils.RightAlignText(loaded.normal_font, "$" + bank, bank_pos.X);

			backgrounds.Add(loaded.LoadTexture(@"art\levels\level_01"));

			name = "Test Level";
			show_new_text = false;

			level_rect = new Rectangle(0, 0, 2016, 1134);

			screen_pos = new Vector2(410, 220);
			// The cursor starts offset from the camera, at (1010, 550).
			cursor_pos = screen_pos + new Vector2(600, 330);

			scoring_zones.Add(new ScoringZone(loaded, null, 0, 0, 960, 900, 1000));

			enemy_top = 330;
			enemy_bottom = 570;

			var build_zones = new List<Rectangle>();
			build_zones.Add(new Rectangle(1200, 330, 360, 240));
			build_zones.Add(new Rectangle(1200, 570, 810, 240));//center
			build_zones.Add(new Rectangle(1200, 870, 810, 270));//bottom

			// Sums every zone's health, so adding zones raises the cap.
			max_health = (int)scoring_zones.Sum(zone => zone.health);

			// These seven types go to Build in this order.
			var tower_types = new Type[] {
				typeof(PulseTower), typeof(RadarTower), typeof(FrictionTower),
				typeof(LaserTower), typeof(GatlingTower), typeof(MissileTower), typeof(SolarTower) };

			// Holds one integer per tower type, covering the same seven types as tower_types.
			tower_levels = new Dictionary<Type, int>() {
				{ typeof(PulseTower), 4 },
				{ typeof(RadarTower), 2 },
				{ typeof(FrictionTower), 2 },
				{ typeof(LaserTower), 4 },
				{ typeof(GatlingTower), 4 },
				{ typeof(MissileTower), 4 },
				{ typeof(SolarTower), 2 },
			};

			var special_types = new Type[] {
				typeof(Bomb), typeof(Supercharge), typeof(Shield), typeof(Heal), typeof(Flush) };

			var bottom_bar = new BottomBar(this.loaded);

			build = new Build(this.loaded, build_zones, tower_types, bottom_bar, screen_pos);
			upgrade = new Upgrade(this.loaded, bottom_bar);
			special = new Special(this.loaded, special_types, bottom_bar, screen_pos);

			// Points next_level at this same class.
			next_level = typeof(TestLevel);

			// Holds two entries, one for each wave added below.
			wave_times = new List<int>() { 30, 30 };

			// The first wave has eight groups, each holding a single enemy type.
			waves.Add(
				new List<List<Type>>() {
					new List<Type>() { typeof(Gnat) },
					new List<Type>() { typeof(Lemming) },
					new List<Type>() { typeof(Muskrat) },
					new List<Type>() { typeof(Roadrunner) },
					new List<Type>() { typeof(Tortoise) },
					new List<Type>() { typeof(Eel) },
					new List<Type>() { typeof(Porcupine) },
					new List<Type>() { typeof(Spider) },
				});
			waves.Add(
				new List<List<Type>>() {
					new List<Type>() { typeof(Gnat) },
					new List<Type>() { typeof(Gnat) },
				});

			// Each tower is placed relative to screen_pos; this laser sits at (1010, 460).
			towers.Add(new LaserTower(this.loaded, screen_pos.X + 600, screen_pos.Y + 240));
			towers.Add(new PulseTower(this.loaded, screen_pos.X + 810, screen_pos.Y + 450));
			towers.Add(new MissileTower(this.loaded, screen_pos.X + 990, screen_pos.Y + 240));
			towers.Add(new GatlingTower(this.loaded, screen_pos.X + 1140, screen_pos.Y + 150));
			towers.Add(new SolarTower(this.loaded, screen_pos.X + 720, screen_pos.Y + 180));
			var radar = new RadarTower(this.loaded, screen_pos.X + 900, screen_pos.Y + 300);
			towers.Add(radar);
			var friction = new FrictionTower(this.loaded, screen_pos.X + 1140, screen_pos.Y + 270);
			towers.Add(friction);
			// Called only after all seven towers are in the list, so the friction tower is
			// included in what the radar sees.
			radar.Support(towers, false);
		}
	}
}
