/*
 * Defines a 30-second support power costing 100 with a 40-unit aura and a protection value of 0.9.
 * It attaches to towers through SupportPower's inclusive range check and only changes drawing,
 * showing the aura while active and the icon otherwise.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace xna
{
	public class Shield : SupportPower
	{
		public override int range {
			get {
				return 40;
			}
		}
		public override int cost {
			get {
				return 100;
			}
		}
		public override float duration {
			get {
				return 30f;
			}
		}
		public override float protection {
			get {
				return 0.9f;
			}
		}
		public override string name {
			get {
				return "Shield";
			}
		}

		public Shield (Utils.LoadedContent loaded, float x, float y) :
				base (loaded, loaded.shield, loaded.shield_sound, x, y)
		{
			particle_system = new Effects.ShieldAura (loaded, center, range);
		}

		public override void Draw(Vector2 screen_pos) {
			if(active) {
				particle_system.Draw(screen_pos);
			} else {
				base.Draw(screen_pos);
			}
		}
	}
}
