/*
 * Declares only its sprite, speed, reward, scoring damage, health and standard engine particles.
 * Movement and everything else come from EngineEnemy and Enemy.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public class Lemming: EngineEnemy {
        public Lemming(LoadedContent loaded, float x, float y, List<ScoringZone> scoring_zones) : base(loaded, loaded.lemming, null, x, y, scoring_zones) {
			raw_speed = 50;
			reward = 80;
			scoring_damage = 300;
			health = 100;

            particle_system = new Effects.EngineParticles(loaded, this.center, this.width);
		}
	}
}
