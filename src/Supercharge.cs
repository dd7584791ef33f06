/*
 * Defines a 20-second support power costing 150 with a 40-unit aura. When it attaches to a tower
 * within range, it raises that tower's health once by stat_increase times the tower's health stat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace xna
{
	public class Supercharge : SupportPower
	{
		public override int range {
			get {
				return 40;
			}
		}
		public override int cost {
			get {
				return 150;
			}
		}
		public override float duration {
			get {
				return 20f;
			}
		}
		public override float stat_increase {
			get {
				return 1f;
			}
		}
		public override string name {
			get {
				return "Supercharge";
			}
		}

		public Supercharge (Utils.LoadedContent loaded, float x, float y) :
				base (loaded, loaded.supercharge, loaded.supercharge_sound, x, y)
		{
			particle_system = new Effects.SuperchargeAura (loaded, center, range);
		}

		public override void Draw(Vector2 screen_pos) {
			if(active) {
				particle_system.Draw(screen_pos);
			} else {
				base.Draw(screen_pos);
			}
		}

		/// <summary>
		/// The Contains check means each tower gets the boost only once per Supercharge instance.
		/// For example, with a health stat of 200 and stat_increase 1, health rises by 200 on the
		/// first call that finds the tower within 40 units, including exactly 40, and never again.
		/// </summary>
		public override void Support (List<Tower> towers) {
			foreach (var tower in towers) {
				if (!tower.support_powers.Contains (this)) {
					if (Vector2.Distance (center, tower.center) <= range) {
						tower.support_powers.Add (this);
						tower.health += stat_increase * tower.StatLookup ("health");
					}
				}
			}
		}
	}
}
