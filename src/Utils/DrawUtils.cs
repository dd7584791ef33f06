/*
 * Drawing helpers built on the SpriteBatch held by LoadedContent. Text is placed using its
 * measured size, and lines and rectangles are drawn by stretching the pixel texture to length by
 * thickness. Circles scale a circle texture, text gets an optional drop shadow, and the batch can
 * be switched to and from a shader effect. Every drawing call needs the batch to be between Begin
 * and End.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Utils {
    public static class DrawUtils {
        /// <summary>
        /// Returns the top-left position that centers the measured text in the rectangle. For
        /// example, 40 by 20 text in a rectangle centered at (100, 50) starts at (80, 40).
        /// </summary>
        public static Vector2 CenterText(SpriteFont font, string text, Rectangle screen_rect) {
            Vector2 font_size = font.MeasureString(text);
            return new Vector2(screen_rect.Center.X - font_size.X / 2, screen_rect.Center.Y - font_size.Y / 2);
        }

        public static float CenterAlignText(SpriteFont font, string text, Rectangle screen_rect) {
            Vector2 font_size = font.MeasureString(text);
            return screen_rect.Center.X - font_size.X / 2;
        }

        /// <summary>
        /// Returns the x where the text must start so that its right edge lands on right_x.
        /// </summary>
        public static float RightAlignText(this SpriteFont font, string text, float right_x) {
            Vector2 font_size = font.MeasureString(text);
            return right_x - font_size.X;
        }

        public static void DrawLine(this LoadedContent loaded, Vector2 start, Vector2 end, Color color, float thickness) {
            float rotation = (float)Math.Atan2(end.Y - start.Y, end.X - start.X);

            // Origin (0, 0.5) pins the texture's left middle at start, so the thickness is
            // centered on the segment. The Atan2 rotation turns the line toward end.
            loaded.sprite_batch.Draw(loaded.pixel, start, null, color, rotation, new Vector2(0, 0.5F), new Vector2(Vector2.Distance(start, end), thickness), SpriteEffects.None, 0);
        }

        public static void DrawRect(this LoadedContent loaded, Rectangle rect, Color color, float line_thickness, bool fill) {
            // The filled case stretches one pixel from the left edge to the right edge along the
            // vertical middle, with the rectangle's height as its thickness.
            if (fill) {
                int half_height = rect.Height / 2;
                int center_y = half_height + rect.Top;
                Vector2 start = new Vector2(rect.Left, center_y), end = new Vector2(rect.Right, center_y);
                loaded.sprite_batch.Draw(loaded.pixel, start, null, color, 0, new Vector2(0, 0.5F), new Vector2(Vector2.Distance(start, end), rect.Height), SpriteEffects.None, 0);
            } else {
                // The outline is four edge lines, each centered on its edge, so half of
                // line_thickness lies outside the rectangle.
                Vector2 top_left = new Vector2(rect.Left, rect.Top), top_right = new Vector2(rect.Right, rect.Top);
                Vector2 bottom_right = new Vector2(rect.Right, rect.Bottom), bottom_left = new Vector2(rect.Left, rect.Bottom);

                DrawLine(loaded, top_left, top_right, color, line_thickness);
                DrawLine(loaded, top_right, bottom_right, color, line_thickness);
                DrawLine(loaded, bottom_right, bottom_left, color, line_thickness);
                DrawLine(loaded, bottom_left, top_left, color, line_thickness);
            }
        }

        public static void DrawCircle(this LoadedContent loaded, Vector2 center, float radius, Color color) {
            // The circle texture is taken to have radius 100 about origin (100, 100), so radius 50
            // gives scale 0.5.
            float scale = radius / 100F;

            loaded.sprite_batch.Draw(loaded.circle, center, null, color, 0.0F, new Vector2(100, 100), scale, SpriteEffects.None, 0);
        }

        public static void DrawText(this LoadedContent loaded, SpriteFont font, string text, Vector2 pos, Color color) {
            // The shadow is drawn first, 2 pixels right and down in shadow_color, so the main text
            // drawn next sits on top of it.
            loaded.sprite_batch.DrawString(font, text, pos + new Vector2(2, 2), loaded.shadow_color, 0.0F, Vector2.Zero, 1.0F, SpriteEffects.None, 0);
            loaded.sprite_batch.DrawString(font, text, pos, color, 0.0F, Vector2.Zero, 1.0F, SpriteEffects.None, 0);
        }

        public static void DrawTextNoShadow(this LoadedContent loaded, SpriteFont font, string text, Vector2 pos, Color color) {
            loaded.sprite_batch.DrawString(font, text, pos, color, 0.0F, Vector2.Zero, 1.0F, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Must be called while the batch is begun. It restarts the batch with the shader, and
        /// EndEffect later restarts a plain batch with default settings.
        /// </summary>
        public static void StartEffect(LoadedContent loaded, Effect effect) {
            loaded.sprite_batch.End();
            loaded.sprite_batch.Begin(SpriteSortMode.Deferred, null, null, null, null, effect);
        }

        public static void EndEffect(LoadedContent loaded) {
            loaded.sprite_batch.End();
            loaded.sprite_batch.Begin();
        }
    }
}
