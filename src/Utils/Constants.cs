/*
 * Float forms of common angle multiples and of the square root of two, cast once from double for
 * use in rotation math.
 */
using System;

namespace Utils {
    public static class Constants {
        public static float half_pi = (float) (Math.PI / 2), pi = (float) Math.PI, three_halves_pi = (float) (3 * Math.PI / 2), two_pi = (float) (2 * Math.PI);
        public static float two_fifths_pi = (float) (2 * Math.PI / 5);
        public static float two_sqrt = (float) Math.Sqrt(2);
    }
}
