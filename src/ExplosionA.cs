/*
 * Small explosion: a 90 by 90 animation at 30 frames per second that hides the fighter after frame
 * 18, about 0.6 seconds in.
 */
using Microsoft.Xna.Framework;
using Utils;

namespace xna
{
    public class ExplosionA : Explosion
    {
        protected override int width { get { return 90; } }
        protected override int height { get { return 90; } }
        protected override int frames_per_second { get { return 30; } }
        protected override int destroy_frame { get { return 18; } }

        public ExplosionA(LoadedContent loaded, Fighter fighter, Vector2 speed) : base(loaded, loaded.explosion_a, loaded.explosion_a_sound, fighter, speed) { }
    }
}
