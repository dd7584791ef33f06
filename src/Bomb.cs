/*
 * Defines an area power costing 300 that stays active for one second. While active it shows an
 * explosion particle effect, and its Damage hits every enemy whose center lies within 100 units of
 * the bomb's center.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace xna
{
	public class Bomb : Power
	{
		public override int range {
			get {
				return 100;
			}
		}
		public override int power {
			get {
				return 400;
			}
		}
		public override int cost {
			get {
				return 300;
			}
		}
		public override float duration {
			get {
				return 1f;
			}
		}
		public override string name {
			get {
				return "Bomb";
			}
		}

		public Bomb (Utils.LoadedContent loaded, float x, float y) :
				base (loaded, loaded.bomb, loaded.bomb_sound, x, y)
		{
			// The particle system is placed at center, which relies on pos and the image size
			// already set by the base constructor.
			particle_system = new Effects.ExplosionParticles (loaded, center, range);
		}

		public override void Draw(Vector2 screen_pos) {
			if(active) {
				particle_system.Draw(screen_pos);
			} else {
				base.Draw(screen_pos);
			}
		}

		public override List<Explosion> Damage (List<Enemy> enemies) {
			var explosions = new List<Explosion>();

			foreach (var enemy in enemies) {
				// The comparison is strict, so an enemy exactly 100 units away is missed; null
				// results from Damage are dropped from the list.
				if (Vector2.Distance (enemy.center, center) < range) {
					var explosion = enemy.Damage (power);
					if (explosion != null) {
						explosions.Add (explosion);
					}
				}
			}

			return explosions;
		}
	}
}
