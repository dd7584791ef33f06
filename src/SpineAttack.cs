/*
 * An invisible enemy attack on a tower that lasts one second of Update time. It ends early if the
 * tower or the enemy goes inactive. ExtraAttack deals full power to every other active tower whose
 * center lies within the enemy's range of the enemy's center.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace xna {
	public class SpineAttack : Attack {
		protected Enemy enemy;
		protected float elapsed = 0;
		protected float duration = 1.0f;

		///Init///
		public SpineAttack(Utils.LoadedContent loaded, Enemy enemy, Tower tower) : base(loaded, enemy, tower) {
			this.enemy = enemy;
		}

		///Update///
		public override List<Explosion> Update(float elapsed, List<Enemy> enemies, List<Tower> towers) {
			this.elapsed += elapsed;
			return base.Update(elapsed, enemies, towers);
		}

		///Draw///
		public override void Draw(Vector2 screen_pos) {

		}

		///Complete///
		public override bool Complete() {
			if(elapsed >= duration || !target.active || !enemy.active) {
				return true;
			}
			return false;
		}

		///Extra Attack///
		public override List<Explosion> ExtraAttack(List<Enemy> enemies, List<Tower> towers) {
			List<Explosion> explosions = new List<Explosion>();
			foreach(Tower tower in towers) {
				// Range and center are read from the enemy when ExtraAttack runs, not when the
				// attack was made.
				if(tower.active && Vector2.Distance(tower.center, enemy.center) < enemy.range) {
					if(tower != target) {
						Explosion explosion = tower.Damage(power);
						if(explosion != null) {
							explosions.Add(explosion);
						}
					}
				}
			}
			return explosions;
		}

	}
}
