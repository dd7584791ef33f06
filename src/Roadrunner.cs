/*
 * A fast, fragile enemy moving at 100 pixels per second with 50 health. It has its own engine
 * effect, and all its behaviour comes from EngineEnemy and Enemy.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public class Roadrunner: EngineEnemy {
        public Roadrunner(LoadedContent loaded, float x, float y, List<ScoringZone> scoring_zones) : base(loaded, loaded.roadrunner, null, x, y, scoring_zones) {
            raw_speed = 100;
			reward = 120;
			scoring_damage = 300;
			health = 50;

            particle_system = new Effects.RoadrunnerEngine(loaded, this.center, this.width);
		}
	}
}
