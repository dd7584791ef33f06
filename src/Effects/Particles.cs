/*
 * Simulates and draws groups of small circle sprites for game effects. ParticleSystem owns a list
 * of Particle objects. On each Update it drops dead particles, spawns new ones through four
 * Determine hooks that subclasses fill in, then ages and moves the rest. Draw renders them with
 * the sprite batch from LoadedContent, offset by a screen position. Subclasses add bursts,
 * per-frame recoloring or resizing after the base Update, and some take a position and rotation so
 * the emitter can follow a moving object; ParticleUtils supplies random and interpolated colors.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Utils;

namespace Effects
{
    public abstract class ParticleSystem
    {
        /// <summary>
        /// Holds live particles plus any marked inactive during the last Update; those are still
        /// drawn once more and removed at the start of the next Update.
        /// </summary>
        protected List<Particle> parts = new List<Particle>();
        /// <summary>
        /// Update tops the list up to this many particles on every call, whatever the emit timer
        /// says.
        /// </summary>
        protected int min_parts;
        /// <summary>
        /// Caps timer-driven emission only; the min_parts top-up ignores it.
        /// </summary>
        protected int max_parts;

        /// <summary>
        /// Particle lifetime in seconds; a particle whose life_time goes past it is marked
        /// inactive.
        /// </summary>
        protected float expires;
        protected float emit_delay;
        protected float emit_elapsed = 0;

        protected LoadedContent loaded;
        protected Vector2 pos;

        /// <summary>
        /// Origin passed to every circle draw, so a particle's position marks the texture point
        /// (100, 100) rather than its corner.
        /// </summary>
        protected Vector2 circle_center = new Vector2(100, 100);
        /// <summary>
        /// Multiplies each particle's own scale in Draw; among these classes only EngineParticles
        /// changes it.
        /// </summary>
        protected float scale = 1f;

        public ParticleSystem(LoadedContent loaded, Vector2 pos, int min_parts, int max_parts,
            float expires, float emit_delay)
        {
            this.loaded = loaded;
            this.pos = pos;
            this.min_parts = min_parts;
            this.max_parts = max_parts;
            this.expires = expires;
            this.emit_delay = emit_delay;

            // start emitting immediately
            emit_elapsed = this.emit_delay;
        }

        /// <summary>
        /// Runs in a fixed order: purge inactive particles, top up to min_parts, handle the emit
        /// timer, then age and move. When the timer is ready but the list is at max_parts,
        /// emit_elapsed is neither reset nor advanced, so a particle is emitted on the first Update
        /// after space frees up.
        /// </summary>
        public virtual void Update(float elapsed)
        {
            ListUtils.RemoveAll(parts, delegate(Particle part)
            {
                return !part.active;
            });

            while (parts.Count < min_parts)
            {
                parts.Add(new Particle(DeterminePosition(), DetermineVelocity(),
                                      DetermineColor(), DetermineScale()));
            }

            if (emit_elapsed >= emit_delay)
            {
                // Add a particle if existing particles < max_parts
                if (parts.Count < max_parts)
                {
                    parts.Add(new Particle(DeterminePosition(), DetermineVelocity(),
                          DetermineColor(), DetermineScale()));

                    // Restarting at zero drops any overshoot; with an emit_delay of 0 this branch
                    // runs on every Update.
                    emit_elapsed = 0;
                }
            }
            else
            {
                emit_elapsed += elapsed;
            }

            // update age and position of each living particle
            foreach (Particle particle in parts)
            {
                particle.life_time += elapsed;

                // Strictly greater, so a particle still moves on the Update where life_time equals
                // expires.
                if (particle.life_time > expires)
                {
                    particle.active = false;
                    continue;
                }

                // Velocity is per second: velocity (20, 0) with elapsed 0.05 moves the particle 1
                // unit right.
                particle.pos += (particle.velocity * elapsed);
            }
        }

        public virtual void Draw(Vector2 screen_pos)
        {
            foreach (Particle part in parts)
            {
                loaded.sprite_batch.Draw(loaded.circle, part.pos - screen_pos,
                    null, part.color, 0f, circle_center, part.scale * scale,
                    SpriteEffects.None, 0f);
            }
        }

        /// <summary>
        /// The base does nothing; subclasses override it to retune speed or lifetime for a new size
        /// or range.
        /// </summary>
        public virtual void Upgrade(int range)
        {
            return;
        }

        protected abstract Vector2 DetermineVelocity();

        protected virtual Vector2 DeterminePosition()
        {
            return pos;
        }

        protected abstract Color DetermineColor();

        protected abstract float DetermineScale();
    }

    /// <summary>
    /// Plain mutable state that the systems read and write directly; start_color keeps the spawn
    /// color so fades are recomputed from it each frame instead of compounding.
    /// </summary>
    public class Particle
    {
        public Vector2 pos;
        public Vector2 velocity;

        public Color color;
        public Color start_color;
        public float scale;
        public Vector2 vector_scale;

        public bool active = true;
        public float life_time = 0;

        public Particle(Vector2 pos, Vector2 velocity, Color color, float scale)
        {
            this.pos = pos;
            this.velocity = velocity;
            this.color = color;
            this.start_color = color;
            // Divided by 200, so a DetermineScale result of 3 becomes a draw scale of 0.015.
            this.scale = scale / 200;
            // Per-axis scale read only by GooParticles' Draw.
            this.vector_scale = Vector2.One;
        }
    }

    // HEALER AND BUFFS

    public class AuraParticles : ParticleSystem
    {
        /// <summary>
        /// Radial speed of new particles, set as the constructor or Upgrade size divided by 3 in
        /// integers, so 100 gives 33.
        /// </summary>
        protected int speed;
        protected int size = 3;
        protected int count = 0;
        protected int variance = 1;
        /// <summary>
        /// Particles added per burst each time the emit timer fires.
        /// </summary>
        protected int min_aura_parts = 100;

        protected Color min_color = new Color(.35f, .35f, .35f);
        protected Color max_color = new Color(.7f, .35f, .7f);
        /// <summary>
        /// Peak fraction of start_color, reached at the end of a particle's life in
        /// UpdateParticles.
        /// </summary>
        protected float color_alpha = .5f;

        public AuraParticles(LoadedContent loaded, Vector2 pos, int tower_size)
            : base(loaded, pos, 100, 400, 3f, 1f)
        {
            speed = tower_size / 3;
        }

        /// <summary>
        /// Emits in bursts: when the timer is ready it adds up to min_aura_parts particles, never
        /// past max_parts, and resets the timer. With 120 alive it adds 100; with 350 alive it adds
        /// 50. Because emit_elapsed is then 0, the base Update sees the timer as not ready for any
        /// positive emit_delay and only advances it.
        /// </summary>
        public override void Update(float elapsed)
        {
            if (emit_elapsed >= emit_delay)
            {
                int test_max = parts.Count + min_aura_parts;

                if (test_max > max_parts) { test_max = max_parts; }

                while (parts.Count < test_max)
                {
                    float scale = DetermineScale();
                    Vector2 pos = DeterminePosition();
                    parts.Add(new Particle(pos, DetermineVelocity(), DetermineColor(), scale));
                }

                emit_elapsed = 0;
            }

            base.Update(elapsed);

            UpdateParticles();
        }

        /// <summary>
        /// Fades each particle in as it ages, the multiplier growing linearly from 0 to
        /// color_alpha; life_time 1.5 of 3 seconds with color_alpha 0.5 gives start_color * 0.25.
        /// </summary>
        protected virtual void UpdateParticles()
        {
            float percent;

            foreach (Particle part in parts)
            {
                percent = (part.life_time / expires) * color_alpha;
                part.color = part.start_color * percent;
            }
        }

        /// <summary>
        /// Changes only the speed of particles spawned afterwards; expires keeps its value.
        /// </summary>
        public override void Upgrade(int tower_size)
        {
            speed = tower_size / 3;
        }

        /// <summary>
        /// Each call advances count and adds a quarter-turn offset from count % 4, so consecutive
        /// particles head about 90 degrees apart while the pattern creeps round. Counts 1, 2, 3 and
        /// 4 give 91/360, 182/360, 273/360 and 4/360 of Constants.two_pi; the fraction can exceed
        /// 1, as in (270 + 359) / 360.
        /// </summary>
        protected override Vector2 DetermineVelocity()
        {
            count++;
            count = count % 360;

            int between = 90 * (count % 4);
            float radians_between = (between + count) / 360f;
            float radians = radians_between * Constants.two_pi;
            return MathUtils.FindComponents(radians, speed);
        }

        protected override Color DetermineColor()
        {
            return ParticleUtils.RandomColor(min_color, max_color);
        }

        protected override float DetermineScale()
        {
            // should be in between threshold or above
            return MathUtils.Next(size - variance, size + variance);
        }
    }

    public class HealAura : AuraParticles
    {
        public HealAura(LoadedContent loaded, Vector2 pos, int range)
            : base(loaded, pos, range)
        {
            size = 6;
            speed = 20;
            // range / speed is integer division: range 100 gives 5, plus 0.3 makes 5.3 seconds.
            expires = (range / speed) + .3f;
            min_color = new Color(.8f, .8f, .8f);
            max_color = new Color(.9f, .9f, .9f);
            color_alpha = .2f;
        }
    }

    /// <summary>
    /// Fires a 100-particle burst only every 4 seconds; min_parts 0 stops the base Update from
    /// refilling between bursts.
    /// </summary>
    public class RadarAura : AuraParticles
    {
        public RadarAura(LoadedContent loaded, Vector2 pos, int range)
            : base(loaded, pos, range)
        {
            emit_delay = 4;
            // Without this the base value of 1 would delay the first burst until 4 seconds had
            // accumulated.
            emit_elapsed = emit_delay;
            min_parts = 0;
        }
    }

    public class ShieldAura : AuraParticles
    {
        public ShieldAura(LoadedContent loaded, Vector2 pos, int range)
            : base(loaded, pos, range)
        {
            size = 10;
            speed = 16;
            // Integer division again: range 100 gives 6 + 0.3 = 6.3 seconds.
            expires = (range / speed) + .3f;
            min_color = new Color(.3f, .65f, .9f);
            max_color = new Color(.3f, .65f, 1f);
            color_alpha = .2f;
        }
    }

    public class SuperchargeAura : AuraParticles
    {
        public SuperchargeAura(LoadedContent loaded, Vector2 pos, int range)
            : base(loaded, pos, range)
        {
            size = 8;
            speed = 16;
            expires = (range / speed) + .3f;
            min_color = new Color(.4f, .9f, .65f);
            max_color = new Color(.4f, 1f, .65f);
            color_alpha = .1f;
        }
    }

    public class SolarAura : AuraParticles
    {
        public float duration
        {
            get { return expires; }
        }

        public SolarAura(LoadedContent loaded, Vector2 pos, int range)
            : base(loaded, pos, range)
        {
            size = 10;
            speed = 360;
            // Float division here: range 180 gives 0.5 seconds.
            expires = (float)range / speed;
            min_color = new Color(.5f, .7f, .9f);
            max_color = new Color(.5f, .9f, .9f);
            color_alpha = 1f;
            // Holds the system at 100 particles, since bursts and the base top-up both fill only
            // to 100 and replace expired ones on the next Update.
            max_parts = min_parts;
        }
    }

    // BOSSES
    public class SpineAura : AuraParticles
    {
        protected float rotation = 0;
        protected bool first_color = true;
        protected Color min_color_two = new Color(.7f, .7f, .3f);
        protected Color max_color_two = new Color(.9f, .9f, .4f);

        public SpineAura(LoadedContent loaded, Vector2 pos, int range) : base(loaded, pos, range)
        {
            speed = 16;
            // Integer division with no added margin: range 100 gives 6 seconds.
            expires = range / speed;
            size = 4;
            min_color = new Color(.7f, .3f, .7f);
            max_color = new Color(.9f, .4f, .9f);
            color_alpha = .5f;
        }

        /// <summary>
        /// Moves the emitter and sets its heading before running the aura Update; calling the
        /// one-argument Update leaves pos and rotation as they were.
        /// </summary>
        public void Update(float elapsed, Vector2 pos, float rotation)
        {
            this.pos = pos;
            this.rotation = rotation;
            base.Update(elapsed);
        }

        protected override Vector2 DetermineVelocity()
        {
            Vector2 speed_vector = MathUtils.FindComponents(rotation, speed);
            // Adds a push along rotation to the aura's rotating radial velocity.
            return speed_vector + base.DetermineVelocity();
        }

        /// <summary>
        /// The result is already scaled by color_alpha, and UpdateParticles scales start_color by
        /// up to color_alpha again, so with 0.5 the peak is 0.25 of the random color.
        /// </summary>
        protected override Color DetermineColor()
        {
            if (first_color)
            {
                first_color = false;
                return ParticleUtils.RandomColor(min_color, max_color) * color_alpha;
            }
            else
            {
                first_color = true;
                return ParticleUtils.RandomColor(min_color_two, max_color_two) * color_alpha;
            }
        }
    }

    // GOO
    public class GooParticles : ParticleSystem
    {
        /// <summary>
        /// range / 2 is integer division in DeterminePosition and DetermineVelocity, so range must
        /// be at least 2 or the divisor is 0.
        /// </summary>
        protected int range;
        protected int speed = 20;
        protected int size = 4;
        protected int variance = 2;

        protected Color min_color = new Color(.1f, .3f, .9f);
        protected Color max_color = new Color(.1f, .5f, .9f);
        /// <summary>
        /// Already multiplied by 0.1, so the border halo is faint.
        /// </summary>
        protected Color border_color = new Color(.3f, .4f, .6f) * .1f;
        protected float color_alpha = .1f;

        /// <summary>
        /// Keeps 400 maximum and a 0.01 second emit delay, but lowers min_parts to 1 and replaces
        /// the 3 second lifetime.
        /// </summary>
        public GooParticles(LoadedContent loaded, Vector2 pos, int range)
            : base(loaded, pos, 100, 400, 3f, .01f)
        {
            this.range = range;
            // range 100 gives 100 / 20 = 5 plus 0.4, so 5.4 seconds.
            expires = (range / speed) + .4f;
            min_parts = 1;
        }

        /// <summary>
        /// With a 0.01 second delay, an Update that emits resets emit_elapsed to 0 and the next one
        /// only adds elapsed, so one particle comes every other Update.
        /// </summary>
        public override void Update(float elapsed)
        {
            base.Update(elapsed);
            UpdateParticles();
        }

        /// <summary>
        /// Width and height follow sine and cosine of the age fraction at frequencies 11 and 9,
        /// each shifted into 0..2 and scaled to at most 2 / 200 * size, 0.04 for size 4. Color
        /// stays at start_color * color_alpha with no fade.
        /// </summary>
        protected void UpdateParticles()
        {
            float percent;
            float sine_x;
            float cosine_y;

            foreach (Particle part in parts)
            {
                percent = part.life_time / expires;

                sine_x = (float)Math.Sin(11 * percent) + 1;
                cosine_y = (float)Math.Cos(9 * percent) + 1;

                // * size because the vector_scale default gets set low.
                part.vector_scale.X = (sine_x / 200) * size;
                part.vector_scale.Y = (cosine_y / 200) * size;

                part.color = part.start_color * color_alpha;
            }
        }

        public override void Upgrade(int range)
        {
            this.range = range;
            expires = (range / speed) + .4f;
        }

        /// <summary>
        /// Each axis maps a random fraction of range to -1..1 and multiplies by speed: range 100
        /// gives Next(0, 100) / 50 - 1, times 20, so about -20..20.
        /// </summary>
        protected override Vector2 DetermineVelocity()
        {
            return new Vector2(-1 + (float)MathUtils.Next(0, range) / (range / 2),
                               -1 + (float)MathUtils.Next(0, range) / (range / 2)) * speed;
        }

        /// <summary>
        /// Multiplies by speed, not range, so spawn points fall in a square about speed units
        /// either side of pos.
        /// </summary>
        protected override Vector2 DeterminePosition()
        {
            return pos + new Vector2(-1 + (float)MathUtils.Next(0, range) / (range / 2),
                               -1 + (float)MathUtils.Next(0, range) / (range / 2)) * speed;
        }

        protected override Color DetermineColor()
        {
            return ParticleUtils.RandomColor(min_color, max_color);
        }

        protected override float DetermineScale()
        {
            // should be in between threshold or above
            return MathUtils.Next(size - variance, size + variance);
        }

        /// <summary>
        /// Uses vector_scale instead of scale, queuing a halo at double size in border_color before
        /// the body in its own color.
        /// </summary>
        public override void Draw(Vector2 screen_pos)
        {
            foreach (Particle part in parts)
            {
                // Drawn twice for border
                loaded.sprite_batch.Draw(loaded.circle, part.pos - screen_pos,
                    null, border_color, 0f, circle_center, part.vector_scale * 2,
                    SpriteEffects.None, 0f);

                loaded.sprite_batch.Draw(loaded.circle, part.pos - screen_pos,
                    null, part.color, 0f, circle_center, part.vector_scale,
                    SpriteEffects.None, 0f);
            }
        }
    }

    // ENGINES
    public class EngineParticles : ParticleSystem
    {
        protected float rotation;
        protected int enemy_size;
        protected int speed = 2;
        protected int spread = 4;
        protected int count = 0;
        protected int size = 5;

        /// <summary>
        /// Offset from the caller's position back to the emitter, recomputed each Update and reused
        /// by DeterminePosition.
        /// </summary>
        protected Vector2 adjustment;

        protected Color min_color = new Color(.86f, .41f, .08f);
        protected Color max_color = new Color(.75f, .12f, .08f);

        /// <summary>
        /// No minimum, at most 200 particles, a half-second life and zero emit delay, so one
        /// particle is emitted every Update while below 200; enemy_size is kept as a third in
        /// integers.
        /// </summary>
        public EngineParticles(LoadedContent loaded, Vector2 pos, int enemy_size)
            : base(loaded, pos, 0, 200, .5f, 0f)
        {
            this.enemy_size = enemy_size / 3;
        }

        /// <summary>
        /// Places the emitter at pos minus the FindComponents vector for rotation and enemy_size *
        /// scale, runs the base Update, then restyles every particle by age fraction. Color moves
        /// from min_color toward max_color and scale shrinks linearly to zero, overwriting new
        /// particles' values in the same call. At 0.25 of 0.5 seconds with size 5, scale is 0.5 * 5
        /// / 200 = 0.0125.
        /// </summary>
        public virtual void Update(float elapsed, Vector2 pos, float rotation)
        {
            float back_size = enemy_size * scale;
            this.rotation = rotation;
            adjustment = MathUtils.FindComponents(this.rotation, back_size);
            this.pos = pos - adjustment;
            base.Update(elapsed);

            foreach (Particle part in parts)
            {
                part.color = ParticleUtils.PercentColor(min_color, max_color, part.life_time / expires);
                part.scale = (1 - (part.life_time / expires)) * size / 200;
            }
        }

        /// <summary>
        /// The scale stays set for later three-argument calls.
        /// </summary>
        public virtual void Update(float elapsed, Vector2 pos, float rotation, float scale)
        {
            this.scale = scale;
            Update(elapsed, pos, rotation);
        }

        /// <summary>
        /// Takes a vector perpendicular to adjustment on a randomly chosen side, divides it by
        /// enemy_size and multiplies by a random 0..1 fraction and spread, scattering spawns
        /// sideways from the emitter.
        /// </summary>
        protected override Vector2 DeterminePosition()
        {
            Vector2 out_vector;

            if (MathUtils.NextDouble() > .5)
            {
                out_vector = new Vector2(-adjustment.Y, adjustment.X);
            }
            else
            {
                out_vector = new Vector2(adjustment.Y, -adjustment.X);
            }

            out_vector = (out_vector / enemy_size) *
                MathUtils.Next(0, 100) / 100f * spread;

            return pos + out_vector;
        }

        protected override Vector2 DetermineVelocity()
        {
            // With speed 2 the drift is at most 0.02 units per second along rotation, so particles
            // stay near their spawn point.
            float actual_speed = (float)MathUtils.Next(0, speed) / 100;
            return MathUtils.FindComponents(rotation, actual_speed);
        }

        /// <summary>
        /// Update recolors each particle by age before it is drawn.
        /// </summary>
        protected override Color DetermineColor()
        {
            return min_color;
        }

        protected override float DetermineScale()
        {
            int variance = 1;

            return MathUtils.Next(size - variance, size + variance);
        }
    }

    public class MuskratEngine : EngineParticles
    {
        /// <summary>
        /// Uses half of enemy_size instead of the base third, so 30 gives 15 rather than 10.
        /// </summary>
        public MuskratEngine(LoadedContent loaded, Vector2 pos, int enemy_size) :
            base(loaded, pos, enemy_size)
        {
            // smaller engine, not as spread out
            this.enemy_size = enemy_size / 2;
            spread = 1;
            size = 4;
            min_color = new Color(.86f, .41f, .58f);
            max_color = new Color(.75f, .12f, .58f);
        }
    }

    public class RoadrunnerParticles : EngineParticles
    {
        public RoadrunnerParticles(LoadedContent loaded, Vector2 pos, int enemy_size) :
            base(loaded, pos, enemy_size)
        {
            // Float division then truncation: enemy_size 44 gives 20.
            this.enemy_size = (int)(enemy_size / 2.2f);
            spread = 1;
            size = 3;
            min_color = new Color(.9f, .1f, 0);
            max_color = new Color(.7f, 0f, 0f);
        }
    }

    /// <summary>
    /// Drives two RoadrunnerParticles emitters splayed by angle either side of the heading; both
    /// Update overloads and Draw forward only to those two.
    /// </summary>
    public class RoadrunnerEngine : EngineParticles
    {
        RoadrunnerParticles first_system;
        RoadrunnerParticles second_system;
        float angle = .65f;

        public RoadrunnerEngine(LoadedContent loaded, Vector2 pos, int enemy_size)
            : base(loaded, pos, enemy_size)
        {
            first_system = new RoadrunnerParticles(loaded, pos, enemy_size);
            second_system = new RoadrunnerParticles(loaded, pos, enemy_size);
        }

        public override void Update(float elapsed, Vector2 pos, float rotation)
        {
            // Passes scale 1 on every call, unlike the base three-argument overload, which keeps
            // the last scale.
            Update(elapsed, pos, rotation, 1f);
        }

        public override void Update(float elapsed, Vector2 pos, float rotation, float scale)
        {
            first_system.Update(elapsed, pos, rotation + angle, scale);
            second_system.Update(elapsed, pos, rotation - angle, scale);
        }

        public override void Draw(Vector2 screen_pos)
        {
            first_system.Draw(screen_pos);
            second_system.Draw(screen_pos);
        }
    }

    // EXPLOSION

    public class ExplosionParticles : ParticleSystem
    {
        protected int range;
        protected int speed = 60;
        protected int size = 6;

        protected Color min_color = new Color(.7f, .2f, .1f);
        protected Color max_color = new Color(.9f, .4f, .1f);

        protected int count = 0;

        /// <summary>
        /// min_parts and max_parts are both 400, so the first Update fills to 400 through the
        /// top-up loop and each later Update replaces any that expired.
        /// </summary>
        public ExplosionParticles(LoadedContent loaded, Vector2 pos, int range)
            : base(loaded, pos, 400, 400, 1, 1)
        {
            this.range = range;
            // Integer division: range 120 gives 2 seconds, and any range below 60 gives 0.
            expires = range / speed;
        }

        /// <summary>
        /// Alpha rises and falls linearly, peaking at 0.5 halfway: an age fraction of 0.25 and one
        /// of 0.75 both give 0.25.
        /// </summary>
        public override void Update(float elapsed)
        {
            base.Update(elapsed);

            float alpha;
            float percentage;

            foreach (Particle part in parts)
            {
                percentage = part.life_time / expires;

                if (percentage < .5)
                {
                    alpha = percentage;
                }
                else
                {
                    alpha = 1 - percentage;
                }

                part.color = part.start_color * alpha;
            }
        }

        /// <summary>
        /// Same quarter-turn stepping as AuraParticles, with speed drawn from Next(50, 70) for the
        /// default 60.
        /// </summary>
        protected override Vector2 DetermineVelocity()
        {
            count++;
            count = count % 360;

            int between = 90 * (count % 4);

            float radians_between = (between + count) / 360f;
            float radians = radians_between * Constants.two_pi;
            int actual_speed = MathUtils.Next(speed - 10, speed + 10);

            return MathUtils.FindComponents(radians, actual_speed);
        }

        protected override Color DetermineColor()
        {
            return ParticleUtils.RandomColor(min_color, max_color);
        }

        protected override float DetermineScale()
        {
            int variance = 2;

            return MathUtils.Next(size, size + variance);
        }
    }

    // UTILS
    public static class ParticleUtils
    {
        /// <summary>
        /// Picks each channel independently between the two colors' byte values and builds an
        /// opaque Color from the 0..1 floats.
        /// </summary>
        public static Color RandomColor(Color min_color, Color max_color)
        {
            float r = MathUtils.Next(min_color.R, max_color.R) / 255f;
            float g = MathUtils.Next(min_color.G, max_color.G) / 255f;
            float b = MathUtils.Next(min_color.B, max_color.B) / 255f;

            return new Color(r, g, b);
        }

        /// <summary>
        /// Linear interpolation per channel; the bytes promote to int before subtracting, so a min
        /// above max runs downward. R from 200 to 100 at percent 0.25 gives 175 / 255.
        /// </summary>
        public static Color PercentColor(Color min_color, Color max_color, float percent)
        {
            float r = (min_color.R + (max_color.R - min_color.R) * (percent)) / 255f;
            float g = (min_color.G + (max_color.G - min_color.G) * (percent)) / 255f;
            float b = (min_color.B + (max_color.B - min_color.B) * (percent)) / 255f;

            return new Color(r, g, b);
        }
    }
}
