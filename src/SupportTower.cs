/*
 * Base class for towers that act on other towers or on enemies. It reads the support stats for the
 * current level. While active, it calls Curse on the enemies each frame, keeps its animation
 * looping and advances its particle system, then runs the normal tower update.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using Utils;
using Effects;

namespace xna
{
    public abstract class SupportTower : Tower
    {
        public int support_range
        {
            get
            {
                return StatLookup("support_range");
            }
        }

        public int support_health
        {
            get
            {
                return StatLookup("support_health");
            }
        }

        public int curse_speed
        {
            get
            {
                return StatLookup("curse_speed");
            }
        }

        /// <summary>
        /// Not set here; it must be assigned before the tower becomes active, because Update uses
        /// it from then on.
        /// </summary>
        public ParticleSystem particle_system;

        public SupportTower(LoadedContent loaded, Texture2D image, Texture2D animation, SoundEffect build_sound, SoundEffect attack_sound, float x, float y) : base(loaded, image, animation, build_sound, attack_sound, x, y)
        {

        }

        public override Attack Update(float elapsed, List<Fighter> enemies)
        {
            if (active)
            {
                Curse(enemies);
                if (!animation.IsPlaying)
                {
                    animation.Play();
                }

                particle_system.Update(elapsed);
            }

            return base.Update(elapsed, enemies);
        }

        /// <summary>
        /// Empty hooks for subclasses; Update calls only Curse.
        /// </summary>
        virtual public void Support(List<Tower> towers, bool upgrade)
        {

        }

        virtual public void Curse(List<Fighter> enemies)
        {

        }
    }
}
