/*
 * Drives the tower upgrade and sell screen. SelectTower must run first because the other methods
 * read the stored tower; it fixes the offered level and the funds state. Update returns the tower
 * when upgrade is pressed and affordable. Sellback recomputes the refund and returns the tower on
 * cancel. The draw methods show the status, an outline and the range at the offered level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace xna
{
	public class Upgrade
	{
		protected Utils.LoadedContent loaded;
		protected BottomBar bottom_bar;
		protected Tower tower;
		/// <summary>
		/// This is the level being offered: one above the tower's current level, unless that level
		/// is already the maximum.
		/// </summary>
		protected int level;
		public int sellback_amount;
		protected float sellback_percent = 0.5f;
		protected bool no_funds = false;
		protected bool max_level = false;
		protected Color upgrade_color = new Color(0f, 0.5f, 0.7f) * 0.5f;

		public Upgrade (Utils.LoadedContent loaded, BottomBar bottom_bar)
		{
			this.loaded = loaded;
			this.bottom_bar = bottom_bar;
		}

		public Tower Update(float elapsed, Vector2 screen_pos, int funds) {
			if (!max_level) {
				// The cost is looked up for the offered level; nothing is returned at max level or
				// without enough funds.
				if (funds < tower.StatLookup (level, "cost")) {
					no_funds = true;
				} else {
					no_funds = false;
					if (loaded.controller_utils.upgrade) {
						return tower;
					}
				}
			}
			return null;
		}

		public void Draw(Vector2 screen_pos, Vector2 cursor_pos) {
			string status_text = "";
			Color status_color = loaded.text_blue;
			// Max level takes priority over the funds warning.
			if (max_level) {
				status_text = "MAX LEVEL";
				status_color = loaded.warning_color;
			} else if (no_funds) {
				status_text = "NEED FUNDS";
				status_color = loaded.warning_color;
			} else {
				status_text = "Level " + level.ToString () + " to " + (level + 1).ToString ();
			}
			bottom_bar.Draw (screen_pos, "UPGRADE", status_color, status_text, status_color,
				"Sellback for $" + sellback_amount.ToString ());
		}

		public Tower Sellback(float elapsed) {
			float health_ratio = tower.health / tower.max_health;
			// For example, a tower at 100 of 100 health that cost 200 gives 1 × 200 × 0.5 = 100.
			// Fractions are truncated by the int cast.
			sellback_amount = (int)(health_ratio * tower.cost * sellback_percent);
			// sellback_amount is refreshed on every call, even when cancel isn't pressed, so Draw
			// shows the current refund.
			if (loaded.controller_utils.cancel) {
				return tower;
			}
			return null;
		}

		public void SelectTower(Tower tower, Utils.LoadedContent loaded, Vector2 screen_pos, int funds, int max_tower_level) {
			this.tower = tower;
			level = tower.level;
			// For example, with a maximum of 3, a level 2 tower is offered level 3 and its cost is
			// checked for level 3. A level 3 tower keeps level 3 and is marked max_level.
			max_level = level == max_tower_level;
			if (!max_level) {
				level++;
			}
			no_funds = funds < this.tower.StatLookup (level, "cost");
			bottom_bar.SelectTower (tower, level);
		}

		public void DrawOutline(Vector2 screen_pos) {
			var draw_pos = tower.pos - screen_pos;
			var outline = new Rectangle ((int)draw_pos.X, (int)draw_pos.Y, tower.width, tower.height);
			Utils.DrawUtils.DrawRect (loaded, outline, loaded.hud_color, 2f, false);
		}

		public void DrawRange(Vector2 screen_pos) {
			var color = upgrade_color;
			if (max_level || no_funds) {
				color = loaded.obstructed_color;
			}
			// The radius is the offered level's range plus the tower's extra_range, so the circle
			// shows the range after upgrading.
			Utils.DrawUtils.DrawCircle (loaded, tower.center - screen_pos,
				tower.StatLookup (level, "range") + tower.extra_range, color);
		}
	}
}
