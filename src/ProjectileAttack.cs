/*
 * Base for attacks drawn as a moving image. It stores the sprite and its size and places the
 * sprite so its center starts on the source fighter's center. Movement, drawing and completion are
 * left to subclasses through speed, constant_speed and the abstract members.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace xna
{
public abstract class ProjectileAttack : Attack
{

	public float constant_speed;
	public Vector2 speed;

	protected Texture2D image;
	protected Vector2 pos;
	protected Vector2 relative_center;
	protected float width;
	protected float height;

	protected virtual string imageString {get; set;}

	protected Rectangle screen_rect;
	protected bool drawable;
	protected float grid_size;

	public Vector2 center {
		get {
			return pos + relative_center;
		}
	}

	public ProjectileAttack (Utils.LoadedContent loaded, Texture2D image, Fighter source, Fighter target) :
		base (loaded, source, target)
	{
		this.image = image;
		width = this.image.Width;
		height = this.image.Height;
		relative_center = new Vector2(width / 2, height / 2);
		// Subtracting half the image size makes center equal source.center at creation.
		pos = source.center - relative_center;
		screen_rect = loaded.screen_rect;
		drawable = false;

		// Only the X component is kept, as a single cell size.
		grid_size = loaded.grid_size.X;
	}
}

}
