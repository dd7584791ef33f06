/*
 * Base class for placed towers: per-level stats, stat bonuses from support towers and support
 * powers, an animation-timed attack, and a health bar with the level number. Range, power and max
 * health add the support bonuses on top of the table values each time they are read. Update runs
 * the base fighter update, drops supports that are no longer active, applies the rest, drives the
 * attack animation, which fires at attack_frame, and refreshes the health bar. Draw and Damage add
 * the animation and the powers' protection on top of the base fighter behavior.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using Utils;

namespace xna
{
    // Stats: "cost, health, support health, range, power, cooldown, projectile speed, curse speed, support range"
    public abstract class Tower : Fighter
    {
        /// <summary>
        /// Per-level stat tables, each mapping a stat name to its value.
        /// </summary>
        public static Dictionary<string, int>[] stats;  
        public SoundEffect build_sound_effect;

        protected Vector2 level_pos;
        protected Vector2 shadow_pos;

        public Dictionary<string, int>[] stats_ref;

        protected Rectangle health_rect;
        protected Color health_color;

        public abstract string name { get; }

        private Vector2 _sizeFactor;
        public virtual Vector2 sizeFactor {
            get { return _sizeFactor; }
            set { _sizeFactor = value; }
        }

        /// <summary>
        /// Throws if level is past the last table or the stat name is missing.
        /// </summary>
        public int StatLookup(string stat)
        {
            return stats_ref[level][stat];
        }

        public int StatLookup(int custom_level, string stat)
        {
            return stats_ref[custom_level][stat];
        }

        virtual public int attack_frame { get { return 0; } }
        virtual public int sound_frame { get { return 0; } }
        virtual public SoundEffect build_sound { get { return build_sound_effect; } }

        public float build_volume = 1f;

        protected AnimatedTexture animation_texture = null;
        public int level = 0;

        protected int health_buffer = 3;
        protected bool play_attack_sound = true;
        public bool rotating = false;

        public override Vector2 speed
        {
            get
            {
                return Vector2.Zero;
            }
        }

        public int extra_range
        {
            get
            {
                // Support towers add a percentage of the base range and powers add a fraction of
                // it. Base range 100 with two support towers at support_range 20 and one power at
                // .1 gives 20 + 20 + 10 = 50, so range reads 150.
                float tower_range = support_towers.Sum(tower => (tower.support_range / 100f) * StatLookup("range"));
                float power_range = support_powers.Sum(power => power.stat_increase * StatLookup("range"));

                return (int)(tower_range + power_range);
            }
        }

        public int extra_power
        {
            get
            {
                // Support towers add no power here; only powers contribute, as a fraction of base
                // power.
                int tower_power = 0;
                float power_power = support_powers.Sum(power => power.stat_increase * StatLookup("power"));

                return tower_power + (int)power_power;
            }
        }

        public int extra_health
        {
            get
            {
                // Support towers add flat health and powers add a fraction of base health. Update
                // takes these amounts back off health when a support goes inactive.
                int tower_health = support_towers.Sum(tower => tower.support_health);
                float power_health = support_powers.Sum(power => power.stat_increase * StatLookup("health"));

                return tower_health + (int)power_health;
            }
        }

        public override int range
        {
            get
            {
                return extra_range + StatLookup("range");
            }
        }

        public override int power
        {
            get
            {
                return extra_power + StatLookup("power");
            }
        }

        public int max_health
        {
            get
            {
                return
                extra_health + StatLookup("health");
            }
        }

        public int cost
        {
            get
            {
                return StatLookup("cost");
            }
        }

        // ignored for most if not animation not played
        protected bool played_sound = false;

        public List<SupportTower> support_towers = new List<SupportTower>();
        public List<SupportPower> support_powers = new List<SupportPower>();

        public Tower(LoadedContent loaded, Texture2D image, Texture2D animation, SoundEffect build_sound, SoundEffect attack_sound, float x, float y) : base(loaded, image, attack_sound, x, y)
        {
            // sizeFactor is read during construction, so an override must return its value without
            // relying on its own constructor. A factor of (1, 1) gives a one-cell tower.
            width = (int)(loaded.grid_size.X * sizeFactor.X);
            height = (int)(loaded.grid_size.Y * sizeFactor.Y);
            
            // The level text is placed at the build coordinates, and its shadow one pixel down and
            // to the right.
            level_pos = new Vector2(x, y);
            shadow_pos = new Vector2(x + 1, y + 1);

            if (animation != null)
            {
                animation_texture = new AnimatedTexture(1, 0);
                // Animation frames are the size of the tower image and play at 20 frames per
                // second.
                animation_texture.Load(animation, this.image.Width, this.image.Height, 20, false);
            }

            // The health bar is 2 px tall along the bottom edge, inset health_buffer on each side:
            // a 32 px wide tower gets a 26 px bar starting 3 px in.
            health_rect = new Rectangle((int)x + health_buffer, (int)y + height - 2, width - (health_buffer * 2), 2);

            build_sound_effect = build_sound;
            // Reflection on the runtime type means a subclass that declares its own static stats
            // field is read instead of Tower's.
            stats_ref = (Dictionary<string, int>[])GetType().GetField("stats").GetValue(null);
        }

        virtual protected AnimatedTexture animation
        {
            get
            {
                return animation_texture;
            }
        }

        public override Attack Update(float elapsed, List<Fighter> enemies)
        {
            // Order: base update, then support cleanup, then the attack logic.
            base.Update(elapsed, enemies);

            // Remove any non-existent supporting towers
            ListUtils.RemoveAll(support_towers, tower =>
            {
                // A support that went inactive is removed and its health bonus is subtracted in
                // the same step, keeping health in line with extra_health.
                if (!tower.active)
                {
                    health -= tower.support_health;
                }
                return !tower.active;
            });

            ListUtils.RemoveAll(support_powers, power =>
            {
                if (!power.active)
                {
                    health -= power.stat_increase * StatLookup("health");
                }
                return !power.active;
            });

            // The remaining powers are applied every frame.
            foreach (SupportPower power in support_powers)
            {
                power.Apply(this);
            }

            Attack attack = null;
            if (animation != null)
            {
                // Attack cycle: frame 0 means idle. With a live target the animation starts, the
                // sound plays once when the frame reaches sound_frame, and the attack fires at
                // attack_frame unless the tower is still turning.
                int current_frame = animation.CurrentFrame;
                if (target != null && target.active)
                {
                    if (current_frame == 0)
                    {
                        // Reset so the next cycle can play the sound again.
                        played_sound = false;
                        animation.Play();
                    }
                    else
                    {
                        if (current_frame >= sound_frame && play_attack_sound && !played_sound)
                        {
                            loaded.sound_utils.Play(attack_sound, volume);
                            played_sound = true;
                        }

                        if (current_frame >= attack_frame && !rotating)
                        {
                            attack = Attack(target);
                            // Once the target is cleared and the frame is past attack_frame,
                            // neither branch runs, so the animation just plays out.
                            target = null;
                            last_firing = 0;
                        }
                    }
                }
                else if ((current_frame > 0 && current_frame < attack_frame) || (target != null && !target.active))
                {
                    // Reached when the target is gone during the wind-up before attack_frame, or
                    // is inactive. It looks for a new target; if none is found, it stops the sound
                    // and the animation and sets last_firing to cooldown instead of 0 as after a
                    // shot.
                    target = FindTarget(enemies);

                    if (target == null)
                    {
                        loaded.sound_utils.Stop(attack_sound);
                        animation.Stop();
                        last_firing = cooldown;
                    }
                }
                // Advanced every frame the tower has an animation, whichever branch ran.
                animation.UpdateFrame(elapsed);
            }

            // Bar colors: at most .2 is red, at most .6 is yellow, above that is green.
            float health_scale = health / max_health;
            if (health_scale <= .2)
            {
                health_color = loaded.red;
            }
            else if (health_scale <= .6)
            {
                health_color = loaded.yellow;
            }
            else
            {
                health_color = loaded.green;
            }

            // The bar shrinks with health: a scale of .5 on a 26 px inner width gives 13 px.
            health_rect.Width = (int)(health_scale * (width - (health_buffer * 2)));

            return attack;
        }

        public override void Draw(Vector2 screen_pos)
        {
            // Frame 0 means no attack is playing, so the plain fighter drawing is used.
            if (animation == null || animation.CurrentFrame == 0)
            {
                base.Draw(screen_pos);
            }
            else
            {
                if (flashing)
                {
                    // While flashing, the image and frame go through the whitify effect, which is
                    // ended afterwards.
                    DrawUtils.StartEffect(loaded, loaded.whitify_effect);
                }

                if (rotation == 0)
                {
                    if (scale == 1f)
                    {
                        loaded.sprite_batch.Draw(image, pos - screen_pos, Color.White);
                    }
                    else
                    {
                        loaded.sprite_batch.Draw(image, pos - screen_pos, null, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                    }
                    animation.DrawFrame(loaded.sprite_batch, pos - screen_pos);
                }
                else
                {
                    // Rotated drawing pivots on relative_center at the tower's center rather than
                    // at pos.
                    loaded.sprite_batch.Draw(image, center - screen_pos, null, Color.White, rotation, relative_center, scale, SpriteEffects.None, 0);
                    animation.DrawFrame(loaded.sprite_batch, center - screen_pos, rotation);
                }

                if (flashing)
                {
                    DrawUtils.EndEffect(loaded);
                }
            }

            DrawHealth(screen_pos);
        }

        public void DrawHealth(Vector2 screen_pos)
        {
            // Only active towers show the health bar and level.
            if (active)
            {
                Rectangle new_health_rect = new Rectangle((int)(health_rect.X - screen_pos.X), (int)(health_rect.Y - screen_pos.Y), health_rect.Width, health_rect.Height);
                DrawUtils.DrawRect(loaded, new_health_rect, health_color, 0, true);

                // Levels are stored from 0 but shown from 1. The shadow is drawn first so the main
                // text lies on top.
                DrawUtils.DrawText(loaded, loaded.small_font, (level + 1).ToString(), shadow_pos - screen_pos, loaded.shadow_color);
                DrawUtils.DrawText(loaded, loaded.small_font, (level + 1).ToString(), level_pos - screen_pos, loaded.hud_color);
            }
        }

        public override Explosion Damage(float power)
        {
            float new_power = power;
            foreach (SupportPower support_power in support_powers)
            {
                // Protections multiply: two powers with protection .5 leave a quarter of the
                // damage, so 10 becomes 2.5.
                if (support_power.protection > 0)
                {
                    new_power *= (1f - support_power.protection);
                }
            }

            return base.Damage(new_power);
        }

        public override Fighter Copy()
        {
            // Builds a fresh tower of the same runtime type at the same position; only rotation is
            // carried over here.
            Fighter new_tower = TowerUtils.GetTower(GetType(), loaded, pos);
            new_tower.rotation = rotation;
            return new_tower;
        }
    }
}
