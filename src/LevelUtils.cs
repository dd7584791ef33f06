/*
 * Copies lists of enemies or towers into new lists typed as their shared base Fighter, so one
 * routine can take either kind.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace xna
{
	public static class LevelUtils
	{
		public static List<Fighter> ConvertEnemiesToFighters(List<Enemy> list)
		{
			// Builds a fresh list each call, leaving the input list unchanged.
			var enemies = new List<Fighter>();
			foreach (var e in list)
				enemies.Add(e);
			return enemies;
		}

		public static List<Fighter> ConvertTowersToFighters(List<Tower> list)
		{
			var fighters = new List<Fighter>();
			foreach (var f in list)
				fighters.Add(f);
			return fighters;
		}
	}
}
