/*
 * An enemy that drifts at a fixed velocity while shrinking, reusing a particle system passed in.
 * It is given an empty zone list, so it never picks a scoring zone.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public class ScoringEnemy: EngineEnemy {
        protected Vector2 stuck_speed;
        protected float shrink_rate = 0.16F;

        public ScoringEnemy(LoadedContent loaded, Texture2D image, float x, float y, float rotation, Vector2 speed, Effects.EngineParticles particle_system) : base(loaded, image, null, x, y, new List<ScoringZone>()) {
            this.rotation = rotation;
            this.stuck_speed = speed;
            this.particle_system = particle_system;
        }

        public void Update(float elapsed) {
            pos += stuck_speed * elapsed;
            // Scale drops by 0.16 per second, so shrinking from a scale of 1 takes 6.25 seconds.
            // The enemy is deactivated at zero, and the particles are scaled to match.
            scale -= shrink_rate * elapsed;
            if (scale < 0) {
                scale = 0;
                active = false;
            }

            if (particle_system != null) {
                particle_system.Update(elapsed, center, rotation, scale);
            }
        }
    }
}
