/*
 * Defines a screen-wide power costing 400. For 0.2 seconds it covers the whole screen with a
 * half-transparent white overlay, and its Damage hits every enemy passed in with 175 power,
 * without any distance check.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace xna
{
	public class Flush : Power
	{
		public override int range {
			get {
				return 4000;
			}
		}
		public override int power {
			get {
				return 175;
			}
		}
		public override int cost {
			get {
				return 400;
			}
		}
		public override float duration {
			get {
				return 0.2f;
			}
		}
		public override string name {
			get {
				return "Space Flush";
			}
		}

		public Flush (Utils.LoadedContent loaded, float x, float y) :
				base (loaded, loaded.flush, loaded.flush_sound, x, y)
		{
		}

		public override void Draw(Vector2 screen_pos) {
			if(active) {
				// Multiplying by 0.5 scales every channel including alpha, giving a half-strength
				// white flash; once inactive, the base Draw shows the icon.
				var opacity = new Color(1f, 1f, 1f) * 0.5f;
				Utils.DrawUtils.DrawRect(loaded, loaded.screen_rect, opacity, 0, true);
			} else {
				base.Draw(screen_pos);
			}
		}

		public override List<Explosion> Damage (List<Enemy> enemies) {
			var explosions = new List<Explosion>();
			foreach (var enemy in enemies) {
				var explosion = enemy.Damage (power);
				if (explosion != null) {
					explosions.Add (explosion);
				}
			}
			return explosions;
		}
	}
}
