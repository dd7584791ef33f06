/*
 * Stores saved progress, which is only a level number.
 */
using Microsoft.Xna.Framework;

namespace Utils
{
	public struct SaveGameData
	{
		public int level;
	}
}
