/*
 * An engine enemy with 200 health and a scoring_damage of 1000. Its behaviour comes entirely from
 * EngineEnemy and Enemy.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public class Spider: EngineEnemy {
        public Spider(LoadedContent loaded, float x, float y, List<ScoringZone> scoring_zones) : base(loaded, loaded.spider, null, x, y, scoring_zones) {
			raw_speed = 50;
			reward = 220;
			scoring_damage = 1000;
			health = 200;

            particle_system = new Effects.EngineParticles(loaded, this.center, this.width);
		}
	}
}
