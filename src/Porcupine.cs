/*
 * A slow, durable enemy that attacks the nearest fighter with spines at range 80 once per second.
 * It carries its own spine aura and derives straight from Enemy rather than EngineEnemy.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public class Porcupine: Enemy {
        protected Effects.SpineAura particle_system;

        public override int range {
            get {
                return 80;
            }
        }

        public override int power {
            get {
                return 10;
            }
        }

        public override float cooldown {
            get {
                return 1;
            }
        }

        public Porcupine(LoadedContent loaded, float x, float y, List<ScoringZone> scoring_zones) : base(loaded, loaded.porcupine, null, x, y, scoring_zones) {
			raw_speed = 20;
			reward = 240;
			scoring_damage = 500;
            health = 500;

            particle_system = new Effects.SpineAura(loaded, this.center, this.width);
		}

        public override Attack Update(float elapsed, List<Fighter> towers) {
            // The aura is updated before base.Update, so it follows the position from before this
            // frame's move. It is drawn before the sprite so the sprite appears over it.
            particle_system.Update(elapsed, center, rotation);
            return base.Update(elapsed, towers);
        }

        public override void Draw(Vector2 screen_pos) {
            particle_system.Draw(screen_pos);
            base.Draw(screen_pos);
        }

        public override Fighter FindTarget(List<Fighter> towers) {
			return FindNearest(towers);
		}

        public override Attack Attack(Fighter target) {
            return new SpineAttack(loaded, this, (Tower)target);
        }
    }
}
