/*
 * A straight-line shot from a PulseTower, aimed once at the tower's predicted point and moving at
 * 240 units per second. It stays invisible until it has travelled farther than the turret size
 * from its start. Complete ends it near a live target or, once the target is inactive, when it
 * leaves the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace xna {
	public class PulseAttack : ProjectileAttack {
		public static float constant_speed = 240;

		protected Vector2 start_pos;
		protected float turret_size;
		protected override string imageString {
			get { return "pulse"; }
		}

		///Init///
		public PulseAttack(Utils.LoadedContent loaded, PulseTower tower, Enemy target) : base(loaded, loaded.pulse_attack, tower, target) {
			start_pos = pos;
			turret_size = tower.turret_size;
			Vector2 predict = tower.predicted;

			// The heading is set only here, so the shot doesn't follow the target after firing.
			Vector2 target_direction = predict - center;
			float distance = Vector2.Distance(center, predict);
			Vector2 unit_target_direction = target_direction / distance;
			speed = unit_target_direction * constant_speed;
		}

		///Update///
		public override List<Explosion> Update(float elapsed, List<Enemy> enemies, List<Tower> towers) {
			// Position advances even while hidden; only drawing waits for drawable.
			pos += speed * elapsed;
			if(!drawable) {
				if(Vector2.Distance(pos, start_pos) > turret_size) {
					drawable = true;
				}
			}
			return base.Update(elapsed, enemies, towers);
		}

		///Draw///
		public override void Draw(Vector2 screen_pos) {
			if(drawable) {
				loaded.sprite_batch.Draw(image, pos - screen_pos, Color.White);
			}
		}

		///Complete///
		public override bool Complete() {
			if(target.active) {
				if(Vector2.Distance(target.center, center) < grid_size/2) {
					return true;
				}
				return false;
			}
			else {
				if(!screen_rect.Contains(new Point((int)pos.X, (int)pos.Y))) {
					return true;
				}
				return false;
			}
		}
	}
}
