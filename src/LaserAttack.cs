/*
 * Deals a beam's power to its target in chunks over 0.9 seconds while drawing a line between the
 * source and target centers. When Complete first holds, Update deals whatever power remains. A
 * beam that runs its full time therefore deals exactly power in total. If either end goes
 * inactive, the attack is switched off and undealt damage is dropped.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace xna {
	public class LaserAttack : Attack {
		protected float power_fraction;
		protected float elapsed = 0;
		protected float duration = 0.9f;
		protected float interval = 0.1f;
		protected float interval_elapsed = 0;
		protected float damage_applied = 0;
		protected Color color = new Color(1, 0.375f, 0) * 0.63f;

		public LaserAttack(Utils.LoadedContent loaded, Fighter source, Fighter target) : base(loaded, source, target) {
			// E.g. power 90 gives 90 * 0.1 / 0.9 = 10 per tick.
			power_fraction = power * interval / duration;
		}

		///Update////
		public override List<Explosion> Update(float elapsed, List<Enemy> enemies, List<Tower> towers) {
			this.elapsed += elapsed;

			List<Explosion> new_explosions = new List<Explosion>();
			if(target.active && source.active) {
				Explosion explosion = null;
				if(Complete()) { //ensure remaining damage is applied
					float remaining_damage = power - damage_applied;
					explosion = target.Damage(remaining_damage);
					active = false;
				}
				else if(interval_elapsed >= interval) {
					float updated_damage_applied = damage_applied + power_fraction;
					// Strict less-than holds back the chunk that would reach power; with power 90,
					// after 80 the ninth chunk is skipped and the completion branch deals the last
					// 10.
					if(updated_damage_applied < power) {
						explosion = target.Damage(power_fraction);
						damage_applied = updated_damage_applied;
					}
					// The timer resets even when a chunk is withheld, and the frame that triggers
					// a tick adds no time, so ticks land slightly later than every 0.1 s.
					interval_elapsed = 0;
				}
				else {
					interval_elapsed += elapsed;
				}

				if(explosion != null) {
					new_explosions.Add(explosion);
				}
			}
			else { //mark attack to be removed since source or target no longer active
				active = false;
			}

			return new_explosions;
		}

		///Draw///
		public override void Draw(Vector2 screen_pos) {
			Utils.DrawUtils.DrawLine(loaded, source.center - screen_pos, target.center - screen_pos, color, 3);
		}

		///Complete///
		public override bool Complete() {
			if(elapsed >= duration || !target.active || !source.active) {
				return true;
			}
			return false;
		}
	}
}
