/*
 * Defines a 10-second support power costing 100 with a 50-unit aura that heals a tower by 10 on
 * each healing tick, capped at the tower's max health.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace xna
{
	public class Heal : SupportPower
	{
		public override int range {
			get {
				return 50;
			}
		}
		public override int cost {
			get {
				return 100;
			}
		}
		public override float duration {
			get {
				return 10f;
			}
		}
		public override int healing {
			get {
				return 10;
			}
		}
		public override string name {
			get {
				return "Heal";
			}
		}

		protected float effect_delay = 1f;
		protected float effect_elapsed = 0f;
		protected bool apply_effect = false;

		public Heal (Utils.LoadedContent loaded, float x, float y) :
				base (loaded, loaded.heal, loaded.heal_sound, x, y)
		{
			particle_system = new Effects.HealAura (loaded, center, range);
		}

		/// <summary>
		/// apply_effect is true only on the update after effect_elapsed has reached effect_delay,
		/// which also resets the counter. At 1/60 s frames the counter passes 1 after roughly 60
		/// updates, so healing fires about once a second.
		/// </summary>
		public override void Update(float elapsed) {
			if (effect_elapsed >= effect_delay) {
				apply_effect = true;
				effect_elapsed = 0f;
			} else {
				apply_effect = false;
				effect_elapsed += elapsed;
			}

			base.Update (elapsed);		
		}

		public override void Draw(Vector2 screen_pos) {
			if(active) {
				particle_system.Draw(screen_pos);
			} else {
				base.Draw(screen_pos);
			}
		}

		public override void Apply (Tower tower) {
			if (apply_effect) {
				// Health only changes on ticks flagged by Update; on other calls Apply does
				// nothing.
				tower.health += healing;
				if (tower.health > tower.max_health) {
					tower.health = tower.max_health;
				}
			}
		}
	}
}
