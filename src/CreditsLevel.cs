/*
 * Runs the end-of-game credits as a Level. The constructor fills a fixed list of text lines and a
 * matching per-line font table. Update scrolls every line and the logo upward at one speed until
 * the text passes a computed stop point, and Draw lays each non-empty line out from that shared
 * scroll offset. The text and the logo keep separate positions, so they stay aligned only because
 * Update moves both by the same amount each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace xna
{
    public class CreditsLevel : Level
    {
        protected Texture2D background;
        /// <summary>
        /// Line i is drawn at string_y + i * y_spacing, so a blank entry still takes up one row of
        /// vertical space.
        /// </summary>
        protected string[] credit_strings;
        /// <summary>
        /// Runs parallel to credit_strings. Entries for blank lines stay null, which works only
        /// because Draw skips blank strings before it reads the font.
        /// </summary>
        protected SpriteFont[] credit_strings_font;
        protected int string_x = 640;
        protected float string_y = 740;
        protected int y_spacing = 30;
        protected int y_velocity = 50;
        protected bool credits_moving = true;
        protected int y_finish;

        protected Texture2D logo;
        /// <summary>
        /// Starts well below the text and rises at the same rate, so it keeps its offset from the
        /// lines.
        /// </summary>
        protected Vector2 logo_pos = new Vector2(415, 2150);

        protected override string setupString { get { return "credits"; } }
        protected override string battleString { get { return "credits"; } }
        protected override string videoString { get { return "level_10_victory"; } }

        public CreditsLevel(Utils.LoadedContent loaded, int bank, List<ScoringZone> scoring_zones, int max_health, List<Tower> towers, bool show_video)
            : base(loaded, !show_video)
        {
            credits = true;

            //load credits
            background = loaded.LoadTexture(@"art\levels\credits");
            logo = loaded.LoadTexture(@"art\logo");

            show_new_text = false;
            level_rect = loaded.screen_rect;
            screen_pos = new Vector2(0, 0);
            cursor_pos = screen_pos + new Vector2(600, 330);

            this.scoring_zones.Add(new ScoringZone(loaded, null, 0, 0, 1, 1, 1));
            this.max_health = 1;

            // generic credits
            credit_strings = new string[] { "Created by", "", "Alex Morrow and Sam Keller", "",
                    "","Alex", "", "GAME DESIGN", "Story, Game Engine, Particle Effects, AI, HUD", "",
                    "PROGRAMMING", "", "RESEARCH & DEVELOPMENT", "Technical Requirements, Rapid Prototyping", "",
                    "ONLINE PRESENCE", "www.maplelantern.example", "",
                    "TESTING & QA", "",
                "", "Sam", "", "GAME DESIGN", "Story, Enemy Chronology, Game Balance, Combat Abilities, Pacing", "",
                "MUSIC & SOUND EFFECTS", "Soundtrack Available on Amazon and iTunes", "",
                "CINEMATICS", "",
                "ARTIST COORDINATION", "",
                "TESTING & QA", "",
                "", "Dana Price, Lee Carver, Robin Hale", "",
                "ARTWORK & ANIMATION", "Backgrounds, Ships, Towers, Enemies, Explosions", "",
                "","Special Thanks","","To all our friends and family for their support and motivation.","And to anyone who purchased this game. You're alright by us.","","","","","",
                "Copyright 2013 Maple Lantern, LLC","","","","","","","","","","","","Thank you for playing!"};
            // Every non-empty string needs its index set here, or Draw would call MeasureString on
            // a null font. Inserting a line shifts all later indices, so the closing line's font
            // at index 63 would have to move too.
            credit_strings_font = new SpriteFont[credit_strings.Length];
            credit_strings_font[0] = loaded.bold_font;
            credit_strings_font[2] = loaded.normal_font;
            credit_strings_font[5] = loaded.bold_font;
            credit_strings_font[7] = loaded.normal_font;
            credit_strings_font[8] = loaded.normal_font;
            credit_strings_font[10] = loaded.normal_font;
            credit_strings_font[12] = loaded.normal_font;
            credit_strings_font[13] = loaded.normal_font;
            credit_strings_font[15] = loaded.normal_font;
            credit_strings_font[16] = loaded.normal_font;
            credit_strings_font[18] = loaded.normal_font;
            credit_strings_font[21] = loaded.bold_font;
            credit_strings_font[23] = loaded.normal_font;
            credit_strings_font[24] = loaded.normal_font;
            credit_strings_font[26] = loaded.normal_font;
            credit_strings_font[27] = loaded.normal_font;
            credit_strings_font[29] = loaded.normal_font;
            credit_strings_font[31] = loaded.normal_font;
            credit_strings_font[33] = loaded.normal_font;
            credit_strings_font[36] = loaded.bold_font;
            credit_strings_font[38] = loaded.normal_font;
            credit_strings_font[39] = loaded.normal_font;
            credit_strings_font[42] = loaded.bold_font;
            credit_strings_font[44] = loaded.normal_font;
            credit_strings_font[45] = loaded.normal_font;
            credit_strings_font[51] = loaded.normal_font;
            credit_strings_font[63] = loaded.normal_font;
            // With 64 lines at 30 pixels the text is 1920 tall. For a screen center of 360 this
            // gives -(1920 - 360) = -1560, where the last line, drawn at string_y + 1890, sits 30
            // above the center.
            y_finish = -(credit_strings.Count() * y_spacing - loaded.screen_rect.Center.Y);
        }

        public override void Update(float elapsed)
        {
            base.Update(elapsed);

            // base.Update runs every frame. Scrolling pauses while paused or in intro mode and
            // ends for good once credits_moving is cleared.
            if (!paused && credits_moving && !intro_mode)
            {
                // Motion scales with elapsed, so an elapsed of 0.5 moves both the text and the
                // logo up 25 units whatever the frame rate.
                string_y -= y_velocity * elapsed;
                logo_pos.Y -= y_velocity * elapsed;

                // after credits have gone far enough, create a nice long black space while logo sees out
                if (string_y < y_finish)
                {
                    credits_moving = false;
                }
            }
        }

        public override void Draw()
        {
            if (!intro_mode)
            {
                loaded.sprite_batch.Draw(background, Vector2.Zero, Color.White);
                for (int i = 0; i < credit_strings.Count(); ++i)
                {
                    string s = credit_strings[i];
                    if (s != "")
                    {
                        SpriteFont font = credit_strings_font[i];
                        Vector2 size = font.MeasureString(s);
                        Vector2 c = new Vector2(string_x - size.X / 2.0f, string_y + i * y_spacing);
                        Utils.DrawUtils.DrawText(loaded, font, s, c, loaded.hud_color);
                    }
                }
                loaded.sprite_batch.Draw(logo, logo_pos, Color.White);
            }

            // Runs after the credits, so anything the base level draws lands on top of them, and
            // it is the only drawing done during intro mode.
            base.Draw();
        }
    }
}
