/*
 * Starts a sub level. A fresh pick builds a new setup: a 2000 ammo bank, five monolith scoring
 * zones sharing two textures, maximum health equal to their combined health, and no towers. The
 * overload rebuilds the level from a saved bank, zones, health and towers. Both find the level's
 * constructor by reflection and pass false for a new game and true when loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Utils;

namespace xna {
	///Sub Level///
	public class SubLevelMenuItem : MenuItem {
		/// <summary>
		/// No menu type is stored, so SelectMenu on this item returns null.
		/// </summary>
		public SubLevelMenuItem(Utils.LoadedContent loaded, string text, float x, float y, Type level, bool locked = false) : base(loaded, text, x, y, null, level, locked) {
		}

		///Level///
		override public Level SelectLevel() {
			MediaPlayer.Stop();

			//Ammo Bank
			int bank = 2000;

			//Monoliths
			Texture2D nominal = loaded.LoadTexture(@"art\ships\monolith");
			Texture2D destroyed = loaded.LoadTexture(@"art\ships\monolith_damaged");

			List<ScoringZone> scoring_zones = new List<ScoringZone>() {
				new Monolith(loaded, nominal, destroyed, 600, 330, false),
				new Monolith(loaded, nominal, destroyed, 900, 330, false),
				new Monolith(loaded, nominal, destroyed, 600, 570, false),
				new Monolith(loaded, nominal, destroyed, 900, 570, false),
				new Monolith(loaded, nominal, destroyed, 1200, 450, false),
			};

			//Health
			int max_health = (int)scoring_zones.Sum(zone => zone.health);

			// The level type needs a public constructor with exactly this parameter list, or
			// GetConstructor returns null and Invoke fails.
			Type[] levelConstructorTypes = {typeof(Utils.LoadedContent), typeof(int), typeof(List<ScoringZone>), typeof(int), typeof(List<Tower>), typeof(bool)};
			ConstructorInfo cons = level.GetConstructor(levelConstructorTypes);
			var param = new object[] {loaded, bank, scoring_zones, max_health, new List<Tower>(), false};
			return (Level) cons.Invoke(param);
		}

		///Load Save///
		override public Level SelectLevel(int bank, System.Collections.Generic.List<ScoringZone> scoring_zones, int max_health, System.Collections.Generic.List<Tower> towers) {
			// Unlike the fresh pick, this path doesn't stop MediaPlayer before building the level.
			Type[] levelConstructorTypes = {typeof(Utils.LoadedContent), typeof(int), typeof(List<ScoringZone>), typeof(int), typeof(List<Tower>), typeof(bool)};
			ConstructorInfo cons = level.GetConstructor(levelConstructorTypes);
			var param = new object[] {loaded, bank, scoring_zones, max_health, towers, true};
			return (Level) cons.Invoke(param);
		}
	}
}
