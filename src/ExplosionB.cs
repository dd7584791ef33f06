/*
 * Same 90 by 90 size and 30 fps as ExplosionA, with its own texture and sound, keeping the fighter
 * visible until frame 37, about 1.2 seconds in.
 */
using Microsoft.Xna.Framework;
using Utils;

namespace xna
{
    public class ExplosionB : Explosion
    {
        protected override int width { get { return 90; } }
        protected override int height { get { return 90; } }
        protected override int frames_per_second { get { return 30; } }
        protected override int destroy_frame { get { return 37; } }

        public ExplosionB(LoadedContent loaded, Fighter fighter, Vector2 speed) : base(loaded, loaded.explosion_b, loaded.explosion_b_sound, fighter, speed) { }
    }
}
