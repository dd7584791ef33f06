/*
 * A menu entry that draws its text and, when picked, builds the next Menu or Level by reflection
 * from a stored Type. Menu types need a public constructor taking only LoadedContent. Level types
 * need one taking LoadedContent and bool, and restart is the bool passed. Menu.Update reads
 * locked, quit_on_select and purchase_on_select to decide what a confirm press does.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Utils;

namespace xna {
	public class MenuItem {
		protected Utils.LoadedContent loaded;
		protected string text;
		public Vector2 pos;

		protected Type level;
		protected Type menu;
		public static Type[] menu_constructor_types = {typeof(Utils.LoadedContent)};
		public static Type[] level_constructor_types = {typeof(Utils.LoadedContent), typeof(bool)};

		public bool locked = false;
		public bool quit_on_select = false;
		public bool purchase_on_select = false;
		public bool restart = false;

		///Init///
		public MenuItem(Utils.LoadedContent loaded, string text, float x, float y, Type menu, Type level, bool locked = false) {
			this.loaded = loaded;
			this.text = text;
			this.pos = new Vector2(x, y);
			this.menu = menu;
			this.level = level;
			this.locked = locked;
		}

		///Draw///
		public void Draw(bool active) {
			Color color = loaded.hud_color;
			if(locked) {color = loaded.text_gray;}
			// The active item gets a trailing "!" and is drawn four times, each one pixel off
			// diagonally in the shadow color, then once on top in the main color, giving an
			// outline.
			if(active) {
				Vector2 offset_plus = new Vector2(1, 1);
				Vector2 offset_minus = new Vector2(1, -1);
				Color shadow = loaded.dark_red;
				if(locked) {shadow = loaded.darker_red;}
				DrawUtils.DrawText(loaded, loaded.normal_font, text+"!", pos + offset_plus, shadow);
				DrawUtils.DrawTextNoShadow(loaded, loaded.normal_font, text+"!", pos - offset_plus, shadow);
				DrawUtils.DrawTextNoShadow(loaded, loaded.normal_font, text+"!", pos + offset_minus, shadow);
				DrawUtils.DrawTextNoShadow(loaded, loaded.normal_font, text+"!", pos - offset_minus, shadow);
				DrawUtils.DrawTextNoShadow(loaded, loaded.normal_font, text+"!", pos, color);
			}
			else {
				DrawUtils.DrawText(loaded, loaded.normal_font, text, pos, color);
			}
		}

		///Level
		virtual public Level SelectLevel() {
			if(level != null) {
				// Menu music is stopped before the level is built.
				MediaPlayer.Stop();
				// GetConstructor returns null when no constructor matches, and Invoke would then
				// throw.
				ConstructorInfo cons = level.GetConstructor(level_constructor_types);
				var param = new object[] {loaded, restart};
				return (Level) cons.Invoke(param);
			}
			return null;
		}

		///Sub Level
		virtual public Level SelectLevel(int bank, System.Collections.Generic.List<ScoringZone> scoring_zones, int max_health, System.Collections.Generic.List<Tower> towers) {
			// Always null here; subclasses override it to rebuild a level from saved state.
			return null;
		}

		///Menu///
		public Menu SelectMenu() {
			if(menu != null) {
				ConstructorInfo cons = menu.GetConstructor(menu_constructor_types);
				var param = new object[] {loaded};
				return (Menu) cons.Invoke(param);
			}
			return null;
		}

	}
}
