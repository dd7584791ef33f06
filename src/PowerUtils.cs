/*
 * Builds a power by reflection, invoking the subtype's constructor that takes (LoadedContent,
 * float, float) with pos split into x and y. A type lacking that exact constructor makes
 * GetConstructor return null, so Invoke fails.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using System.Reflection;

namespace xna
{
	public static class PowerUtils
	{
        public static Power GetPower(Type power_type, Utils.LoadedContent loaded, Vector2 pos)
        {
            var constructor = power_type.GetConstructor(constructor_types);
            var parameters = new object[] { loaded, pos.X, pos.Y };
            return (Power)constructor.Invoke(parameters);
        }

		public static Type[] constructor_types = new Type[]{typeof(Utils.LoadedContent), typeof(float), 
			typeof(float)};
	}
}
