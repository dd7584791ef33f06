/*
 * Creates explosions either by type through reflection or as a random small one.
 */
using System;

using Microsoft.Xna.Framework;

using Utils;

namespace xna
{
    public static class ExplosionUtils
    {
        public static Type[] constructor_types = new Type[] { typeof(LoadedContent), typeof(Fighter), typeof(Vector2) };

        public static Explosion GetExplosion(Type type, LoadedContent loaded,  Fighter fighter, Vector2 speed)
        {
            // The type must have a public constructor taking exactly LoadedContent, Fighter and
            // Vector2; otherwise GetConstructor returns null and the Invoke below throws.
            System.Reflection.ConstructorInfo constructor = type.GetConstructor(constructor_types);
            object[] parameters = new object[] { loaded, fighter, speed };

            return (Explosion)constructor.Invoke(parameters);
        }

        public static Explosion GetSmallExplosion(LoadedContent loaded, Fighter fighter, Vector2 speed)
        {
            Explosion explosion;
            // Even split: ExplosionA below .5, ExplosionB otherwise.
            if (MathUtils.NextDouble() < .5)
            {
                explosion = new ExplosionA(loaded, fighter, speed);
            }
            else
            {
                explosion = new ExplosionB(loaded, fighter, speed);
            }

            return explosion;
        }
    }
}
