/*
 * Defines the shared state and behaviour of anything that fights or can be destroyed: position,
 * sprite, health, a cooldown timer, a current target and a short hit flash. Update advances the
 * cooldown and flash timers. Damage lowers health and either starts the flash or deactivates the
 * fighter, and Draw renders the sprite tinted or whitened while flashing. The base FindTarget,
 * Attack and Update always return null, leaving targeting and attacks to subclasses. ScoringZone
 * and its Ship subclasses are fixed-size targets that yield no explosion: ships swap to a damaged
 * sprite under half health, and Monolith adds a periodic laser.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using System.Collections.Generic;

using Utils;

namespace xna {
    public abstract class Fighter {
        public float health;
        public Vector2 relative_center;
        public int width;
        public int height;
        public LoadedContent loaded;

        /// <summary>
        /// Subclasses may override image to choose the texture; the base Draw always reads this
        /// property.
        /// </summary>
        public virtual Texture2D image
        {
            get {
                return image_texture;
            }
        }
        protected Texture2D image_texture = null;

        /// <summary>
        /// The backing fields start at zero, so a fighter fires as soon as it finds a target unless
        /// a subclass sets or overrides cooldown.
        /// </summary>
        public virtual float cooldown {
            get { return _cooldown; }
            set { _cooldown = value; }
        }
        private float _cooldown;

        public virtual int range {
            get { return _range; }
            set { _range = value; }
        }
        private int _range;
        
        public virtual int power {
            get { return _power; }
            set { _power = value; }
        }
        private int _power;

        public virtual Vector2 speed {
            get { return _speed; }
            set { _speed = value; }
        }
        private Vector2 _speed;

        protected virtual SoundEffect attack_sound {
            get {
                return attack_sound_effect;
            }
        }
        protected SoundEffect attack_sound_effect;

        public Vector2 pos;
        /// <summary>
        /// Sprite centre in world space using float halves, so a width of 33 gives 16.5.
        /// relative_center uses integer halves instead (16).
        /// </summary>
        public Vector2 center {
            get {
                return new Vector2(pos.X + (width / 2f), pos.Y + (height / 2f));
            }
        }

        /// <summary>
        /// Seconds since the last shot; a value at or above cooldown means the fighter is ready.
        /// </summary>
        public float last_firing;
        public float rotation = 0f;
        public bool active = true;
        public Fighter target = null;
        public float scale = 1f;
        public float volume = 1f;
        public Color color_modifier = Color.White;
        protected Color flash_color_modifier = new Color(1f, 0.4f, 0.4f);
        public bool flashing = false;
        public float flash_duration = 0.2f;
        /// <summary>
        /// Starts equal to flash_duration, so a new fighter is not flashing. Damage resets it to 0
        /// for a 0.2-second flash.
        /// </summary>
        public float flash_elapsed = 0.2f;

        public Fighter(LoadedContent loaded, Texture2D image, SoundEffect attack_sound, float x, float y) {
            this.pos = new Vector2(x, y);
            this.image_texture = image;
            if (image != null) {
                this.width = image.Width;
                this.height = image.Height;
                // Integer division; Draw uses this as the rotation origin.
                this.relative_center = new Vector2(width / 2, height / 2);
            }
            this.loaded = loaded;
            if (attack_sound != null) {
                this.attack_sound_effect = attack_sound;
            }
            // Starts the timer as already ready. cooldown is virtual, so an override such as
            // Monolith's 5 seconds is the value used here.
            last_firing = cooldown;
        }

        public virtual Attack Update(float elapsed, List<Fighter> targets) {
            // The timer only advances while below cooldown. Once ready it stays ready until a
            // target is found, which restarts it at 0. An existing target is never cleared here,
            // so while one is held the timer stays ready.
            if (last_firing >= cooldown) {
                if (this.target == null) {
                    this.target = this.FindTarget(targets);
                    if (this.target != null) {
                        last_firing = 0f;
                    }
                }
            } else {
                last_firing += elapsed;
            }

            // Flashing lasts until flash_elapsed reaches flash_duration.
            if (flash_elapsed < flash_duration) {
                flashing = true;
                flash_elapsed += elapsed;
            } else {
                flashing = false;
            }
            return null;
        }

        public virtual void Draw(Vector2 screen_pos) {
            Color color = this.color_modifier;
            // While flashing, an untinted sprite is whitened by the effect and a tinted one is
            // drawn in a reddish tint instead.
            if (flashing) {
                if (color == Color.White) {
                    DrawUtils.StartEffect(loaded, loaded.whitify_effect);
                } else {
                    color = flash_color_modifier;
                }
            }
            // Without rotation the sprite is placed by its top-left corner and scales from there.
            // With rotation it is drawn at its centre and turns around relative_center.
            if (this.rotation == 0f) {
                if (this.scale == 1f) {
                    loaded.sprite_batch.Draw(this.image, this.pos - screen_pos, color);
                } else {
                    loaded.sprite_batch.Draw(this.image, this.pos - screen_pos, null, color,
                        0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
                }
            } else {
                this.loaded.sprite_batch.Draw(this.image, this.center - screen_pos, null, color,
                    this.rotation, this.relative_center, scale, SpriteEffects.None, 0f);
            }
            if (flashing) {
                DrawUtils.EndEffect(loaded);
            }
        }

        /// <summary>
        /// Health at or below zero deactivates the fighter and returns a small explosion moving
        /// with its speed. Any lesser hit only restarts the flash.
        /// </summary>
        public virtual Explosion Damage(float power) {
            this.health -= power;
            if (this.health <= 0f) {
                active = false;
                return ExplosionUtils.GetSmallExplosion(loaded, this, this.speed);
            } else {
                flash_elapsed = 0f;
                return null;
            }
        }

        /// <summary>
        /// Returns the closest fighter whose centre lies within range, inclusive. Ties keep the
        /// earlier fighter in the list, and an empty list or no fighter in range gives null.
        /// </summary>
        public Fighter FindNearest(List<Fighter> fighters) {
            Fighter best = null;
            float bestdist = 0f;
            float dist;
            foreach (Fighter f in fighters) {
                dist = Vector2.Distance(center, f.center);
                if (dist <= this.range) {
                    if ((best == null) || (dist < bestdist)) {
                        best = f;
                        bestdist = dist;
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// Uses the same range test as FindNearest but picks the lowest health; ties keep the
        /// earlier fighter.
        /// </summary>
        public Fighter FindWeakest(List<Fighter> fighters) {
            Fighter best = null;
            float dist;
            foreach (Fighter f in fighters) {
                dist = Vector2.Distance(center, f.center);
                if (dist <= this.range) {
                    if ((best == null) || (f.health < best.health)) {
                        best = f;
                    }
                }
            }
            return best;
        }

        public virtual Fighter FindTarget(List<Fighter> fighters) {
            return null;
        }

        public virtual Attack Attack(Fighter target) {
            return null;
        }

        /// <summary>
        /// Returns the same instance, not a new fighter.
        /// </summary>
        public virtual Fighter Copy() {
            return this;
        }
    }

    /// <summary>
    /// A rectangular area with health that can be worn down. It never flashes or explodes, and it
    /// becomes inactive at zero health.
    /// </summary>
    public class ScoringZone : Fighter {
        public Rectangle rect;

        public ScoringZone(LoadedContent loaded, Texture2D image, float x, float y, int width, int height, int health) :
            base(loaded, image, null, x, y) {
            // Replaces the image size set by the base constructor, so the zone's size need not
            // match its texture.
            this.width = width;
            this.height = height;
            this.rect = new Rectangle((int) x, (int) y, width, height);
            this.health = health;
        }

        public override void Draw(Vector2 screen_pos) {
            // A zone without a texture is invisible.
            if (this.image != null) {
                base.Draw(screen_pos);
            }
        }

        public override Explosion Damage(float power) {
            this.health -= power;
            if (this.health <= 0f) {
                active = false;
            }
            return null;
        }
    }

    public class Ship : ScoringZone {
        public Ship(LoadedContent loaded, Texture2D image, Texture2D damaged_image, float x, float y, int width, int height, int health) :
            base(loaded, image, x, y, width, height, health) {
            this.damaged_image = damaged_image;
            // Half the starting health, so a 1500-health ship switches sprites at 750.
            this.damaged_health = health * 0.5f;
        }

        private Texture2D damaged_image;
        private float damaged_health;

        /// <summary>
        /// Flashes on every hit, then swaps to the damaged sprite when this hit would take health
        /// below half. For example, 100 damage at 800 health leaves 700, which is below 750.
        /// </summary>
        public override Explosion Damage(float power) {
            this.flash_elapsed = 0f;
            if (this.health - power < this.damaged_health) {
                this.image_texture = damaged_image;
            }
            return base.Damage(power);
        }
    }

    /// <summary>
    /// Cruiser, Destroyer and Monolith only fix the size and the 1500 health.
    /// </summary>
    public class Cruiser : Ship {
        public Cruiser(LoadedContent loaded, Texture2D image, Texture2D damaged_image, float x, float y) :
            base(loaded, image, damaged_image, x, y, 150, 210, 1500) {
        }
    }

    public class Destroyer : Ship {
        public Destroyer(LoadedContent loaded, Texture2D image, Texture2D damaged_image, float x, float y) :
            base(loaded, image, damaged_image, x, y, 180, 240, 1500) {
        }
    }

    public class Monolith : Ship {
        public bool can_fire;
        protected float laser_time;
        protected Vector2 target_pos;
        protected float laser_elapsed = 0f;
        protected bool laser_firing = false;

        /// <summary>
        /// Fixed at 5 seconds; an assigned cooldown is stored but never read back.
        /// </summary>
        public override float cooldown {
            get {
                return 5f;
            }
        }

        public Monolith(LoadedContent loaded, Texture2D image, Texture2D damaged_image, float x, float y, bool can_fire) :
            base(loaded, image, damaged_image, x, y, 180, 240, 1500) {
            this.can_fire = can_fire;
            // Laser duration in seconds comes from the spawn position, so x 300 and y 600 give a
            // 0.5-second laser.
            this.laser_time = x / y;
            // Every laser aims at this fixed world point.
            this.target_pos = new Vector2(1900, 570);
        }

        /// <summary>
        /// When firing is allowed, a ready timer starts the laser and resets the timer before
        /// base.Update runs, so the base sees 0 and just counts up. The next laser can start 5
        /// seconds after the previous one began, once the current one has ended.
        /// </summary>
        public override Attack Update(float elapsed, List<Fighter> targets) {
            if (this.can_fire) {
                if (laser_firing) {
                    if (laser_elapsed > laser_time) {
                        laser_firing = false;
                        laser_elapsed = 0f;
                    } else {
                        laser_elapsed += elapsed;
                    }
                } else {
                    if (last_firing >= cooldown) {
                        laser_firing = true;
                        last_firing = 0f;
                    }
                }
            }
            return base.Update(elapsed, targets);
        }

        public override void Draw(Vector2 screen_pos) {
            // Three lines, from widest to narrowest, layer the beam. They are drawn before the
            // sprite so the sprite covers the beam's start.
            if (laser_firing) {
                DrawUtils.DrawLine(loaded, center - screen_pos, target_pos - screen_pos, loaded.dark_red, 20f);
                DrawUtils.DrawLine(loaded, center - screen_pos, target_pos - screen_pos, loaded.yellow, 10f);
                DrawUtils.DrawLine(loaded, center - screen_pos, target_pos - screen_pos, loaded.purple, 5f);
            }
            base.Draw(screen_pos);
        }
    }
}
