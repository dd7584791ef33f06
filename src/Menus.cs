/*
 * Defines the game's menu screens as subclasses of Menu. Each constructor fills the inherited
 * items list with MenuItem entries that give a label, an x from CenterAlignText or a fixed x, a y,
 * and either a menu type to open or a level type to start; some also set back_menu. The front-end
 * screens link MainMenu to level select, the controls page and the tower and enemy pages.
 * PauseMenu with its intro and credits variants, EndMenu and LinkMenu are shown during or after a
 * level. Update overrides adjust layout or flags before calling the base Update, and Draw
 * overrides call base.Draw first so their extras draw on top; callers read results through
 * selected_index, where -1 means nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace xna
{
    /// <summary>
    /// Title screen whose first entry depends on saved progress and which offers a purchase entry
    /// only when the signed-in profile can buy content while the game is in trial mode.
    /// </summary>
    public class MainMenu : Menu
    {
        protected Texture2D scope;
        protected Texture2D title;

        protected Vector2 scope_pos;
        protected Vector2 title_pos;

        protected override string backgroundString
        {
            get { return "main"; }
        }

        /// <summary>
        /// Level types in play order; the Continue entry indexes this array with loaded.level - 1,
        /// so its order must match the level numbering.
        /// </summary>
        protected System.Type[] levels = {
            typeof(Level1), typeof(Level2), typeof(Level3), typeof(Level4), typeof(Level5), 
            typeof(Level6), typeof(Level7), typeof(Level8), typeof(Level9), typeof(Level10)
        };

        public MainMenu(Utils.LoadedContent loaded) : base(loaded, true)
        {
            scope = loaded.LoadTexture("art\\menus\\scope");
            title = loaded.LoadTexture("art\\menus\\title");

            // The scope and title sprites are pinned to the top of the title-safe area, with the
            // title drawn 85 pixels below the scope's top edge.
            scope_pos = new Vector2(256, loaded.title_safe.Top);
            title_pos = new Vector2(299, loaded.title_safe.Top + 85);

            float menu_item_x;

            // Any saved level above 1 turns the first entry into Continue, and the number is
            // clamped to the array length: level 3 starts levels[2] (Level3), while level 12 is
            // clamped to 10 and starts levels[9] (Level10).
            if (this.loaded.level > 1)
            {
                menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Continue", this.loaded.screen_rect);
                int current_level = this.loaded.level <= levels.Length ? this.loaded.level : levels.Length;
                items.Add(new MenuItem(this.loaded, "Continue", menu_item_x, 450, null, levels[current_level - 1]));
            }
            else
            {
                menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "New Game", this.loaded.screen_rect);
                items.Add(new MenuItem(this.loaded, "New Game", menu_item_x, 450, null, typeof(Level1)));
            }

            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Level Select", this.loaded.screen_rect);
            items.Add(new MenuItem(this.loaded, "Level Select", menu_item_x, 480, typeof(LevelMenu), null));

            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Controls", this.loaded.screen_rect);
            items.Add(new MenuItem(this.loaded, "Controls", menu_item_x, 510, typeof(ControlsMenu), null));


            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "View Towers/Enemies", this.loaded.screen_rect);
            items.Add(new MenuItem(this.loaded, "View Towers/Enemies", menu_item_x, 540, typeof(TowerMenu), null));

            // Rows step down by 30 pixels; Quit goes at 570 unless the purchase entry takes that
            // row, in which case Quit moves to 600.
            int purchase_y = 570;

            // The gamer is looked up by the controller's player index, and the null check covers a
            // controller with no signed-in profile.
            SignedInGamer gamer = Gamer.SignedInGamers[this.loaded.controller_utils.player_index];

            if (gamer != null && gamer.IsSignedInToLive && gamer.Privileges.AllowPurchaseContent && Guide.IsTrialMode)
            {
                menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Purchase Full Game", this.loaded.screen_rect);
                MenuItem purchase_item = new MenuItem(this.loaded, "Purchase Full Game", menu_item_x, 570, null, null);
                purchase_item.purchase_on_select = true;
                items.Add(purchase_item);
                purchase_y = 600;
            }

            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Quit", this.loaded.screen_rect);

            MenuItem quit_item = new MenuItem(this.loaded, "Quit", menu_item_x, purchase_y, null, null);
            quit_item.quit_on_select = true;
            items.Add(quit_item);
        }

        public override bool Update(float elapsed)
        {
            // Only the purchase entry can raise the count to six, at index 4 with Quit at 5. Once
            // trial mode ends, Quit takes the purchase row's y (570) and the purchase entry is
            // removed. The count drops to five, so this runs only once.
            if (items.Count > 5 && !Guide.IsTrialMode)
            {
                items[5].pos.Y = items[4].pos.Y;
                items.RemoveAt(4);
            }

            return base.Update(elapsed);
        }

        public override void Draw()
        {
            base.Draw();

            // Drawn after base.Draw so the scope and title appear over the background and menu
            // items.
            loaded.sprite_batch.Draw(scope, scope_pos, Color.White);
            loaded.sprite_batch.Draw(title, title_pos, Color.White);
        }
    }

    /// <summary>
    /// Level select list in which a scope sprite follows the highlighted row and frames either that
    /// level's thumbnail or a grey "?" placeholder.
    /// </summary>
    public class LevelMenu : Menu
    {
        protected override string backgroundString
        {
            get { return "level"; }
        }

        /// <summary>
        /// Row spacing shared by the item layout in the constructor and the scope movement in
        /// Update; changing one without the other misaligns the scope.
        /// </summary>
        protected int ystep = 48;

        protected Texture2D scope;
        protected float scope_scale;
        protected Vector2 scope_pos;

        /// <summary>
        /// Holds one thumbnail per menu item in the same order (ten levels and then credits),
        /// because Draw indexes both lists with active_index.
        /// </summary>
        protected List<Texture2D> thumbnails = new List<Texture2D>();
        protected Vector2 thumbnail_offset = new Vector2(8, 8);

        /// <summary>
        /// Placeholder box drawn in place of the thumbnail, offset from the scope by
        /// thumbnail_offset. Its X is fixed here, and Update only moves its Y.
        /// </summary>
        protected Rectangle locked_rect;
        protected Vector2 locked_text_offset;
        protected Vector2 locked_text_pos;

        public LevelMenu(Utils.LoadedContent loaded) : base(loaded, true)
        {
            back_menu = typeof(MainMenu);

            scope = loaded.LoadTexture("art\\menus\\scope");

            scope_scale = 0.52f;
            scope_pos = new Vector2(748, loaded.title_safe.Top);

            locked_rect = new Rectangle(
                (int)(scope_pos.X + thumbnail_offset.X),
                (int)(scope_pos.Y + thumbnail_offset.Y),
                400, 150 );

            // Finds the "?" position centred in a 400x150 box at the origin and then shifts it by
            // thumbnail_offset; adding scope_pos later places it at the centre of locked_rect.
            locked_text_offset = Utils.DrawUtils.CenterText(this.loaded.bold_font, "?", new Rectangle(0, 0, locked_rect.Width, locked_rect.Height)) + thumbnail_offset;
            locked_text_pos = scope_pos + locked_text_offset;

            int menu_item_x = 200;
            int menu_item_y = 100;

            items.Add(new MenuItem(this.loaded, "Level 1: First Line of Defense", menu_item_x, menu_item_y, null, typeof(Level1)));
            // The last argument is true while loaded.level is below this entry's level number, so
            // with loaded.level 4 the entries for Levels 5 to 10 get true.
            items.Add(new MenuItem(this.loaded, "Level 2: Falling Back", menu_item_x, menu_item_y + ystep, null, typeof(Level2), this.loaded.level < 2));
            items.Add(new MenuItem(this.loaded, "Level 3: Desperation", menu_item_x, menu_item_y + ystep * 2, null, typeof(Level3), this.loaded.level < 3));
            items.Add(new MenuItem(this.loaded, "Level 4: Cruiser Kills", menu_item_x, menu_item_y + ystep * 3, null, typeof(Level4), this.loaded.level < 4));
            items.Add(new MenuItem(this.loaded, "Level 5: Destroyer Destroys", menu_item_x, menu_item_y + ystep * 4, null, typeof(Level5), this.loaded.level < 5));
            items.Add(new MenuItem(this.loaded, "Level 6: Monolith Mayhem", menu_item_x, menu_item_y + ystep * 5, null, typeof(Level6), this.loaded.level < 6));
            items.Add(new MenuItem(this.loaded, "Level 7: Mothership Attack", menu_item_x, menu_item_y + ystep * 6, null, typeof(Level7), this.loaded.level < 7));
            items.Add(new MenuItem(this.loaded, "Level 8: Double Mothership Attack", menu_item_x, menu_item_y + ystep * 7, null, typeof(Level8), this.loaded.level < 8));
            items.Add(new MenuItem(this.loaded, "Level 9: The Alien Horde", menu_item_x, menu_item_y + ystep * 8, null, typeof(Level9), this.loaded.level < 9));
            items.Add(new MenuItem(this.loaded, "Level 10: Revenge", menu_item_x, menu_item_y + ystep * 9, null, typeof(Level10), this.loaded.level < 10));
            // Credits is a SubLevelMenuItem with no lock argument and is listed last, matching the
            // last thumbnail.
            items.Add(new SubLevelMenuItem(this.loaded, "Credits", menu_item_x, menu_item_y + ystep * 10, typeof(CreditsLevel)));

            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\level_01_thumb"));
            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\level_02_thumb"));
            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\level_03_thumb"));
            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\level_04_thumb"));
            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\level_05_thumb"));
            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\level_06_thumb"));
            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\level_07_thumb"));
            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\level_08_thumb"));
            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\level_09_thumb"));
            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\level_10_thumb"));
            thumbnails.Add(loaded.LoadTexture("art\\thumbnails\\credits_thumb"));
        }

        public override bool Update(float elapsed)
        {
            // Aligns the scope's top to one row above the highlighted row (ystep * i - ystep). The
            // first row has no row above, so its offset is 0 and the scope sits at title_safe.Top.
            int offset = ystep;

            int i = this.active_index;

            if (i < 1)
                offset = 0;

            // Credits (index 10) is clamped to 9, so the scope stays where it sits for Level 10:
            // Top + 48*9 - 48 = Top + 384. For index 3 it is Top + 144 - 48 = Top + 96.
            if (i > 9)
                i = 9;

            scope_pos.Y = loaded.title_safe.Top + ystep * i - offset;

            // The placeholder box and "?" move with the scope on Y only, since scope_pos.X never
            // changes after construction.
            locked_rect.Y = (int)(scope_pos.Y + thumbnail_offset.Y);
            locked_text_pos.Y = scope_pos.Y + locked_text_offset.Y;

            return base.Update(elapsed);
        }

        public override void Draw()
        {
            base.Draw();

            Texture2D t = thumbnails[active_index];

            // The thumbnail is shown only if it loaded and the highlighted item's locked flag is
            // false; otherwise the translucent box and "?" stand in for it.
            if (t != null && !items[active_index].locked)
            {
                loaded.sprite_batch.Draw(t, scope_pos + thumbnail_offset, Color.White);
            }
            else
            {
                Utils.DrawUtils.DrawRect(loaded, locked_rect, loaded.transparent_gray, 0f, true);
                Utils.DrawUtils.DrawText(loaded, loaded.bold_font, "?", locked_text_pos, loaded.hud_color);
            }

            // Drawn last, at 0.52 scale, so the scope frame overlays the thumbnail or placeholder.
            loaded.sprite_batch.Draw(scope, scope_pos, null, Color.White, 0.0f, Vector2.Zero, scope_scale, SpriteEffects.None, 0.0f);
        }
    }

    /// <summary>
    /// The tower info page has one entry leading on to the enemy page, and its back action returns
    /// to MainMenu.
    /// </summary>
    public class TowerMenu : Menu
    {
        protected override string backgroundString
        {
            get { return "towers"; }
        }

        public TowerMenu(Utils.LoadedContent loaded) : base(loaded, true)
        {
            back_menu = typeof(MainMenu);

            float menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Next - Enemies", this.loaded.screen_rect);

            items.Add(new MenuItem(this.loaded, "Next - Enemies", menu_item_x, this.loaded.title_safe.Bottom - 30, typeof(EnemyMenu), null));
        }
    }

    /// <summary>
    /// The enemy info page; back returns to TowerMenu, while its single entry jumps straight to
    /// MainMenu.
    /// </summary>
    public class EnemyMenu : Menu
    {
        protected override string backgroundString
        {
            get { return "enemies"; }
        }

        public EnemyMenu(Utils.LoadedContent loaded) : base(loaded, true)
        {
            back_menu = typeof(TowerMenu);

            float menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Back to Main Menu", this.loaded.screen_rect);

            items.Add(new MenuItem(this.loaded, "Back to Main Menu", menu_item_x, this.loaded.title_safe.Bottom - 30, typeof(MainMenu), null));
        }
    }

    /// <summary>
    /// A controller diagram screen that labels each control and draws pointer lines from the labels
    /// toward the controller art in the background.
    /// </summary>
    public class ControlsMenu : Menu
    {
        protected override string backgroundString
        {
            get { return "controls"; }
        }

        public ControlsMenu(Utils.LoadedContent loaded): base(loaded, true)
        {
            back_menu = typeof(MainMenu);

            float menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Back to Main Menu", this.loaded.screen_rect);

            items.Add(new MenuItem(this.loaded, "Back to Main Menu", menu_item_x, this.loaded.title_safe.Bottom - 30, typeof(MainMenu), null));
        }

        public override void Draw()
        {
            base.Draw();

            Utils.DrawUtils.DrawText(loaded, loaded.normal_font, "Tower Menu", new Vector2(loaded.title_safe.Left, loaded.title_safe.Top), loaded.hud_color);
            Utils.DrawUtils.DrawText(loaded, loaded.normal_font, "Power Menu", new Vector2(895, loaded.title_safe.Top), loaded.hud_color);
            Utils.DrawUtils.DrawText(loaded, loaded.normal_font, "Navigate", new Vector2(loaded.title_safe.Left + 120, loaded.title_safe.Bottom - 100), loaded.hud_color);
            Utils.DrawUtils.DrawText(loaded, loaded.normal_font, "Pause", new Vector2(540, loaded.title_safe.Bottom - 100), loaded.hud_color);
            Utils.DrawUtils.DrawText(loaded, loaded.normal_font, "Start Wave", new Vector2(895, 300), loaded.hud_color);
            Utils.DrawUtils.DrawText(loaded, loaded.normal_font, "Upgrade", new Vector2(895, 360), loaded.hud_color);
            Utils.DrawUtils.DrawText(loaded, loaded.normal_font, "Cancel/Back/Sell", new Vector2(895, 420), loaded.hud_color);
            Utils.DrawUtils.DrawText(loaded, loaded.normal_font, "Confirm/Build/Use", new Vector2(895, 480), loaded.hud_color);
            Utils.DrawUtils.DrawText(loaded, loaded.normal_font, "Select Tower/Power", new Vector2(760, loaded.title_safe.Bottom - 100), loaded.hud_color);

            // Each pointer is drawn twice, first 5 pixels thick in text_gray and then 3 pixels
            // thick in hud_color over it. This leaves a gray outline around each line, so the two
            // passes must keep the same coordinates and this order.
            int thickness = 5;
            Color c = loaded.text_gray;

            Utils.DrawUtils.DrawLine(loaded, new Vector2(310, 85), new Vector2(390, 85), c, thickness); // tower menu
            Utils.DrawUtils.DrawLine(loaded, new Vector2(890, 85), new Vector2(800, 85), c, thickness); // power menu
            Utils.DrawUtils.DrawLine(loaded, new Vector2(310, 545), new Vector2(390, 500), c, thickness); // navigate
            Utils.DrawUtils.DrawLine(loaded, new Vector2(590, 545), new Vector2(660, 420), c, thickness); // pause
            Utils.DrawUtils.DrawLine(loaded, new Vector2(890, 315), new Vector2(790, 375), c, thickness); // start wave
            Utils.DrawUtils.DrawLine(loaded, new Vector2(890, 375), new Vector2(740, 430), c, thickness); // upgrade
            Utils.DrawUtils.DrawLine(loaded, new Vector2(890, 435), new Vector2(840, 425), c, thickness); // cancel/back/sell
            Utils.DrawUtils.DrawLine(loaded, new Vector2(890, 495), new Vector2(780, 470), c, thickness); // confirm
            Utils.DrawUtils.DrawLine(loaded, new Vector2(750, 562), new Vector2(685, 562), c, thickness); // select tower

            thickness = 3;
            c = loaded.hud_color;

            Utils.DrawUtils.DrawLine(loaded, new Vector2(310, 85), new Vector2(390, 85), c, thickness); // tower menu
            Utils.DrawUtils.DrawLine(loaded, new Vector2(890, 85), new Vector2(800, 85), c, thickness); // power menu
            Utils.DrawUtils.DrawLine(loaded, new Vector2(310, 545), new Vector2(390, 500), c, thickness); // navigate
            Utils.DrawUtils.DrawLine(loaded, new Vector2(590, 545), new Vector2(660, 420), c, thickness); // pause
            Utils.DrawUtils.DrawLine(loaded, new Vector2(890, 315), new Vector2(790, 375), c, thickness); // start wave
            Utils.DrawUtils.DrawLine(loaded, new Vector2(890, 375), new Vector2(740, 430), c, thickness); // upgrade
            Utils.DrawUtils.DrawLine(loaded, new Vector2(890, 435), new Vector2(840, 425), c, thickness); // cancel/back/sell
            Utils.DrawUtils.DrawLine(loaded, new Vector2(890, 495), new Vector2(780, 470), c, thickness); // confirm
            Utils.DrawUtils.DrawLine(loaded, new Vector2(750, 562), new Vector2(685, 562), c, thickness); // select tower
        }
    }

    /// <summary>
    /// In-level pause menu. The level type passed in lets Restart reload the same level.
    /// </summary>
    public class PauseMenu : Menu
    {
        /// <summary>
        /// Stays false here; only IntroPauseMenu sets it.
        /// </summary>
        public bool skip_intro = false;

        public PauseMenu(Utils.LoadedContent loaded, System.Type level_type) : base(loaded, false)
        {
            float menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Resume", this.loaded.screen_rect);
            MenuItem resume = new MenuItem(this.loaded, "Resume", menu_item_x, 430, null, null);
            resume.quit_on_select = true;
            items.Add(resume);

            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Restart", this.loaded.screen_rect);
            // Restart carries both the current level type and the restart flag.
            MenuItem restart = new MenuItem(this.loaded, "Restart", menu_item_x, 460, null, level_type);
            restart.restart = true;
            items.Add(restart);

            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Quit", this.loaded.screen_rect);
            items.Add(new MenuItem(this.loaded, "Quit", menu_item_x, 490, typeof(LevelMenu), null));
        }

        public override bool Update(float elapsed)
        {
            // A back press closes the menu by returning true without running the base Update. The
            // flag is cleared first so the same press is not seen again when the menu is reopened.
            if (go_back)
            {
                go_back = false;
                return true;
            }

            return base.Update(elapsed);
        }

        /// <summary>
        /// Counts Restart (1) and Quit (2) as leaving the level but not Resume (0). Subclasses that
        /// change the item order override this.
        /// </summary>
        public virtual bool AboutToQuit()
        {
            return selected_index == 1 || selected_index == 2;
        }

        /// <summary>
        /// Clears the previous choice so a reopened pause menu does not act on the last selection
        /// again.
        /// </summary>
        public void ResetMenu()
        {
            selected_index = -1;
        }
    }

    public class IntroPauseMenu : PauseMenu
    {
        /// <summary>
        /// The base constructor first builds the normal three pause items with a null level type,
        /// and those are then replaced here.
        /// </summary>
        public IntroPauseMenu(Utils.LoadedContent loaded) : base(loaded, null)
        {
            items = new List<MenuItem>();

            float menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Resume", this.loaded.screen_rect);
            MenuItem resume = new MenuItem(this.loaded, "Resume", menu_item_x, 400, null, null);
            resume.quit_on_select = true;
            items.Add(resume);

            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Skip", this.loaded.screen_rect);
            // Skip closes the menu just like Resume. The two differ only through skip_intro, which
            // Update sets while Skip is highlighted.
            MenuItem skip = new MenuItem(this.loaded, "Skip", menu_item_x, 430, null, null);
            skip.quit_on_select = true;
            items.Add(skip);

            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Quit", this.loaded.screen_rect);
            items.Add(new MenuItem(this.loaded, "Quit", menu_item_x, 460, typeof(LevelMenu), null));
        }

        public override bool Update(float elapsed)
        {
            // skip_intro follows the highlighted item on every Update before the base Update runs,
            // so it reflects the item under the cursor when a selection is made.
            if (active_index == 1)
            {
                skip_intro = true;
            }
            else
            {
                skip_intro = false;
            }

            return base.Update(elapsed);
        }

        public override bool AboutToQuit()
        {
            // Only Quit (index 2) leaves the level here, since index 1 is Skip rather than
            // Restart.
            return selected_index == 2;
        }
    }

    public class CreditsPauseMenu : PauseMenu
    {
        public CreditsPauseMenu(Utils.LoadedContent loaded) : base(loaded, null)
        {
            // Replaces the inherited items with two entries. Quit moves to index 1, which the
            // inherited AboutToQuit counts, while index 2 no longer exists.
            items = new List<MenuItem>();

            float menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Resume", this.loaded.screen_rect);
            MenuItem resume = new MenuItem(this.loaded, "Resume", menu_item_x, 400, null, null);
            resume.quit_on_select = true;
            items.Add(resume);

            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Quit", this.loaded.screen_rect);
            items.Add(new MenuItem(this.loaded, "Quit", menu_item_x, 430, typeof(MainMenu), null));
        }
    }

    /// <summary>
    /// Menu shown when a level ends, offering Next Level on victory or Replay on defeat, plus
    /// returns to level select and to the main menu.
    /// </summary>
    public class EndMenu : Menu
    {
        public EndMenu(Utils.LoadedContent loaded, System.Type next_level, bool victory) : base(loaded, false)
        {
            float menu_item_x;

            if (victory)
            {
                menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Next Level", this.loaded.screen_rect);
                items.Add(new MenuItem(this.loaded, "Next Level", menu_item_x, 400, null, next_level));
            }
            else
            {
                menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Replay", this.loaded.screen_rect);
                // A defeat in Level10B replays from Level10. Only the constructor's own copy of
                // next_level changes.
                if (next_level == typeof(Level10B))
                    next_level = typeof(Level10);
                items.Add(new MenuItem(this.loaded, "Replay", menu_item_x, 400, null, next_level));
            }

            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Return to Level Select", this.loaded.screen_rect);
            items.Add(new MenuItem(this.loaded, "Return to Level Select", menu_item_x, 430, typeof(LevelMenu), null));

            menu_item_x = Utils.DrawUtils.CenterAlignText(this.loaded.normal_font, "Return to Main Menu", this.loaded.screen_rect);
            items.Add(new MenuItem(this.loaded, "Return to Main Menu", menu_item_x, 460, typeof(MainMenu), null));
        }

        /// <summary>
        /// Any selection at all counts as leaving, because every entry here moves to another level
        /// or menu.
        /// </summary>
        public bool AboutToQuit()
        {
            return selected_index != -1;
        }
    }

    /// <summary>
    /// A menu with no visible entries that moves straight to the next level. It drops the entries
    /// built by EndMenu and marks its single item as already chosen.
    /// </summary>
    public class LinkMenu : EndMenu
    {
        public LinkMenu(Utils.LoadedContent loaded, System.Type next_level, bool next_level_sub) : base(loaded, next_level, false)
        {
            // next_level_sub picks a SubLevelMenuItem over a plain MenuItem. next_level here is
            // this constructor's own parameter, so the base's Level10B-to-Level10 remapping does
            // not reach it.
            if (next_level_sub)
            {
                items = new List<MenuItem>() { 
                    new SubLevelMenuItem(loaded, "", 0, 0, next_level) 
                };
            }
            else
            {
                items = new List<MenuItem>() { 
                    new MenuItem(loaded, "", 0, 0, null, next_level) 
                };
            }

            // Presetting the selection to 0 makes AboutToQuit true and lets GetLevel return a
            // level at once, without any input.
            selected_index = 0;
        }

        /// <summary>
        /// Passes bank, scoring zones, max health and towers to the chosen item's SelectLevel and
        /// returns what it builds, or null while nothing is selected.
        /// </summary>
        public override Level GetLevel(int bank, List<ScoringZone> scoring_zones, int max_health, List<Tower> towers)
        {
            if (selected_index != -1)
            {
                var menu_item = items.ElementAt(selected_index);
                return menu_item.SelectLevel(bank, scoring_zones, max_health, towers);
            }
            else
                return null;
        }
    }
}
