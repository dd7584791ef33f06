/*
 * Angle and random helpers. One Random instance, created in the static constructor, backs every
 * random method.
 */
using System;
using Microsoft.Xna.Framework;

namespace Utils {
    public static class MathUtils {
        private static readonly Random random;

        static MathUtils() {
            random = new Random();
        }

        public static int Next() {
            return random.Next();
        }

        public static int Next(int min, int max) {
            return random.Next(min, max);
        }

        public static double NextDouble() {
            return random.NextDouble();
        }

        /// <summary>
        /// Returns the angle of the direction from pos2 to pos1 in [0, 2π), measured from +x toward
        /// +y and computed per quadrant so it is never negative. For example, pos1 one unit left of
        /// pos2 gives Atan2(1, 0) + π/2 = π.
        /// </summary>
        public static float FindRotation(Vector2 pos1, Vector2 pos2) {
            float local_rotation;
            if (pos1.X >= pos2.X && pos1.Y >= pos2.Y) {
                local_rotation = (float)Math.Atan2(pos1.Y - pos2.Y, pos1.X - pos2.X);
            } else if (pos1.X < pos2.X && pos1.Y >= pos2.Y) {
                local_rotation = (float)Math.Atan2(pos2.X - pos1.X, pos1.Y - pos2.Y) + Constants.half_pi;
            } else if (pos1.X < pos2.X && pos1.Y < pos2.Y) {
                local_rotation = (float)Math.Atan2(pos2.Y - pos1.Y, pos2.X - pos1.X) + Constants.pi;
            } else {
                local_rotation = (float)Math.Atan2(pos1.X - pos2.X, pos2.Y - pos1.Y) + Constants.three_halves_pi;
            }
            return local_rotation;
        }

        /// <summary>
        /// Splits a length along an angle into x and y parts, using the same angle convention as
        /// FindRotation.
        /// </summary>
        public static Vector2 FindComponents(double rotation, float hypotenuse) {
            double x = hypotenuse * Math.Cos(rotation);
            double y = hypotenuse * Math.Sin(rotation);
            return new Vector2((float) x, (float) y);
        }

        /// <summary>
        /// Takes the absolute value of a Box–Muller normal sample and subtracts 1 until it is at
        /// most 1, so results lie in [0, 1]. Using 1 − u1 keeps the logarithm's argument above
        /// zero.
        /// </summary>
        public static float Gaussian() {
            double u1 = random.NextDouble(); //these are uniform(0,1) random doubles
            double u2 = random.NextDouble();
            float result = (float) Math.Abs(Math.Sin(2.0 * Math.PI * u2) * Math.Sqrt(-2.0 * Math.Log(1.0 - u1)));
            while (result > 1) {
                result--;
            }
            return result;
        }
    }
}
