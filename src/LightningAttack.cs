/*
 * Reuses the laser's timed damage but draws a thinner cyan line. The line starts 40 units out from
 * the source along its rotation. That start point is recomputed before every Update, so it follows
 * the source as it turns or moves.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace xna {
	public class LightningAttack : LaserAttack {
		protected Vector2 absolute_origin;
		protected float duration = 0.9f;
		protected float interval = 0.1f;
		protected Color color = new Color(0, 0.85f, 1) * 0.63f;

		///Init///
		public LightningAttack(Utils.LoadedContent loaded, Fighter source, Tower tower) : base(loaded, source, tower) {
			// Set here as well, so a Draw before the first Update already starts at the source's
			// edge rather than at the origin.
			Vector2 offset = Utils.MathUtils.FindComponents(this.source.rotation, 40);
			absolute_origin = this.source.center + offset;
		}

		///Update///
		public override List<Explosion> Update(float elapsed, List<Enemy> enemies, List<Tower> towers) {
			Vector2 offset = Utils.MathUtils.FindComponents(source.rotation, 40);
			absolute_origin = source.center + offset;
			return base.Update(elapsed, enemies, towers);
		}

		///Draw///
		public override void Draw(Vector2 screen_pos) {
			Utils.DrawUtils.DrawLine(loaded, absolute_origin - screen_pos, target.center - screen_pos, color, 2);
		}

	}
}
