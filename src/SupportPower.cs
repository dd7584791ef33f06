using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace xna
{
	/// <summary>
	/// Base for powers that affect towers. healing, protection and stat_increase stay 0 unless a
	/// derived class overrides them.
	/// </summary>
	public abstract class SupportPower : Power
	{
		public virtual int healing {get;set;}
		public virtual float protection {get;set;}
		public virtual float stat_increase {get;set;}

		public SupportPower (Utils.LoadedContent loaded, Texture2D image, SoundEffect attack_sound, float x, float y) :
				base (loaded, image, attack_sound, x, y)
		{
		}

		/// <summary>
		/// Registers each tower within range once. A distance equal to range counts, unlike the
		/// strict check in Bomb.
		/// </summary>
		public virtual void Support (List<Tower> towers) {
			// to be overwritten
			foreach (var tower in towers) {
				if (!tower.support_powers.Contains (this)) { // the tower isn't under the effects of this support power
					if (Vector2.Distance (center, tower.center) <= range) { // it is in range
						tower.support_powers.Add (this);
					}
				}
			}
		}

		public virtual void Apply (Tower tower) {
			// to be overwritten
		}
	}
}
