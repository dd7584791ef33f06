/*
 * Adds engine particles to an enemy. The particles are updated at the enemy's center and rotation
 * before the base movement and firing run, so they use the position from before this frame's move.
 * They are drawn before the sprite, so the sprite appears over them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public abstract class EngineEnemy: Enemy {
        public Effects.EngineParticles particle_system;

        public EngineEnemy(LoadedContent loaded, Texture2D image, SoundEffect attack_sound, float x, float y, List<ScoringZone> scoring_zones) : base(loaded, image, attack_sound, x, y, scoring_zones) { }

        public override Attack Update(float elapsed, List<Fighter> towers) {
            // Subclasses set particle_system in their constructors. Update uses it without a null
            // check, so it must be set before the first update.
            particle_system.Update(elapsed, center, rotation);
            return base.Update(elapsed, towers);
        }

        public override void Draw(Vector2 screen_pos) {
            if (particle_system != null) {
                particle_system.Draw(screen_pos);
            }
            base.Draw(screen_pos);
        }
    }
}
