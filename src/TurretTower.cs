/*
 * Tower with a separate turret sprite that turns toward destination_rotation at rotation_speed
 * before the tower may fire. Update steps current_rotation the shorter way round, keeping it
 * between 0 and two pi. Once the turret is close enough, it clears rotating, which lets
 * Tower.Update fire, and then runs the base update.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using Utils;

namespace xna
{
    public abstract class TurretTower : Tower
    {
        public float turret_size;
        protected Texture2D turret;
        protected float rotation_speed;

        public float current_rotation = 0;
        protected float destination_rotation = 0;
        protected Vector2 turret_center;

        public TurretTower(LoadedContent loaded, Texture2D image, Texture2D animation, SoundEffect build_sound, SoundEffect attack_sound, float x, float y, Texture2D turret) : base(loaded, image, animation, build_sound, attack_sound, x, y)
        {
            this.turret = turret;
            // The turret rotates about its own texture center.
            turret_center = new Vector2(turret.Width / 2, turret.Height / 2);
        }

        public override Attack Update(float elapsed, List<Fighter> enemies)
        {
            // Within .1 rad the turret snaps to the destination and counts as aimed.
            if (Math.Abs(current_rotation - destination_rotation) > .1)
            {
                // Chooses the shorter way. From .5 to 6.0 the gap of 5.5 exceeds pi, so it turns
                // down through 0 and wraps to just under two pi, covering about .78 rad; from 6.0
                // to .5 it turns up past two pi instead.
                if ((destination_rotation > current_rotation && destination_rotation - current_rotation <= Math.PI) || current_rotation - destination_rotation > Math.PI)
                {
                    current_rotation += rotation_speed * elapsed;
                    if (current_rotation > Constants.two_pi)
                    {
                        current_rotation -= Constants.two_pi;
                    }
                } else
                {
                    current_rotation -= rotation_speed * elapsed;
                    if (current_rotation < 0)
                    {
                        current_rotation += Constants.two_pi;
                    }
                }
            } else
            {
                current_rotation = destination_rotation;
                
                // Tower.Update withholds the attack while rotating is true.
                rotating = false;
            }

            return base.Update(elapsed, enemies);
        }

        public override void Draw(Vector2 screen_pos)
        {
            if (animation == null || animation.CurrentFrame == 0 )
            {
                base.Draw(screen_pos);
                // Idle: the base tower drawing, then the turret on top at its current angle.
                loaded.sprite_batch.Draw(turret, center - screen_pos, null, Color.White, current_rotation, turret_center, 1, SpriteEffects.None, 0);
            }
            else
            {
                if (flashing)
                {
                    DrawUtils.StartEffect(loaded, loaded.whitify_effect);
                }

                // While animating, the turret texture is not drawn. The base image stays
                // unrotated, and the animation frame, rotated by current_rotation around the
                // center when that is nonzero, takes the turret's place.
                if (current_rotation == 0)
                {
                    loaded.sprite_batch.Draw(image, pos - screen_pos, Color.White);
                    animation.DrawFrame(loaded.sprite_batch, pos - screen_pos);
                }
                else
                {
                    loaded.sprite_batch.Draw(image, pos - screen_pos, Color.White);
                    animation.DrawFrame(loaded.sprite_batch, center - screen_pos, current_rotation);
                }

                if (flashing)
                {
                    DrawUtils.EndEffect(loaded);
                }
            }

            DrawHealth(screen_pos);
        }
    }
}
