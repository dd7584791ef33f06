/*
 * An enemy that circles its target once it has an active one, rather than heading for a scoring
 * zone. It fires energy orbs while orbiting and keeps the same target between shots. Speed turns
 * the direction to the target by a quarter turn, and orbit fixes which way round it goes. Without
 * a target it resets orbit and falls back to seeking zones. PredictOrbit rotates a point about the
 * target by the arc travelled, and PredictPosition uses it so projectiles can lead the gnat.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public class Gnat: EngineEnemy {
        protected Tower tower;

        public override int range {
            get {
                return 120;
            }
        }

        public override int power {
            get {
                return 10;
            }
        }

        public override float cooldown {
            get {
                return 2.4F;
            }
        }

        protected int orbit = 0;

        public Gnat(LoadedContent loaded, float x, float y, List<ScoringZone> scoring_zones) : base(loaded, loaded.gnat, loaded.energy_orb_sound, x, y, scoring_zones) {
			raw_speed = 70;
			reward = 60;
			scoring_damage = 100;
            maintain_target = true;
            health = 300;

            particle_system = new Effects.EngineParticles(loaded, this.center, this.width);
			// Clears the zone the base constructor picked. When there is no target, the base Speed
			// picks a zone again on first use.
			target_zone = null;
		}

        public override Vector2 Speed() {
            if (target != null && target.active) {
                float distance = Vector2.Distance(this.center, target.center);
                Vector2 dir_to_add = (target.center - this.center) / distance;
                Vector2 speed_to_set = dir_to_add * constant_speed;
                // Orbit 0 means no direction has been chosen for this target yet. The heading of
                // the perpendicular (−y, x) is compared with the current facing: within a quarter
                // turn orbit becomes −1, otherwise 1.
                if (orbit == 0) {
                    float rotation = MathUtils.FindRotation(this.center + new Vector2(-speed_to_set.Y, speed_to_set.X), this.center);
                    if (Math.Abs(this.rotation - rotation) < Constants.half_pi) {
                        orbit = -1;
                    } else {
                        orbit = 1;
                    }
                }

                // The result is the direction to the target turned a quarter turn, so its length
                // stays constant_speed. For example, speed_to_set (70, 0) with orbit 1 gives (0,
                // −70).
                return new Vector2(orbit * speed_to_set.Y, -orbit * speed_to_set.X);
            } else {
                // Resetting here means the next target gets its orbit direction chosen afresh.
                orbit = 0;
                return base.Speed();
            }
        }

        public override Vector2 RotationPoint() {
            if (target != null && target.active) {
                // While orbiting, the gnat faces along its own velocity.
                return center + Speed();
            } else return base.RotationPoint();
        }

		public override Fighter FindTarget(List<Fighter> towers) {
            if (towers.Count > 0) {
                // Once any tower is available the zone is dropped. After the target is lost, Speed
                // chooses a new random zone.
                target_zone = null;
            }

			return FindNearest(towers);
		}

        public override Attack Attack(Fighter target) {
            return new EnergyOrbAttack(loaded, this, (Tower) target);
        }

        /// <summary>
        /// Requires a non-null target. Rotates starting_center about the target by the angle that
        /// matches the distance covered in elapsed, keeping the radius the same. For example, speed
        /// 70 over 1 second is a 70 pixel arc, and at radius 100 that is 0.7 radians, signed by
        /// orbit. The modulo drops whole laps.
        /// </summary>
        public Vector2 PredictOrbit(float elapsed, Vector2 starting_center) {
            Vector2 target_center = target.center;

            float change = constant_speed * elapsed;
            float radius = Vector2.Distance(starting_center, target_center);
            float circumference = Constants.two_pi * radius;
            float arc_length = change % circumference;
            arc_length = orbit * arc_length;
            float theta = arc_length / radius;

            double cos = Math.Cos(theta);
            double sin = Math.Sin(theta);

            Vector2 pos = starting_center - target_center;
            double fin_x = pos.X * cos - pos.Y * sin;
            double fin_y = pos.X * sin + pos.Y * cos;

            Vector2 rotated_vector = new Vector2((float)fin_x, (float)fin_y);
            return target_center + rotated_vector;
        }

        public override Vector2 PredictPosition(float elapsed, Vector2 projectile_center, float projectile_speed, bool at_launch) {
            if (target != null) {
                // Without at_launch, the projectile's flight time is estimated as its straight
                // distance to this point divided by its speed. The orbit is then advanced once
                // more from here by that time.
                Vector2 center_at_elapsed = PredictOrbit(elapsed, this.center);

                if (at_launch) {
                    return center_at_elapsed;
                } else {
                    float change = Vector2.Distance(center_at_elapsed, projectile_center);
                    float time = change / projectile_speed;

                    return PredictOrbit(time, center_at_elapsed);
                }
            } else return base.PredictPosition(elapsed, projectile_center, projectile_speed, at_launch);
        }
    }
}
