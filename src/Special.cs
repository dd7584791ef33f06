/*
 * Runs the power selection wheel. Power templates are created once and laid around the cursor.
 * Update throttles stick input to choose a template, checks funds and a use cooldown, and on
 * confirm returns a fresh active instance of the chosen type at the cursor. Draw dims the screen
 * and draws the range circle, the wheel, the chosen icon and the bottom bar.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace xna
{
	public class Special
	{
		protected Utils.LoadedContent loaded;
		protected BottomBar bottom_bar;
		protected Power[] powers;
		protected Vector2[] powers_pos;
		protected int powers_count;
		protected int selected = 0;
		protected Color unselected_color = new Color(0.16f, 0.16f, 0.32f) * 0.9f;
		protected Color dim_color = new Color(0f, 0f, 0.04f) * 0.64f;
		protected float input_delay = 0.1f;
		protected float input_elapsed = 0f;
		protected bool no_funds = false;
		protected bool wait = false;
		protected float use_delay = 0.5f;
		protected float use_elapsed = 0f;

		/// <summary>
		/// These are five offsets spaced two-fifths of pi apart, starting straight up and turning
		/// clockwise on screen, each scaled by two_sqrt. Because only five exist, power_types must
		/// hold at most five types.
		/// </summary>
		protected Vector2[] draw_pos = new Vector2[] {
			new Vector2(0f, -Utils.Constants.two_sqrt),
			new Vector2((float)Math.Sin(Utils.Constants.two_fifths_pi),
				(float)(-Math.Cos(Utils.Constants.two_fifths_pi))) * Utils.Constants.two_sqrt,
			new Vector2((float)Math.Cos(Utils.Constants.two_fifths_pi * 2f - Utils.Constants.half_pi),
				(float)Math.Sin(Utils.Constants.two_fifths_pi * 2f - Utils.Constants.half_pi)) * Utils.Constants.two_sqrt,
			new Vector2((float)(-Math.Sin(Utils.Constants.two_fifths_pi * 3f - Utils.Constants.pi)),
				(float)Math.Cos(Utils.Constants.two_fifths_pi * 3f - Utils.Constants.pi)) * Utils.Constants.two_sqrt,
			new Vector2((float)(-Math.Cos(Utils.Constants.two_fifths_pi * 4f - Utils.Constants.three_halves_pi)),
				(float)(-Math.Sin(Utils.Constants.two_fifths_pi * 4f - Utils.Constants.three_halves_pi))) * Utils.Constants.two_sqrt
		};

		/// <summary>
		/// Stick directions are matched to the wheel slots in the same order: up, up-right,
		/// down-right, down-left, up-left. A pure left, right, up-less or down-less press that
		/// matches none keeps the current selection.
		/// </summary>
		protected Vector2[] wheel_pos = new Vector2[] {
			new Vector2(0f, -1f), new Vector2(1f, -1f), new Vector2(1f, 1f),
			new Vector2(-1f, 1f), new Vector2(-1f, -1f)
		};

		public Special (Utils.LoadedContent loaded, Type[] power_types, BottomBar bottom_bar, Vector2 screen_pos)
		{
			this.loaded = loaded;
			powers_count = power_types.Count ();
			this.bottom_bar = bottom_bar;
			powers = new Power[powers_count];
			powers_pos = new Vector2[powers_count];
			for (int i = 0; i < powers_count; i++) {
				powers [i] = PowerUtils.GetPower (power_types [i], loaded, Vector2.Zero);
				// Each offset is scaled by the grid size times 3. For example, a 30x30 grid
				// multiplies both axes of every offset by 90.
				powers_pos [i] = draw_pos [i] * loaded.grid_size * 3f;
			}
			// The templates are never activated; they serve for drawing, for cost and range, and
			// for GetType when a power is used.
			this.bottom_bar.SelectPower (powers [selected]);
		}

		public Power Update(float elapsed, Utils.LoadedContent loaded, Vector2 cursor_pos, Vector2 screen_pos, int funds) {
			// Navigation is read at most once per input_delay (0.1 s), and only time accumulates
			// in between. This keeps a held direction from being re-read every frame.
			if (input_elapsed >= input_delay) {
				input_elapsed = 0f;
				var direction = Vector2.Zero;
				if (this.loaded.controller_utils.navleft) {
					direction.X = -1f;
				} else if (this.loaded.controller_utils.navright) {
					direction.X = 1f;
				}
				if (this.loaded.controller_utils.navup) {
					direction.Y = -1f;
				} else if (this.loaded.controller_utils.navdown) {
					direction.Y = 1f;
				}
				if (direction != Vector2.Zero) {
					for (int i = 0; i < powers_count; i++) {
						if (direction == wheel_pos [i]) {
							selected = i;
							break;
						}
					}
				}
			} else {
				input_elapsed += elapsed;
			}

			var power = powers [selected];
			bottom_bar.SelectPower (power);

			// use_elapsed starts at 0, so confirm is ignored for the first 0.5 seconds after the
			// wheel is created and for 0.5 seconds after each use.
			if (use_elapsed >= use_delay) {
				wait = false;
			} else {
				wait = true;
				use_elapsed += elapsed;
			}

			// Draw also reads no_funds to switch to the warning colors and the "NEED FUNDS" text.
			no_funds = funds < power.cost;
			if (!no_funds && !wait) {
				if (this.loaded.controller_utils.confirm) {
					use_elapsed = 0f;
					var power_type = power.GetType ();
					// A new instance is created so the returned power starts with its own timer,
					// sound flag and effects at cursor_pos, while the template stays inactive.
					var used_power = PowerUtils.GetPower (power_type, loaded, cursor_pos);
					used_power.active = true;
					return used_power;
				}
			}
			return null;
		}

		public void Draw(Vector2 screen_pos, Vector2 cursor_pos) {
			Utils.DrawUtils.DrawRect (loaded, loaded.screen_rect, dim_color, 0f, true);

			string status_text = "";
			Color range_color = loaded.build_color;
			Color title_color = loaded.hud_color;
			if (no_funds) {
				title_color = loaded.warning_color;
				range_color = loaded.obstructed_color;
				status_text = "NEED FUNDS";
			}

			var current = powers [selected];
			var cursor_draw_pos = cursor_pos - screen_pos;
			// The circle is centered at the cursor plus relative_center, which matches the
			// selected power's center once it is drawn at the cursor below.
			Utils.DrawUtils.DrawCircle (loaded, cursor_draw_pos + current.relative_center, current.range, range_color);

			for (int i = 0; i < powers_count; i++) {
				var power = powers [i];
				// Positions are reassigned every frame so the templates follow the cursor.
				power.pos = cursor_pos + powers_pos [i];
				power.Draw (screen_pos);
				var power_draw_pos = power.pos - screen_pos;
				var outline = new Rectangle ((int)power_draw_pos.X, (int)power_draw_pos.Y, power.width, power.height);
				Color outline_color = unselected_color;
				if (i == selected) {
					outline_color = loaded.hud_color;
				}
				Utils.DrawUtils.DrawRect (loaded, outline, outline_color, 2f, false);
			}

			// The selected power is drawn a second time at the cursor itself, after and so on top
			// of the wheel.
			current.pos = cursor_pos;
			current.Draw (screen_pos);
			bottom_bar.Draw (screen_pos, "USE POWER", title_color, status_text, loaded.warning_color, "");
		}
	}
}
