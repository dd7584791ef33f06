/*
 * Moves an animated orb in a straight line from an enemy toward a tower's center at a fixed 120
 * units per second, aiming once at construction. Each Update advances the position and the
 * animation frame, then hands off to the ProjectileAttack base update. Complete ends the shot when
 * it reaches its target or, if the target has gone inactive, when it leaves the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace xna {
	public class EnergyOrbAttack : ProjectileAttack {
		public static float constant_speed = 120;
		protected Utils.AnimatedTexture animation;

		public EnergyOrbAttack(Utils.LoadedContent loaded, Enemy enemy, Tower tower) : base(loaded, loaded.pulse_attack, enemy, tower) {
			animation = new Utils.AnimatedTexture(1, 0);
			animation.Load(loaded.energy_orb_attack, 20, 20, 30, true);
			animation.Play();

			Vector2 target_center = tower.center;
			float distance = Vector2.Distance(center, target_center);
			Vector2 target_direction = (target_center - center);
			Vector2 unit_target_direction = target_direction / distance;
			// Dividing by the distance gives a unit vector; e.g. a tower 300 right and 400 down
			// (distance 500) gives (0.6, 0.8) and a speed of (72, 96).
			speed = unit_target_direction * constant_speed;
		}

		///Update///
		public override List<Explosion> Update(float elapsed, List<Enemy> enemies, List<Tower> towers) {
			pos += speed * elapsed;
			animation.UpdateFrame(elapsed);
			return base.Update(elapsed, enemies, towers);
		}

		///Draw///
		public override void Draw(Vector2 screen_pos) {
			animation.DrawFrame(loaded.sprite_batch, pos - screen_pos);
		}

		///Complete///
		public override bool Complete() {
			if(target.active) {
				if(Vector2.Distance(target.center, center) < grid_size/2) {
					animation.Stop();
					return true;
				}
				return false;
			}
			else {
				if(!screen_rect.Contains((int)pos.X, (int)pos.Y)) {
					animation.Stop();
					return true;
				}
				return false;
			}
		}
	}
}
