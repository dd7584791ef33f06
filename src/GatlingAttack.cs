/*
 * Draws a brief tracer line from the gatling turret's muzzle to an enemy. It lasts 0.05 seconds of
 * accumulated Update time, or ends sooner once the tower or the enemy goes inactive.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace xna {
	public class GatlingAttack : Attack {
		protected GatlingTower tower;
		protected Vector2 edge;
		protected float elapsed = 0;
		protected float duration = 0.05f;
		protected Color color = new Color(1, 0.95f, 0.9f) * 0.63f;

		///Init///
		public GatlingAttack(Utils.LoadedContent loaded, GatlingTower tower, Enemy target) : base(loaded, tower, target) {
			this.tower = tower;
			// The muzzle point is fixed here from the rotation at firing time, so later turret
			// turns don't move the line's start, while its far end follows the target's live
			// center.
			edge = tower.center + Utils.MathUtils.FindComponents(tower.current_rotation, tower.turret_size);
		}

		///Update///
		public override List<Explosion> Update(float elapsed, List<Enemy> enemies, List<Tower> towers) {
			// this.elapsed is the attack's lifetime, and the parameter is only this frame's time,
			// which is also passed on to the base.
			this.elapsed += elapsed;
			return base.Update(elapsed, enemies, towers);
		}

		///Draw///
		public override void Draw(Vector2 screen_pos) {
			Utils.DrawUtils.DrawLine(loaded, edge - screen_pos, target.center - screen_pos, color, 2);
		}

		///Complete///
		public override bool Complete() {
			if(elapsed >= duration || !target.active || !tower.active) {
				return true;
			}
			return false;
		}

	}
}
