// Stand-in for XNA's Microsoft.Xna.Framework.Media.Video and VideoPlayer: MonoGame DesktopGL
// declares both but throws when either is constructed. No video is decoded here: a video
// "plays" for the duration that its xnb gives, and every frame is blank. These types are
// declared in the game's own source, so they take the place of MonoGame's (warning CS0436).
// Their reader is registered, before any content loads, for the reader string that MGCB
// writes into a video's xnb.
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        internal Video(GraphicsDevice device, TimeSpan duration, int width, int height)
        {
            GraphicsDevice = device;
            Duration = duration;
            Width = width;
            Height = height;
        }

        internal GraphicsDevice GraphicsDevice { get; private set; }
        public TimeSpan Duration { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public sealed class VideoPlayer : IDisposable
    {
        private readonly Stopwatch clock = new Stopwatch();
        private Video video;
        private Texture2D frame;
        private bool stopped = true;

        /// <summary>
        /// Stored but never applied, since this stub plays no sound; XNA's VideoPlayer applies
        /// Volume to the video's soundtrack.
        /// </summary>
        public float Volume { get; set; } = 1f;

        public MediaState State
        {
            get
            {
                if (stopped || clock.Elapsed >= video.Duration)
                {
                    return MediaState.Stopped;
                }
                return clock.IsRunning ? MediaState.Playing : MediaState.Paused;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            stopped = false;
            clock.Restart();
        }

        public void Pause()
        {
            clock.Stop();
        }

        public void Resume()
        {
            clock.Start();
        }

        public void Stop()
        {
            stopped = true;
            clock.Reset();
        }

        // A blank (black) frame of the video's size.
        public Texture2D GetTexture()
        {
            if (frame == null)
            {
                int width = Math.Max(1, video.Width), height = Math.Max(1, video.Height);
                frame = new Texture2D(video.GraphicsDevice, width, height);
                var pixels = new Color[width * height];
                Array.Fill(pixels, Color.Black);
                frame.SetData(pixels);
            }
            return frame;
        }

        // Stops the video and frees its frame.
        public void Dispose()
        {
            Stop();
            if (frame != null)
            {
                frame.Dispose();
            }
        }
    }

    internal sealed class VideoReader : ContentTypeReader<Video>
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ContentTypeReaderManager.AddTypeCreator(
                "Microsoft.Xna.Framework.Content.VideoReader", () => new VideoReader());
        }

        protected override Video Read(ContentReader input, Video existing_instance)
        {
            input.ReadObject<string>(); // the video file's name: nothing is decoded here
            int duration_ms = input.ReadObject<int>();
            int width = input.ReadObject<int>();
            int height = input.ReadObject<int>();
            input.ReadObject<float>(); // frames per second
            input.ReadObject<int>(); // soundtrack type
            return new Video(input.GetGraphicsDevice(), TimeSpan.FromMilliseconds(duration_ms), width, height);
        }
    }
}
