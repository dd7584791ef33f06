/*
 * Base behaviour for the enemies. On each Update it drops curse towers that are inactive or out of
 * range, then moves the enemy straight toward a chosen scoring zone at a speed lowered by the
 * strongest remaining curse. It also turns the enemy to face that zone and fires at its current
 * target once the cooldown has passed. The zone is picked at random from the enemy's own copy of
 * the zone list, and inactive zones are discarded as they turn up. PredictPosition lets
 * projectiles lead the enemy along its straight path. Copy rebuilds the same concrete type through
 * EnemyUtils.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public abstract class Enemy: Fighter {
        //Speeds in pixels per second, rotation in radians per second
        public int raw_speed;

        public int reward;
        public int scoring_damage;
        protected List<ScoringZone> scoring_zones;
        public ScoringZone target_zone;

        /// <summary>
        /// When true, Update keeps the target after firing instead of clearing it.
        /// </summary>
        public bool maintain_target = false;

        /// <summary>
        /// Support towers currently slowing this enemy. Update prunes this list, and less_speed
        /// reads the strongest entry.
        /// </summary>
        public List<SupportTower> curse_towers = new List<SupportTower>();

        public override Vector2 speed {
            get {
                return Speed();
            }
        }

        /// <summary>
        /// The fraction of speed taken away is the largest curse_speed read as a percentage. For
        /// example, curse speeds 20 and 35 give 0.35. With no cursing tower it is 0.
        /// </summary>
        public float less_speed {
            get {
                if (curse_towers.Count > 0) {
                    int curse_speed = curse_towers.Max(tower => tower.curse_speed);
                    return curse_speed / 100f;
                } else return 0;
            }
        }

        /// <summary>
        /// Scalar speed after the curse. For example, raw_speed 50 with less_speed 0.35 gives 32.5
        /// pixels per second, and a curse_speed of 100 gives 0.
        /// </summary>
        public float constant_speed {
            get {
                return raw_speed * (1 - less_speed);
            }
        }

        public Enemy(LoadedContent loaded, Texture2D image, SoundEffect attack_sound, float x, float y, List<ScoringZone> scoring_zones) : base (loaded, image, attack_sound, x, y) {
            // Copies the list so that the removals in TargetZone change only this enemy's list,
            // not the caller's.
            this.scoring_zones = scoring_zones.ToList();
            target_zone = TargetZone();
        }

        public override Attack Update(float elapsed, List<Fighter> towers) {
            base.Update(elapsed, towers);

            // Pruning happens before Speed is computed, so this frame's movement only counts
            // curses from live towers still within their range.
            ListUtils.RemoveAll(curse_towers, tower => {
                return !tower.active || Vector2.Distance(this.center, tower.center) > tower.range;
            });

            Vector2 speed = this.Speed();
            pos += speed * elapsed;
            Vector2 point = RotationPoint();
            // The enemy turns to face RotationPoint, which is the target zone for a plain enemy.
            rotation = MathUtils.FindRotation(point, center);
            Attack attack = null;
            // Fires only when there is a target and last_firing has reached cooldown. An inactive
            // target is dropped without firing, and the timer is not reset.
            if (target != null && last_firing >= cooldown) {
                if (target.active) {
                    if (attack_sound != null) {
                        loaded.sound_utils.Play(attack_sound, volume);
                    }
                    attack = Attack(target);
                    last_firing = 0;
                    // Unless maintain_target is set, the target is cleared after every shot, so
                    // one must be found again before the next.
                    if (!maintain_target) {
                        target = null;
                    }
                } else {
                    target = null;
                }
            }
            return attack;
        }

        /// <summary>
        /// Re-picks the zone when it is missing or inactive. It then returns a vector of length
        /// constant_speed pointing from the enemy's center to the zone's center, or zero when no
        /// active zone remains.
        /// </summary>
        public virtual Vector2 Speed() {
            if (target_zone == null || !target_zone.active) {
                target_zone = TargetZone();
            }

            Vector2 speed = Vector2.Zero;
            if (target_zone != null) {
                Vector2 displacement = target_zone.center - this.center;
                float distance = Vector2.Distance(this.center, target_zone.center);
                Vector2 dir_to_add = displacement / distance;
                speed = dir_to_add * constant_speed;
            }

            return speed;
        }

        /// <summary>
        /// The point the enemy faces. With no zone it falls back to the origin.
        /// </summary>
        public virtual Vector2 RotationPoint() {
            if (target_zone != null) {
                return target_zone.center;
            } else return Vector2.Zero;
        }

        /// <summary>
        /// With one zone, that zone is taken directly. Otherwise one is picked by ordering on
        /// random keys. An inactive pick is removed and the choice repeats, so the result is an
        /// active zone, or null once the list is empty.
        /// </summary>
        protected ScoringZone TargetZone() {
            ScoringZone target_zone = null;

            if (scoring_zones.Count > 0) {
                if (scoring_zones.Count == 1) {
                    //Though unnecessary at the moment, this code keeps the AI from having to constantly use LINQ
                    target_zone = scoring_zones[0];
                } else {
                    target_zone = scoring_zones.OrderBy(scoring_zone => MathUtils.Next()).Take(1).Single();
                }

                if (!target_zone.active) {
                    scoring_zones.Remove(target_zone);
                    return TargetZone();
                }
            }
            return target_zone;
        }

        /// <summary>
        /// Advances the center by the current velocity over elapsed. When at_launch is set, that
        /// point is the answer.
        /// </summary>
        public virtual Vector2 PredictPosition(float elapsed, Vector2 projectile_center, float projectile_speed, bool at_launch) {
            Vector2 speed_at_elapsed = Speed();
            Vector2 center_at_elapsed = this.center + speed_at_elapsed * elapsed;

            if (at_launch) {
                return center_at_elapsed;
            } else {
                // The enemy is at (p,q) moving at (a,b), and the projectile starts at (h,k) with
                // speed vc. Each quadratic root is a candidate y component v of the projectile's
                // velocity. Setting q + b·t equal to k + v·t gives t = (k − q)/(b − v).
                float p = center_at_elapsed.X, q = center_at_elapsed.Y, a = speed_at_elapsed.X, b = speed_at_elapsed.Y;
                float h = projectile_center.X, k = projectile_center.Y, vc = projectile_speed;

                float time;
                double A = 2 * h * p - Math.Pow(p, 2) - Math.Pow(h, 2) + Math.Pow(k, 2) - 2 * q * k + Math.Pow(q, 2);
                double B = 2 * b * Math.Pow(p, 2) - 2 * q * a * p + 2 * a * k * p - 4 * h * b * p + 2 * q * a * h - 2 * a * h * k + 2 * b * Math.Pow(h, 2);
                double C = -Math.Pow(k, 2) * Math.Pow(vc, 2) - Math.Pow(q, 2) * Math.Pow(vc, 2) - Math.Pow(q, 2) * Math.Pow(a, 2) - Math.Pow(a, 2) * Math.Pow(k, 2) - Math.Pow(p, 2) * Math.Pow(b, 2) - Math.Pow(h, 2) * Math.Pow(b, 2) + 2 * q * k * Math.Pow(vc, 2) + 2 * p * h * Math.Pow(b, 2) + 2 * q * k * Math.Pow(a, 2) + 2 * p * q * a * b - 2 * q * a * h * b - 2 * p * a * k * b + 2 * a * h * k * b;

                if (Math.Pow(B, 2) - 4 * A * C > 0) {
                    double root1_y = (-B + Math.Sqrt(Math.Pow(B, 2) - 4 * A * C)) / (2 * A);
                    double root2_y = (-B - Math.Sqrt(Math.Pow(B, 2) - 4 * A * C)) / (2 * A);

                    double root1_time = (k - q) / (b - root1_y);
                    double root2_time = (k - q) / (b - root2_y);
                    if (root1_time > root2_time) {
                        time = (float)root1_time;
                    } else {
                        time = (float)root2_time;
                    }
                } else {
                    // When the first discriminant is not positive, the same meeting is solved for
                    // the x component instead, using t = (h − p)/(a − v).
                    A = Math.Pow(p, 2) - 2 * p * h - Math.Pow(q, 2) + 2 * q * k + Math.Pow(h, 2) - Math.Pow(k, 2);
                    B = -2 * p * q * b + 2 * p * k * b + 2 * a * Math.Pow(q, 2) - 4 * q * a * k + 2 * q * h * b + 2 * a * Math.Pow(k, 2) - 2 * h * k * b;
                    C = -Math.Pow(p, 2) * Math.Pow(vc, 2) - Math.Pow(p, 2) * Math.Pow(b, 2) + 2 * p * q * a * b + 2 * p * h * Math.Pow(vc, 2) - 2 * p * a * k * b + 2 * p * h * Math.Pow(b, 2) - Math.Pow(q, 2) * Math.Pow(a, 2) + 2 * q * k * Math.Pow(a, 2) - 2 * q * a * h * b - Math.Pow(vc, 2) * Math.Pow(h, 2) - Math.Pow(a, 2) * Math.Pow(k, 2) + 2 * a * h * k * b - Math.Pow(h, 2) * Math.Pow(b, 2);

                    double discriminant = Math.Pow(B, 2) - 4 * A * C;
                    double root1_x = (-B + Math.Sqrt(discriminant)) / (2 * A);
                    double root2_x = (-B - Math.Sqrt(discriminant)) / (2 * A);

                    double root1_time = (h - p) / (a - root1_x);
                    double root2_time = (h - p) / (a - root2_x);
                    if (root1_time > root2_time) {
                        time = (float)root1_time;
                    } else {
                        time = (float)root2_time;
                    }
                }

                // The larger of the two candidate times is used to advance the enemy along its
                // straight path.
                return center_at_elapsed + speed_at_elapsed * time;
            }
        }

        /// <summary>
        /// Makes a fresh enemy of the same runtime type at the same position. It passes this
        /// enemy's already pruned zone list, which the new constructor copies again. Only rotation
        /// and color_modifier are carried over, and everything else is whatever the constructor
        /// sets.
        /// </summary>
        public override Fighter Copy() {
            Fighter copy = EnemyUtils.GetEnemy(this.GetType(), loaded, pos.X, pos.Y, scoring_zones);
            copy.rotation = this.rotation;
            copy.color_modifier = color_modifier;
            return copy;
        }
	}
}
