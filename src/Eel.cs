/*
 * A slow, durable enemy that goes after the nearest fighter in the list it is given and strikes it
 * with a lightning attack. Its range is 350, power 25 and cooldown 3.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public class Eel: Enemy {
        public override int range {
            get {
                return 350;
            }
        }

        public override int power {
            get {
                return 25;
            }
        }

        public override float cooldown {
            get {
                return 3;
            }
        }

        public Eel(LoadedContent loaded, float x, float y, List<ScoringZone> scoring_zones) : base(loaded, loaded.eel, loaded.lightning_sound, x, y, scoring_zones) {
			raw_speed = 20;
			reward = 200;
			scoring_damage = 500;
            health = 500;
		}

		public override Fighter FindTarget(List<Fighter> towers) {
			return FindNearest(towers);
		}

        public override Attack Attack(Fighter target) {
            // The target is cast to Tower, so it must be a Tower or the cast throws
            // InvalidCastException.
            return new LightningAttack(loaded, this, (Tower)target);
        }
    }
}
