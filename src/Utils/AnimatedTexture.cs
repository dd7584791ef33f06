/*
 * Plays a sprite-sheet animation laid out as a grid of equal frames read row by row. Load sizes
 * the grid and frame time, UpdateFrame advances at most one frame per call from accumulated time,
 * and the DrawFrame overloads cut the current cell out of the sheet. Play, Pause, Stop, Reset and
 * SetFrame change the state that UpdateFrame reads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Utils
{
    public class AnimatedTexture
    {
        private int width;
        private int height;

        private int rows;
        private int frames_per_row;
        private int framecount;

        private Texture2D texture;

        private int row = 0;
        private int row_frame = 0;
        private int frame = 0;

        public float time_per_frame;
        private float total_elapsed = 0;

        private bool paused = false;

        private Vector2 relative_center;

        public bool loop;
        public float scale;
        public float depth;

        public AnimatedTexture(float scale, float depth)
        {
            this.scale = scale;
            this.depth = depth;
        }

        /// <summary>
        /// Frame count comes from the texture: a 256 by 128 sheet with 64 by 64 frames has 2 rows
        /// of 4, so 8 frames, and 20 frames per second gives 0.05 seconds each.
        /// </summary>
        public void Load(Texture2D texture, int width, int height,
            int frames_per_second, bool loop)
        {
            this.texture = texture;
            this.width = width;
            this.height = height;

            relative_center = new Vector2(this.width / 2, this.height / 2);

            rows = this.texture.Height / height;
            frames_per_row = this.texture.Width / width;
            framecount = this.rows * this.frames_per_row;

            time_per_frame = 1f / frames_per_second;
            this.loop = loop;
        }

        /// <summary>
        /// The end check runs before the timer, so the last frame shows only until the next call,
        /// which rewinds to frame 0 or, without loop, stops paused on frame 0. Leftover time
        /// carries over by subtracting time_per_frame.
        /// </summary>
        public void UpdateFrame(float elapsed)
        {
            if (frame == framecount - 1)
            {
                if (loop)
                {
                    Reset();
                }
                else
                {
                    Stop();
                }
            }

            if (paused) { return; }

            total_elapsed += elapsed;

            if (total_elapsed > time_per_frame)
            {
                frame++;
                frame %= framecount;
                row = frame / frames_per_row;
                row_frame = frame % frames_per_row;
                total_elapsed -= time_per_frame;
            }
        }

        /// <summary>
        /// Origin at half the frame size so rotation turns about the centre; the pos overload draws
        /// from the top-left without rotation.
        /// </summary>
        public void DrawFrame(SpriteBatch sprite_batch, Vector2 center, float rotation)
        {
            DrawFrame(sprite_batch, frame, center, rotation, relative_center);
        }

        public void DrawFrame(SpriteBatch sprite_batch, Vector2 pos)
        {
            DrawFrame(sprite_batch, frame, pos, 0, Vector2.Zero);
        }

        /// <summary>
        /// Column is frame % frames_per_row and row is frame / frames_per_row, so frame 5 with 4
        /// per row reads the cell at (width, height).
        /// </summary>
        public void DrawFrame(SpriteBatch sprite_batch, int frame, Vector2 pos, float rotation, Vector2 origin)
        {
            Rectangle source_rectangle = new Rectangle(
                width * (frame % frames_per_row),
                (frame / frames_per_row) * height,
                width,
                height);

            sprite_batch.Draw(texture, pos, source_rectangle, Color.White, rotation, origin,
                scale, SpriteEffects.None, depth);
        }

        public int CurrentFrame
        {
            get { return frame; }
        }

        public bool IsPaused
        {
            get { return paused; }
        }

        public bool IsPlaying
        {
            get { return !paused; }
        }

        public void SetFrame(int frame_number)
        {
            frame = frame_number;
            row = frame / frames_per_row;
            row_frame = frame % frames_per_row;
        }

        public void Reset()
        {
            frame = 0;
            row = 0;
            row_frame = 0;
            total_elapsed = 0;
        }

        public void Stop()
        {
            Pause();
            Reset();
        }

        public void Play()
        {
            paused = false;
        }

        public void Pause()
        {
            paused = true;
        }
    }
}
