/*
 * Gives fighters a one-shot attack. Each Update asks Complete, and on the update where it is first
 * true it damages the target, adds any ExtraAttack explosions and clears active, then returns
 * every explosion produced.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace xna
{
public abstract class Attack
{
	protected Utils.LoadedContent loaded;
	protected Fighter source;
	protected Fighter target;
	public int power;
	public bool active = true;

	public Attack (Utils.LoadedContent loaded, Fighter source, Fighter target)
	{
		this.loaded = loaded;
		this.source = source;
		this.target = target;
		// Power is read from the source once, here, so later changes to source.power don't alter
		// attacks already created.
		power = source.power;
	}

	public abstract void Draw(Vector2 screen_pos);

	public abstract bool Complete();

	public virtual List<Explosion> Update(float elapsed, List<Enemy> enemies, List<Tower> towers) {
		var explosions = new List<Explosion>();
		if (Complete()) {
			// An inactive target takes no damage, but ExtraAttack still runs and active is still
			// cleared.
			if(target.active) {
				var explosion = target.Damage(power);
				if (explosion != null) {
					explosions.Add(explosion);
				}
			}
			var extra_explosions = ExtraAttack(enemies, towers);
			explosions.AddRange(extra_explosions);
			active = false; // the attack is now complete, and it should be stopped
		}
		return explosions;
	}

	public virtual List<Explosion> ExtraAttack (List<Enemy> enemies, List<Tower> towers) {
		// to be overwritten by derived class to perform extra attacks beyond the usual target.Damage(this.power)
		return new List<Explosion>();
	}
}

}
