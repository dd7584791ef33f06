/*
 * Plays a one-shot explosion animation and sound over a copy of a destroyed fighter, with both
 * drifting at a fixed speed. The constructor copies the fighter, gives the copy the source's
 * particle system, and starts the animation and the sound. Update moves the copy and its particles
 * along with the explosion and advances the animation. Draw shows the copy only up to the
 * subclass's destroy_frame and the blast after that. An explosion counts as active while its
 * animation plays.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using Utils;

namespace xna
{
    public abstract class Explosion
    {
        protected Vector2 relative_center;
        public bool active
        {
            get
            {
                return animation.IsPlaying;
            }
        }

        protected AnimatedTexture animation;
        protected LoadedContent loaded;
        protected Fighter fighter_source;
        public Fighter fighter;

        protected Vector2 pos;
        protected Vector2 speed;
        protected float rotation;

        /// <summary>
        /// These are read inside the base constructor, so overrides must not depend on state set by
        /// a derived constructor; the subclasses here return constants.
        /// </summary>
        protected virtual int width { get; set; }
        protected virtual int height { get; set; }
        protected virtual int frames_per_second { get; set; }
        protected virtual int destroy_frame { get; set; } // Frame where it turns off

        public Explosion(LoadedContent loaded, Texture2D image, SoundEffect sound_source, Fighter fighter_source, Vector2 speed)
        {
            this.loaded = loaded;
            this.fighter_source = fighter_source;
            fighter = fighter_source.Copy();
            // Marked inactive; within this class the copy is only moved and drawn.
            fighter.active = false;

            relative_center = new Vector2(width / 2, height / 2);

            pos = fighter.center;
            rotation = fighter.rotation;
            this.speed = speed;

            //Hacky, but ok
            if (fighter is SupportTower)
            {
                SupportTower fighter_tower = (SupportTower)fighter_source;
                SupportTower new_tower = (SupportTower)fighter;
                // The copy takes the source's particle system so its particles continue during the
                // explosion.
                new_tower.particle_system = fighter_tower.particle_system;
            }
            else if (fighter is EngineEnemy)
            {
                EngineEnemy fighter_enemy = (EngineEnemy)fighter_source;
                EngineEnemy new_enemy = (EngineEnemy)fighter;
                new_enemy.particle_system = fighter_enemy.particle_system;
            }

            animation = new AnimatedTexture(1, 0);
            animation.Load(image, width, height, frames_per_second, false);
            animation.Play();

            this.loaded.sound_utils.Play(sound_source);
        }

        public virtual void Update(float elapsed)
        {
            // With no copy, the explosion follows the source's current center instead of drifting.
            if (fighter == null)
            {
                pos = fighter_source.center;
            }
            else
            {
                pos += speed * elapsed;
                // Keeps the copy's center on the explosion position.
                fighter.pos = pos - fighter.relative_center;

                if (fighter is SupportTower)
                {
                    SupportTower support = (SupportTower)fighter;
                    support.particle_system.Update(elapsed);
                }
                else if (fighter is EngineEnemy)
                {
                    EngineEnemy enemy = (EngineEnemy)fighter;
                    enemy.particle_system.Update(elapsed, enemy.center, rotation);
                }
            }
            animation.UpdateFrame(elapsed);
        }

        public virtual void Draw(Vector2 screen_pos)
        {
            // The copy is hidden once the animation passes destroy_frame (after frame 18 for
            // ExplosionA), so only the blast remains for the final frames.
            if (fighter != null && animation.IsPlaying && animation.CurrentFrame <= destroy_frame )
            {
                fighter.Draw(screen_pos);
            }
            animation.DrawFrame(loaded.sprite_batch, pos - screen_pos, rotation);
        }

        public void SetScale(float scale)
        {
            animation.scale = scale;
        }
    }
}
