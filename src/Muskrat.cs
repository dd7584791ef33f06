/*
 * An engine-driven enemy that fires energy orbs at the nearest fighter in the towers list, with
 * range 250, power 15 and a 4 second cooldown. Otherwise it seeks scoring zones like any Enemy.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public class Muskrat: EngineEnemy {
        public override int range {
            get {
                return 250;
            }
        }

        public override int power {
            get {
                return 15;
            }
        }

        public override float cooldown {
            get {
                return 4;
            }
        }

        public Muskrat(LoadedContent loaded, float x, float y, List<ScoringZone> scoring_zones) : base(loaded, loaded.muskrat, loaded.energy_orb_sound, x, y, scoring_zones) {
			raw_speed = 50;
			reward = 100;
			scoring_damage = 300;
			health = 100;

            // Uses a dedicated engine effect with a fixed size of 54, where the other engine
            // enemies pass their sprite width.
            particle_system = new Effects.MuskratEngine(loaded, this.center, 54);
		}

		public override Fighter FindTarget(List<Fighter> towers) {
			return FindNearest(towers);
		}

        public override Attack Attack(Fighter target) {
            return new EnergyOrbAttack(loaded, this, (Tower)target);
        }
    }
}
