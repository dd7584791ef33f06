/*
 * Runs the tower placement mode. It draws a ring of preview towers around the cursor, one per
 * buildable type, lets the player pick one with directional input, and checks whether the picked
 * tower fits at the cursor. The constructor builds the previews once. Update reads the throttled
 * navigation input, recomputes the three status flags in order (build zone, then obstruction, then
 * funds), and returns a new active tower when confirm is pressed on a valid spot, or null
 * otherwise. Draw colors the range circle and the status text from those flags, so it shows the
 * result of the latest Update, and it moves the previews next to the cursor each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

using Utils;

namespace xna
{
    /// <summary>
    /// Main components:
    /// - Check build zone
    /// - Check towers
    /// - Check player funds
    /// - Display relative towers
    /// - Tower build costs
    /// - Obstructed tower, out of bounds build zone "ERROR", adjust position
    /// </summary>
    public class Build
    {
        protected LoadedContent loaded;
        protected BottomBar bottom_bar;
        /// <summary>
        /// Preview instances, one per tower type, reused every frame for drawing and for reading
        /// stats. Placing a tower creates a separate instance, so moving these previews never moves
        /// a built tower.
        /// </summary>
        protected Tower[] build_towers;
        /// <summary>
        /// Offsets from the cursor in world units: each is the matching draw_pos entry scaled by
        /// three grid cells.
        /// </summary>
        protected Vector2[] build_towers_pos;
        protected int build_towers_count;

        /// <summary>
        /// World-space rectangles. A placement is valid only when one of them holds the whole tower
        /// footprint.
        /// </summary>
        public List<Rectangle> build_zones;
        /// <summary>
        /// Index into build_towers and, by position, into draw_pos and wheel_pos, so the direction
        /// pressed picks the preview drawn in that direction.
        /// </summary>
        protected int selected = 0;

        protected Color grid_bg_color= new Color(.5f, .5f, .5f) * .32f;
        protected Color grid_line_color = new Color(.6f, .6f, .6f) * .36f;
        protected Color unselected_color = new Color(.16f, .16f, .32f) * .9f;
        protected Color dim_color = new Color(0f, 0f, .04f) * .64f;
        protected Color middle_color = new Color(.1f, .1f, .1f) * .5f;

        /// <summary>
        /// Navigation is read only after input_elapsed has built up to input_delay; see Update.
        /// </summary>
        protected float input_delay = .1f; // in seconds
        protected float input_elapsed = 0f; // in seconds

        /// <summary>
        /// Status flags written by Update and read by Draw; see Update for why a value left from an
        /// earlier frame never reaches either output.
        /// </summary>
        protected bool outside_build_zone = false;
        protected bool obstructed = false;
        protected bool no_funds = false;

        // Angles must be multiple of 45 degrees
        protected Vector2[] draw_pos = {
            // N
            new Vector2(0, -Constants.two_sqrt),
            // NE
            new Vector2(Constants.two_sqrt, -1),
            // E
            new Vector2(Constants.two_sqrt + .36f, 0),
            // SE
            new Vector2(Constants.two_sqrt, 1),
            // S
            new Vector2(0, Constants.two_sqrt),
            // SW
            new Vector2(-Constants.two_sqrt, 1),
            // W
            new Vector2(-2, -.36f)
        };

        /// <summary>
        /// Unit direction for each ring slot, in the same order as draw_pos plus a trailing NW
        /// entry. Update compares the pressed direction against these to pick a slot.
        /// </summary>
        protected Vector2[] wheel_pos = {
            new Vector2(0, -1),
            new Vector2(1, -1),
            new Vector2(1, 0),
            new Vector2(1, 1),
            new Vector2(0, 1),
            new Vector2(-1, 1),
            new Vector2(-1, 0),
            new Vector2(-1, -1)
        };

        public Build(LoadedContent loaded, List<Rectangle> build_zones, Type[] tower_types, BottomBar bottom_bar, Vector2 screen_pos)
        {
            this.loaded = loaded;
            this.build_zones = build_zones;

            build_towers_count = tower_types.Count();
            this.bottom_bar = bottom_bar;

            build_towers = new Tower[build_towers_count];
            build_towers_pos = new Vector2[build_towers_count];

            for (int i = 0; i < build_towers_count; i++)
            {
                // Previews are built at the origin; Draw moves them next to the cursor every
                // frame.
                build_towers[i] = TowerUtils.GetTower(tower_types[i], loaded, Vector2.Zero);
                // For example, the first draw_pos entry (0, -Constants.two_sqrt) puts slot 0
                // straight above the cursor, at that factor times three grid cells.
                build_towers_pos[i] = draw_pos[i] * loaded.grid_size * 3;
            }

            // Gives the bottom bar the initial selection, index 0, before the first Update.
            this.bottom_bar.SelectTower(build_towers[selected]);
        }

        public Tower Update(float elapsed, LoadedContent loaded, Vector2 cursor_pos, Vector2 screen_pos, List<Tower> towers, int funds)
        {
            // Check keyboard input first
            if (input_elapsed >= input_delay)
            {
                // The timer resets whenever the check runs, whether or not anything is pressed. At
                // 60 fps about six frames of elapsed time must build up again before the next
                // read, so holding a direction does not re-read it every frame.
                input_elapsed = 0;

                Vector2 input_move = Vector2.Zero;

                // Left wins over right, and up wins over down, when both are held. One key on each
                // axis combines into a diagonal: right plus up gives (1, -1), which matches
                // wheel_pos[1] and selects slot 1.
                if (this.loaded.controller_utils.navleft)
                {
                    input_move.X = -1;
                }
                else if (this.loaded.controller_utils.navright)
                {
                    input_move.X = 1;
                }

                if (this.loaded.controller_utils.navup)
                {
                    input_move.Y = -1;
                }
                else if (this.loaded.controller_utils.navdown)
                {
                    input_move.Y = 1;
                }

                if (input_move != Vector2.Zero)
                {
                    // The search stops at build_towers_count, so a direction whose slot has no
                    // tower is ignored. With four tower types, pressing down gives (0, 1), which
                    // is slot 4, and the selection stays as it was.
                    for (int i = 0; i < build_towers_count; i++)
                    {
                        if (input_move == wheel_pos[i])
                        {
                            selected = i;
                            break;
                        }
                    }
                }              
            }
            else
            {
                input_elapsed += elapsed;
            }

            Tower selected_tower = build_towers[selected];
            // Re-sent every frame so the bottom bar follows selections made above.
            bottom_bar.SelectTower(selected_tower);

            // Bounds of the selected object
            Rectangle selected_rect = new Rectangle((int)cursor_pos.X, (int)cursor_pos.Y, selected_tower.width, selected_tower.height);

            outside_build_zone = true;
            foreach (Rectangle build_zone in build_zones)
            {
                // Contains needs the whole footprint inside a single zone, so a footprint spanning
                // two touching zones still counts as outside.
                if (build_zone.Contains(selected_rect))
                {
                    outside_build_zone = false;
                    break;
                }
            }

            // Obstruction is recomputed only inside a zone, and funds only when unobstructed. A
            // flag left from an earlier frame is never read, because the final check and Draw both
            // test outside_build_zone first, then obstructed, then no_funds.
            if (!outside_build_zone)
            {
                obstructed = false;
                foreach (Tower tower in towers)
                {
                    Rectangle tower_rect = new Rectangle((int)tower.pos.X, (int)tower.pos.Y, tower.width, tower.height);
                    // Intersects treats rectangles that only share an edge as not overlapping, so
                    // towers can sit flush against each other.
                    if (tower_rect.Intersects(selected_rect))
                    {
                        obstructed = true;
                        break;
                    }
                }
            }

            if (!outside_build_zone && !obstructed)
            {
                // Equal funds are enough: with 100 funds, a tower costing 100 can be built.
                if (funds < build_towers[selected].cost)
                {
                    no_funds = true;
                }
                else
                {
                    no_funds = false;
                }
            }

            if (!outside_build_zone && !obstructed && !no_funds)
            {
                // Confirm is checked every frame, unlike the throttled navigation input above.
                if (this.loaded.controller_utils.confirm)
                {
                    // Builds a fresh tower of the selected type at the cursor instead of handing
                    // out the preview, which Draw keeps moving.
                    Tower new_tower = TowerUtils.GetTower(selected_tower.GetType(), loaded, cursor_pos);
                    new_tower.active = true;

                    return new_tower;
                }
            }

            // Null means nothing was built this frame.
            return null;
        }

        /// <summary>
        /// Relies on Update having run first, since the status flags and the selection come from
        /// it.
        /// </summary>
        public void Draw(Vector2 screen_pos, Vector2 cursor_pos)
        {
            // Draw semitransparent background to more clearly show what is being built on/off screen
            DrawUtils.DrawRect(loaded, loaded.screen_rect, dim_color, 0, true);

            // Draw all the build zone bounds
            foreach (Rectangle build_zone in build_zones)
            {
                // Zones are stored in world space; subtracting screen_pos converts them to screen
                // space, and cursor_pos is handled the same way below.
                Rectangle screen_zone = new Rectangle((int)(build_zone.X - screen_pos.X), (int)(build_zone.Y - screen_pos.Y), build_zone.Width, build_zone.Height);
                DrawUtils.DrawRect(loaded, screen_zone, grid_bg_color, 0, true); // no border

                // Draw horizontal lines
                for (int y = 0; y <= (build_zone.Height / loaded.grid_size.Y); y++)
                {
                    // The loop runs from 0 up to Height divided by the cell height, inclusive. A
                    // 160 px zone with 32 px cells gets lines at 0 through 160, six in all, while
                    // a 170 px zone stops at 160 and its bottom edge gets no line.
                    float scr_height = build_zone.Top + (y * loaded.grid_size.Y) - screen_pos.Y;
                    Vector2 left = new Vector2(build_zone.Left - screen_pos.X, scr_height);
                    Vector2 right = new Vector2(build_zone.Right - screen_pos.X, scr_height);
                    DrawUtils.DrawLine(loaded, left, right, grid_line_color, 2);
                }

                // Draw vertical lines
                 for (int x = 0; x <= (build_zone.Width / loaded.grid_size.X); x++)
                {
                    // Same rule for the columns along the width.
                    float scr_width = build_zone.Left + (x * loaded.grid_size.X) - screen_pos.X;
                    Vector2 top = new Vector2(scr_width, build_zone.Top - screen_pos.Y);
                    Vector2 bottom = new Vector2(scr_width, build_zone.Bottom - screen_pos.Y);
                    DrawUtils.DrawLine(loaded, top, bottom, grid_line_color, 2);
                }
            }

            // Draws the arc menu
            Tower selected_tower = build_towers[selected];

            // Adjust top right color based off of status
            string info_text = "";
            Color text_color = loaded.text_green;
            Color support_color = loaded.warning_color;
            Color hover_color = loaded.build_color;
            // The warnings are exclusive and checked in Update's order, so only the first failing
            // check is reported.
            if (outside_build_zone)
            {
                text_color = loaded.warning_color;
                hover_color = loaded.obstructed_color;
                info_text = "OUTSIDE VALID BUILD ZONE";
            }
            else if (obstructed)
            {
                text_color = loaded.warning_color;
                hover_color = loaded.obstructed_color;
                info_text = "OBSTRUCTED";
            }
            else if (no_funds)
            {
                text_color = loaded.warning_color;
                hover_color = loaded.obstructed_color;
                info_text = "NEED FUNDS";
            }

            // The support label appears only when there is no warning, and only then does
            // support_color change from warning_color.
            if (info_text == "" && selected_tower is SupportTower)
            {
                support_color = loaded.purple;
                info_text = "SUPPORT TOWER";
            }

            Vector2 cursor_scr_pos = cursor_pos - screen_pos;
            // The range circle is centered on the tower's middle at the cursor and colored by
            // whether the placement is valid.
            DrawUtils.DrawCircle(loaded, cursor_scr_pos + selected_tower.relative_center, selected_tower.range, hover_color);

            for (int i = 0; i < build_towers_count; i++)
            {
                Tower build_tower = build_towers[i];
                // Moves each preview into its ring slot around the cursor before drawing it and
                // its outline.
                build_tower.pos = cursor_pos + build_towers_pos[i];
                build_tower.Draw(screen_pos);

                Vector2 build_tower_draw_pos = build_tower.pos - screen_pos;
                Rectangle outline_rect = new Rectangle((int)build_tower_draw_pos.X, (int)build_tower_draw_pos.Y, build_tower.width, build_tower.height);
                Color outline_color = unselected_color;

                if (i == selected)
                {
                    outline_color = loaded.hud_color;
                }

                DrawUtils.DrawRect(loaded, outline_rect, outline_color, 2, false);
            }
            // The selected preview, already drawn in its slot, is moved to the cursor and drawn
            // again to show where it would be built. Its pos stays at the cursor until the next
            // Draw.
            selected_tower.pos = cursor_pos;
            selected_tower.Draw(screen_pos);

            Rectangle middle_rect = new Rectangle((int)(selected_tower.pos.X - screen_pos.X), (int)(selected_tower.pos.Y - screen_pos.Y),
                    selected_tower.width, selected_tower.height);
            DrawUtils.DrawRect(loaded, middle_rect, middle_color, 2, false);

            // The status text and the colors chosen above go to the bottom bar.
            bottom_bar.Draw(screen_pos, "BUILD", text_color, info_text, support_color);
        }
    }
}
