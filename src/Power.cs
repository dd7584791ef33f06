/*
 * Base for placeable powers: it holds an icon image, a top-left position and a center derived from
 * the image size. Update runs only while active, stepping any particle system, playing the sound
 * once and counting time until duration is reached. At that point it deactivates the power and
 * hides its icon for good. Subclasses supply the stats, drawing and damage.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;

namespace xna
{
	public abstract class Power
	{
		protected Texture2D image;
		public Vector2 relative_center;
		public int width;
		public int height;
		public Utils.LoadedContent loaded;
		public Vector2 pos;
		protected SoundEffect attack_sound;
		protected Effects.ParticleSystem particle_system;
		/// <summary>
		/// Starts false, so a new power only shows its icon until a caller sets active.
		/// </summary>
		public bool active = false;
		protected bool dont_draw = false;
		public float elapsed = 0f;
		protected bool played_sound = false;

		public virtual int cost {get;set;}
		public virtual string name {get;set;}
		public virtual float duration {get;set;}
		public virtual int power {get;set;}
		public virtual int range {get;set;}

		public Vector2 center {
			get {
				return pos + relative_center;
			}
		}

		public Power (Utils.LoadedContent loaded, Texture2D image, SoundEffect attack_sound, float x, float y)
		{
			pos = new Vector2 (x, y);
			this.image = image;
			width = this.image.Width;
			height = this.image.Height;
			// This is half the image size. For example, a 40x30 image gives (20, 15), so center is
			// the middle of the image.
			relative_center = new Vector2 (width, height) / 2;
			this.loaded = loaded;
			this.attack_sound = attack_sound;
		}

		public virtual void Update(float elapsed){
			if (this.active) {
				if (particle_system != null) {
					particle_system.Update (elapsed);
				}

				if (attack_sound != null && !played_sound) {
					loaded.sound_utils.Play (attack_sound);
					played_sound = true;
				}

				this.elapsed += elapsed;
				// With duration 1 and 1/60 s frames, this ends after about 60 active updates.
				// dont_draw then stops the base Draw from ever showing the icon again.
				if (this.elapsed >= duration) {
					active = false;
					dont_draw = true;
				}
			}
		}

		public virtual void Draw(Vector2 screen_pos) {
			if (!dont_draw) {
				loaded.sprite_batch.Draw (image, pos - screen_pos, Color.White);
			}
		}

		public virtual List<Explosion> Damage (List<Enemy> enemies) {
			// to be overwritten
			return new List<Explosion>();
		}
	}
}
