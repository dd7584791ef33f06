/*
 * An area pulse from a tower. A SolarAura effect is centered 15 units below the tower's center
 * with the tower's range. The attack lasts as long as the effect's own duration. ExtraAttack deals
 * full power, with no falloff, to each active enemy within range of that point other than the
 * primary target.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace xna {
	public class SolarAttack : Attack {
		protected Tower tower;
		protected int range;
		protected Vector2 pos;
		protected float duration;
		protected float elapsed = 0;
		protected Effects.SolarAura particle_system;

		///Init///
		public SolarAttack(Utils.LoadedContent loaded, Tower tower, Enemy target) : base(loaded, tower, target) {
			this.tower = tower;
			Vector2 offset = tower.center;
			offset.Y += 15; //to better align with body
			pos = offset;
			range = tower.range;
			particle_system = new Effects.SolarAura(loaded, pos, range);
			// The duration is copied from the particle system, so the attack ends when its
			// effect's time is up.
			duration = particle_system.duration;
		}

		///Update///
		public override List<Explosion> Update(float elapsed, List<Enemy> enemies, List<Tower> towers) {
			this.elapsed += elapsed;
			particle_system.Update(elapsed);
			return base.Update(elapsed, enemies, towers);
		}

		///Draw///
		public override void Draw(Vector2 screen_pos) {
			particle_system.Draw(screen_pos);
		}

		///Complete///
		public override bool Complete() {
			return elapsed >= duration;
		}

		///Extra Attack///
		public override List<Explosion> ExtraAttack(List<Enemy> enemies, List<Tower> towers) {
			List<Explosion> explosions = new List<Explosion>();
			foreach(Enemy enemy in enemies) {
				// Distance is measured from the shifted pos, not from the tower's center.
				if(enemy.active && Vector2.Distance(pos, enemy.center) < range) {
					if(enemy != target) {
						Explosion explosion = enemy.Damage(power);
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
