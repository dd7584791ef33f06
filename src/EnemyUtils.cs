/*
 * Creates an enemy of any concrete type by reflection, through the constructor taking
 * LoadedContent, an x and a y float, and a zone list. Every type passed in must declare exactly
 * that constructor.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
	public static class EnemyUtils {
		public static Type[] constructor_types = {typeof(LoadedContent), typeof(float), typeof(float), typeof(List<ScoringZone>)};

		public static Enemy GetEnemy(Type type, LoadedContent loaded, float x, float y, List<ScoringZone> scoring_zones) {
			System.Reflection.ConstructorInfo ctor = type.GetConstructor(constructor_types);
			object [] args = {loaded, x, y, scoring_zones};
			return (Enemy)ctor.Invoke(args);
		}
	}
}
