/*
 * A homing missile fired from a MissileTower. While hidden it only counts time. Once drawable,
 * each Update re-aims at the target's current center at 200 units per second and turns the sprite
 * to match. When Complete holds, Update adds a third-scale small explosion with no fighter.
 * ExtraAttack plays the impact sound and deals falling-off splash damage to other enemies nearby.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
	public class MissileAttack : ProjectileAttack {
		public static float constant_speed = 200;

		protected float rotation;
		protected float elapsed;
		protected float time_to_clear = 0;
		protected float splash_range = 120;

		protected SoundEffect impact_sound;
		protected override string imageString {
			get { return "missile"; }
		}

		public MissileAttack(Utils.LoadedContent loaded, MissileTower tower, Enemy target) : base(loaded, loaded.missile_attack, tower, target) {
			elapsed = 0;
			rotation = tower.rotation;
			impact_sound = loaded.missile_impact_sound;

			int delta_small = 0;
			int delta_big = 30;
			// Starts 30 units ahead along the facing; exact float comparisons mean only 0, half_pi
			// and pi pick the first three branches, and every other rotation shifts up by 30.
			if(rotation == 0) {
				pos.X += delta_big;
				pos.Y += delta_small;
			}
			else if(rotation == Constants.half_pi) {
				pos.X -= delta_small;
				pos.Y += delta_big;
			}
			else if(rotation == Constants.pi) {
				pos.X -= delta_big;
				pos.Y -= delta_small;
			}
			else {
				pos.X += delta_small;
				pos.Y -= delta_big;
			}
		}

		///Update///
		public override List<Explosion> Update(float elapsed, List<Enemy> enemies, List<Tower> towers) {
			if(drawable) {
				float distance = Vector2.Distance(center, target.center);
				Vector2 target_direction = (target.center - center);
				Vector2 unit_target_direction = target_direction / distance;
				speed = unit_target_direction * constant_speed;
				pos += speed * elapsed;

				rotation = MathUtils.FindRotation(target.center, center);
			}
			else {
				this.elapsed += elapsed;
				// With time_to_clear at 0, any positive frame time makes it drawable on the first
				// Update, and movement begins the frame after.
				if(this.elapsed > time_to_clear) {
					drawable = true;
				}
			}

			List<Explosion> explosions = base.Update(elapsed, enemies, towers);
			if(Complete()) {
				Explosion explosion = ExplosionUtils.GetSmallExplosion(loaded, target, target.speed);
				if(explosion != null) {
					explosion.fighter = null;
					explosion.SetScale(1f/3f);
					explosions.Add(explosion);
				}
			}

			return explosions;
		}

		///Draw///
		public override void Draw(Vector2 screen_pos) {
			loaded.sprite_batch.Draw(image, center - screen_pos, null, Color.White, rotation, relative_center, 1, SpriteEffects.None, 0);
		}

		///Complete///
		public override bool Complete() {
			float distance = Vector2.Distance(center, target.center);
			// Done within half a grid cell of the target, or as soon as the target is inactive
			// wherever the missile is.
			if(distance < grid_size/2 || !target.active) {
				return true;
			}
			return false;
		}

		///Extra Attack///
		public override List<Explosion> ExtraAttack(List<Enemy> enemies, List<Tower> towers) {
			List<Explosion> explosions = new List<Explosion>();
			loaded.sound_utils.Play(impact_sound);
			foreach(Enemy enemy in enemies) {
				// Only enemies whose pos.X is left of the screen width are hit, and the direct
				// target is skipped.
				if(enemy.active && enemy.pos.X < screen_rect.Width) {
					float distance = Vector2.Distance(center, enemy.center);
					if(enemy != target && distance < splash_range) {
						// Damage falls linearly with distance, e.g. power 100 at 30 units gives
						// 100 * (1 - 30/120) = 75; at 120 or more nothing is dealt.
						float applied_damage = power*(1 - distance/splash_range);
						Explosion explosion = enemy.Damage(applied_damage);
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
