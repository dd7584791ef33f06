/*
 * Large 240 by 240 explosion at 30 fps with its own texture and ExplosionB's sound, hiding the
 * fighter after frame 32.
 */
using Microsoft.Xna.Framework;
using Utils;

namespace xna
{
    public class ExplosionC : Explosion
    {
        protected override int width { get { return 240; } }
        protected override int height { get { return 240; } }
        protected override int frames_per_second { get { return 30; } }
        protected override int destroy_frame { get { return 32; } }

        public ExplosionC(LoadedContent loaded, Fighter fighter, Vector2 speed) : base(loaded, loaded.explosion_c, loaded.explosion_b_sound, fighter, speed) { }
    }
}
