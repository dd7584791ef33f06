/*
 * Draws the bottom heads-up panel for one selected tower or power. The panel has a translucent
 * background, a divider line, name, cost, optional info and right-hand texts, and horizontal stat
 * bars. The constructor fixes every position once from the title-safe area. SelectTower or
 * SelectPower then copies the chosen item into the panel and sets the bar widths, and Draw only
 * renders that stored state. Draw reads tower or power, so one of the two select methods must run
 * before the first Draw, and tower_mode records which one ran last.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Utils;

namespace xna {

    public class BottomBar {
        protected LoadedContent loaded;

        protected Rectangle bar_rect;
        /// <summary>
        /// Panel height in pixels. The panel top sits this far above the title-safe bottom edge,
        /// and the four text rows, 30 pixels apart, fit inside it.
        /// </summary>
        protected int bar_height = 120;
        protected int selected = 0;
        /// <summary>
        /// Level whose cost and upgrade bars are shown; SelectTower sets it.
        /// </summary>
        protected int level = 0;

        /// <summary>
        /// Multiplying a Color by a float scales all four channels, alpha included, which gives
        /// translucent colours suited to premultiplied sprite blending.
        /// </summary>
        protected Color bottom_border_color = new Color(0.6f, 0.6f, 0.6f) * 0.7f;
        protected Color bottom_bg_color = new Color(0.16f, 0.16f, 0.32f) * 0.9f;
        protected Color bar_border_color = new Color(0.9f, 0.9f, 0.9f) * 0.8f;

        protected Vector2 border_start;
        protected Vector2 border_end;

        /// <summary>
        /// True after SelectTower and false after SelectPower; it chooses which branch Draw takes.
        /// </summary>
        protected bool tower_mode = true;
        protected Vector2 tower_pos;
        /// <summary>
        /// Tallest a tower preview may be drawn; SelectTower scales taller towers down to this
        /// height.
        /// </summary>
        protected int tower_display_height = 60;
        protected Tower tower;
        protected Power power;

        protected Vector2 build_pos;
        protected Vector2 name_pos;
        protected Vector2 info_pos;
        protected Vector2 cost_pos;
        protected Vector2 right_pos;

        /// <summary>
        /// Each stat row has a label position, a green base bar, a purple bar for support bonuses,
        /// a blue bar for the gain of a previewed upgrade, and a 2-pixel outline around the
        /// full-scale width.
        /// </summary>
        protected Vector2 firepower_text;
        protected Rectangle firepower_bar;
        protected Rectangle firepower_extra_bar;
        protected Rectangle firepower_upgrade_bar;
        protected Rectangle max_firepower_bar;
        /// <summary>
        /// Full width of a stat bar in pixels. Each bar width is its stat divided by that stat's
        /// maximum, times this value, clamped to it.
        /// </summary>
        protected int max_pixels = 280;
        /// <summary>
        /// Firepower is measured as power per second of cooldown, so this maximum is compared
        /// against power / cooldown.
        /// </summary>
        protected int max_firepower = 125;

        protected Vector2 range_text;
        protected Rectangle range_bar;
        protected Rectangle range_extra_bar;
        protected Rectangle range_upgrade_bar;
        protected Rectangle max_range_bar;
        protected int max_range = 650;

        protected Vector2 health_text;
        protected Rectangle health_bar;
        protected Rectangle health_extra_bar;
        protected Rectangle health_upgrade_bar;
        protected Rectangle max_health_bar;
        protected int max_health = 5000;

        public BottomBar(LoadedContent loaded) {
            this.loaded = loaded;

            // Three columns: names at x, stat labels 330 pixels to the right, and bars 170
            // further. With a title-safe X of 64 these are 174, 504 and 674.
            int x = loaded.title_safe.X + 110;
            int stats_x = x + 330;
            int bars_x = stats_x + 170;
            // Rows start at the panel top and step 30 pixels, so the fourth row begins 90 pixels
            // below the top, inside the 120-pixel panel.
            int first_y = (loaded.title_safe.Bottom) - bar_height;
            int spacing = 30;
            int second_y = first_y + spacing;
            int third_y = second_y + spacing;
            int fourth_y = third_y + spacing;

            // Spans the full screen width. Its height adds the whole difference between the screen
            // and title-safe heights, so the fill extends below the title-safe bottom instead of
            // stopping at it.
            bar_rect = new Rectangle(
                loaded.screen_rect.X,
                first_y,
                loaded.screen_rect.Width,
                bar_height + loaded.screen_rect.Height - loaded.title_safe.Height);
            border_start = new Vector2(loaded.screen_rect.X, first_y);
            border_end = new Vector2(loaded.screen_rect.Width, first_y);
            build_pos = new Vector2(x, first_y);
            name_pos = new Vector2(x, second_y);
            // Only a starting value; Draw moves cost_pos.X to just after the measured mode text on
            // each frame.
            cost_pos = new Vector2(x + 195, first_y);
            info_pos = new Vector2(stats_x, first_y);
            // Sits at the right edge of the bar outlines (bars_x + 280 + two 2-pixel borders).
            // Draw passes this x to DrawUtils.RightAlignText to place the right-hand text.
            right_pos = new Vector2(bars_x + max_pixels + 2 * 2, first_y);

            int bar_offset = 6;
            int stat_bar_height = 18;
            int bar_border = 2;
            tower_pos = new Vector2(x, third_y);
            firepower_text = new Vector2(stats_x, second_y);
            range_text = new Vector2(stats_x, third_y);
            health_text = new Vector2(stats_x, fourth_y);
            // Filled bars start 2 pixels inside the outline and 6 pixels below the row top. Their
            // width stays zero until a select method sets it.
            firepower_bar = new Rectangle(bars_x + bar_border, second_y + bar_offset, 0, stat_bar_height);
            range_bar = new Rectangle(bars_x + bar_border, third_y + bar_offset, 0, stat_bar_height);
            health_bar = new Rectangle(bars_x + bar_border, fourth_y + bar_offset, 0, stat_bar_height);
            // Outlines are 2 pixels larger on every side than a full 280-by-18 bar, so they are
            // 284 by 22 and start 2 pixels above the bar.
            max_firepower_bar = new Rectangle(bars_x, second_y + bar_offset - bar_border, max_pixels + bar_border * 2, stat_bar_height + bar_border * 2);
            max_range_bar = new Rectangle(bars_x, third_y + bar_offset - bar_border, max_pixels + bar_border * 2, stat_bar_height + bar_border * 2);
            max_health_bar = new Rectangle(bars_x, fourth_y + bar_offset - bar_border, max_pixels + bar_border * 2, stat_bar_height + bar_border * 2);
        }

        /// <summary>
        /// Renders the panel from the state set by the last select call, with texts supplied by the
        /// caller each frame. An info_text of exactly "MAX LEVEL" hides both the mode text and the
        /// cost. An empty info or right text is skipped.
        /// </summary>
        public void Draw(Vector2 screen_pos, string mode_text, Color mode_color, string info_text, Color info_color, string right_text = "") {
            // Background first, then the border, so all text and bars are drawn over them.
            DrawUtils.DrawRect(loaded, bar_rect, bottom_bg_color, 0f, true);
            DrawUtils.DrawLine(loaded, border_start, border_end, bottom_border_color, 2f);

            bool max_level = info_text == "MAX LEVEL";

            if (!max_level) {
                DrawUtils.DrawText(loaded, loaded.normal_font, mode_text, build_pos, mode_color);
            }
            if (info_text != "") {
                DrawUtils.DrawText(loaded, loaded.normal_font, info_text, info_pos, info_color);
            }
            if (right_text != "") {
                Vector2 right_vector = new Vector2(DrawUtils.RightAlignText(
                    loaded.normal_font, right_text, right_pos.X), right_pos.Y);
                DrawUtils.DrawText(loaded, loaded.normal_font, right_text, right_vector, bar_border_color);
            }

            if (tower_mode) {
                DrawUtils.DrawText(loaded, loaded.normal_font, tower.name, name_pos, loaded.hud_color);

                if (!max_level) {
                    // Recomputed every frame so the cost starts 10 pixels after whatever mode text
                    // is passed. For example, 120-pixel-wide text puts the cost 130 pixels right
                    // of build_pos.
                    cost_pos.X = build_pos.X + loaded.normal_font.MeasureString(mode_text).X + 10;
                    // Cost is looked up for the stored level, so previewing an upgrade shows that
                    // level's price.
                    DrawUtils.DrawText(loaded, loaded.normal_font, "$" + tower.StatLookup(level, "cost").ToString(), cost_pos, mode_color);
                }

                DrawUtils.DrawText(loaded, loaded.normal_font, "Firepower", firepower_text, loaded.hud_color);
                DrawUtils.DrawText(loaded, loaded.normal_font, "Max Health", health_text, loaded.hud_color);
                // Within each row the draw order is green base, purple bonus, blue upgrade, then
                // outline. Bonus and upgrade rectangles begin where the previous bar ends, so they
                // extend the bar rather than cover it. Rows that SelectTower cleared use
                // zero-sized rectangles.
                DrawUtils.DrawRect(loaded, firepower_bar, loaded.green, 0f, true);
                DrawUtils.DrawRect(loaded, health_bar, loaded.green, 0f, true);

                DrawUtils.DrawRect(loaded, firepower_extra_bar, loaded.purple, 0f, true);
                DrawUtils.DrawRect(loaded, range_extra_bar, loaded.purple, 0f, true);
                DrawUtils.DrawRect(loaded, health_extra_bar, loaded.purple, 0f, true);

                DrawUtils.DrawRect(loaded, firepower_upgrade_bar, loaded.blue, 0f, true);
                DrawUtils.DrawRect(loaded, range_upgrade_bar, loaded.blue, 0f, true);
                DrawUtils.DrawRect(loaded, health_upgrade_bar, loaded.blue, 0f, true);

                DrawUtils.DrawRect(loaded, max_firepower_bar, bar_border_color, 2f, false);
                DrawUtils.DrawRect(loaded, max_health_bar, bar_border_color, 2f, false);

                // The tower copy was placed at tower_pos in screen coordinates, so it is drawn
                // with no offset.
                tower.Draw(Vector2.Zero);
            } else {
                cost_pos.X = build_pos.X + loaded.normal_font.MeasureString(mode_text).X + 10;
                DrawUtils.DrawText(loaded, loaded.normal_font, power.name, name_pos, loaded.hud_color);
                DrawUtils.DrawText(loaded, loaded.normal_font, "$" + power.cost, cost_pos, mode_color);

                // A power shows a firepower row only when it has damage. The support effects below
                // reuse the same row and the width chosen in SelectPower.
                if (power.power > 0) {
                    DrawUtils.DrawText(loaded, loaded.normal_font, "Firepower", firepower_text, loaded.hud_color);
                    DrawUtils.DrawRect(loaded, firepower_bar, loaded.green, 0f, true);
                    DrawUtils.DrawRect(loaded, max_firepower_bar, bar_border_color, 2f, false);
                }

                if (power is SupportPower) {
                    SupportPower sp = (SupportPower) power;
                    
                    if (sp.healing > 0) {
                        DrawUtils.DrawText(loaded, loaded.normal_font, "Healing", firepower_text, loaded.hud_color);
                        DrawUtils.DrawRect(loaded, firepower_bar, loaded.green, 0f, true);
                        DrawUtils.DrawRect(loaded, max_firepower_bar, bar_border_color, 2f, false);
                    }
                    
                    if (sp.protection > 0f) {
                        DrawUtils.DrawText(loaded, loaded.normal_font, "Protection", firepower_text, loaded.hud_color);
                        DrawUtils.DrawRect(loaded, firepower_bar, loaded.green, 0f, true);
                        DrawUtils.DrawRect(loaded, max_firepower_bar, bar_border_color, 2f, false);
                    }
                    
                    if (sp.stat_increase > 0f) {
                        DrawUtils.DrawText(loaded, loaded.normal_font, "Stats Up", firepower_text, loaded.hud_color);
                        DrawUtils.DrawRect(loaded, firepower_bar, loaded.green, 0f, true);
                        DrawUtils.DrawRect(loaded, max_firepower_bar, bar_border_color, 2f, false);
                    }
                }

                power.Draw(Vector2.Zero);
            }

            // Both modes share the range row, so it is drawn after the branch.
            DrawUtils.DrawText(loaded, loaded.normal_font, "Range", range_text, loaded.hud_color);
            DrawUtils.DrawRect(loaded, range_bar, loaded.green, 0f, true);
            DrawUtils.DrawRect(loaded, max_range_bar, bar_border_color, 2f, false);
        }

        /// <summary>
        /// Copies the given tower into the panel and sizes its bars from the original tower's
        /// stats. level is the level to preview; when it is above the tower's own level, blue bars
        /// show the gain and Draw shows that level's cost.
        /// </summary>
        public void SelectTower(Tower tower, int level = 0) {
            // Make a new copy since we modify it in-place
            this.tower = TowerUtils.GetTower(tower.GetType(), loaded, tower_pos);
            // The copy keeps the original's level. The stats below, including the support bonuses,
            // are still read from the original tower.
            this.tower.level = tower.level;
            this.level = level;
            tower_mode = true;

            // Shrinks tall towers to 60 pixels; a height of 120 gives a scale of 0.5. Shorter
            // towers keep their scale.
            if (this.tower.height > tower_display_height) {
                this.tower.scale = (float) tower_display_height / this.tower.height;
            }
            // Firepower is damage per second of cooldown. Power 50 with cooldown 0.5 gives 100,
            // and 100 / 125 * 280 gives 224 pixels, clamped at 280.
            int firepower = (int)(tower.StatLookup("power") / tower.cooldown / max_firepower * max_pixels);
            if (firepower > max_pixels) {
                firepower = max_pixels;
            }
            firepower_bar.Width = firepower;

            // The float cast keeps the division from truncating: a range of 325 out of 650 gives
            // 140 pixels.
            int range = (int)((float)tower.StatLookup("range") / max_range * max_pixels);
            if (range > max_pixels) {
                range = max_pixels;
            }
            range_bar.Width = range;

            int health = (int)((float)tower.StatLookup("health") / max_health * max_pixels);
            if (health > max_pixels) {
                health = max_pixels;
            }
            health_bar.Width = health;

            // Bonus bars exist only when something supports the tower. Each starts at its base
            // bar's right edge and is cut so base plus bonus stays within 280 pixels; a 224-pixel
            // base with a 90-pixel bonus is cut to 56.
            if (tower.support_towers.Count > 0 || tower.support_powers.Count > 0) {
                int ep_bar_w = (int)(tower.extra_power / tower.cooldown / max_firepower * max_pixels);
                if (firepower + ep_bar_w > max_pixels) {
                    ep_bar_w = max_pixels - firepower_bar.Width;
                }
                firepower_extra_bar = new Rectangle(firepower_bar.Right, firepower_bar.Y, ep_bar_w, firepower_bar.Height);

                int er_bar_w = (int)((float)tower.extra_range / max_range * max_pixels);
                if (range + er_bar_w > max_pixels) {
                    er_bar_w = max_pixels - range_bar.Width;
                }
                range_extra_bar = new Rectangle(range_bar.Right, range_bar.Y, er_bar_w, range_bar.Height);

                int eh_bar_w = (int)((float)tower.extra_health / max_health * max_pixels);
                if (health + eh_bar_w > max_pixels) {
                    eh_bar_w = max_pixels - health_bar.Width;
                }
                health_extra_bar = new Rectangle(health_bar.Right, health_bar.Y, eh_bar_w, health_bar.Height);
            } else {
                // Empty rectangles keep a previous tower's bonus bars from being drawn.
                firepower_extra_bar = Rectangle.Empty;
                range_extra_bar = Rectangle.Empty;
                health_extra_bar = Rectangle.Empty;
            }

            // Upgrade bars show how far the previewed level's stat exceeds the current base width,
            // placed after the bonus bar. Range 455 at the preview level is 196 pixels; with a
            // 140-pixel base and a 20-pixel bonus, the blue bar starts at +160 and is 56 wide. The
            // clamp keeps base, bonus and upgrade within 280.
            if (level > tower.level) {
                int firepower_upgrade = (int)(tower.StatLookup(level, "power") / tower.cooldown / max_firepower * max_pixels) - firepower_bar.Width;
                if (firepower + firepower_extra_bar.Width + firepower_upgrade > max_pixels) {
                    firepower_upgrade = max_pixels - (firepower_bar.Width + firepower_extra_bar.Width);
                }
                firepower_upgrade_bar = new Rectangle(firepower_bar.Right + firepower_extra_bar.Width, firepower_bar.Y, firepower_upgrade, firepower_bar.Height);

                int range_upgrade = (int)((float)tower.StatLookup(level, "range") / max_range * max_pixels) - range_bar.Width;
                if (range + range_extra_bar.Width + range_upgrade > max_pixels) {
                    range_upgrade = max_pixels - (range_bar.Width + range_extra_bar.Width);
                }
                range_upgrade_bar = new Rectangle(range_bar.Right + range_extra_bar.Width, range_bar.Y, range_upgrade, range_bar.Height);

                int health_upgrade = (int)((float)tower.StatLookup(level, "health") / max_health * max_pixels) - health_bar.Width;
                if (health + health_extra_bar.Width + health_upgrade > max_pixels) {
                    health_upgrade = max_pixels - (health_bar.Width + health_extra_bar.Width);
                }
                health_upgrade_bar = new Rectangle(health_bar.Right + health_extra_bar.Width, health_bar.Y, health_upgrade, health_bar.Height);
            } else {
                // Cleared so that a previously previewed upgrade does not linger.
                firepower_upgrade_bar = Rectangle.Empty;
                range_upgrade_bar = Rectangle.Empty;
                health_upgrade_bar = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Copies the given power into the panel and switches Draw to power mode. Unlike towers,
        /// whose pixel widths are clamped, here each stat is clamped to its maximum before scaling.
        /// </summary>
        public void SelectPower(Power power) {
            // Make a new copy since we modify it in-place
            this.power = PowerUtils.GetPower(power.GetType(), loaded, tower_pos);
            tower_mode = false;

            int range = power.range;
            if (range > max_range) {
                range = max_range;
            }
            // A range of 325 gives 325 / 650 * 280 = 140 pixels.
            range_bar.Width = (int)((float)range / max_range * max_pixels);

            // When power is 0 or below, the firepower width is left as it was; Draw skips that row
            // in the same case.
            if (power.power > 0) {
                int firepower = power.power;
                if (firepower > max_firepower) {
                    firepower = max_firepower;
                }
                firepower_bar.Width = (int)((float)firepower / max_firepower * max_pixels);
            }

            if (power is SupportPower) {
                SupportPower sp = (SupportPower) power;

                // Support effects share the firepower bar. When several are positive, the last one
                // of healing, protection and stat increase decides the width.
                if (sp.healing > 0) {
                    // Healing is totalled over the duration and measured against max health. 100
                    // over 10 seconds is 1000, which gives 56 pixels.
                    float healing = sp.healing * power.duration;
                    if (healing > max_health) {
                        healing = max_health;
                    }
                    firepower_bar.Width = (int)(healing / max_health * max_pixels);
                }
                
                if (sp.protection > 0f) {
                    // Protection and stat increase are taken as fractions of the full bar, so 0.25
                    // gives 70 pixels.
                    firepower_bar.Width = (int)(sp.protection * max_pixels);
                }
                
                if (sp.stat_increase > 0f) {
                    firepower_bar.Width = (int)(sp.stat_increase * max_pixels);
                }
            }
        }
    }
}
