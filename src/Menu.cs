/*
 * Base for list menus: it moves a wrapping cursor over items, records a confirmed pick in
 * selected_index, or sets go_back on cancel. Update returns true only when the picked item has
 * quit_on_select. Callers then read GetLevel or GetMenu to build the next screen from that state.
 * When music is enabled, Update also plays a one-shot intro and then switches to a looping track
 * once the intro stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Utils;

namespace xna {
	abstract public class Menu {
		protected List<MenuItem> items = new List<MenuItem>();
		protected int active_index = 0;
		/// <summary>
		/// -1 means nothing picked; GetLevel and GetMenu only build from an item once this holds an
		/// index.
		/// </summary>
		protected int selected_index = -1;
		protected Type back_menu;
		protected bool go_back = false;

		protected float cursor_delay = 0.1f;
		protected float cursor_elapsed = 0;
		protected bool play_up = false;
		protected bool play_down = false;

		protected Utils.LoadedContent loaded;

		protected bool has_music;
		protected bool wait_for_music;
		protected Song music;

		protected SoundEffect up_sound;
		protected SoundEffect down_sound;
		protected SoundEffect confirm_sound;
		protected SoundEffect cancel_sound;

		protected virtual string backgroundString { get; set; }
		protected Texture2D background;

		///Init///
		public Menu(Utils.LoadedContent loaded, bool has_music) {
			this.loaded = loaded;
			this.has_music = has_music;

			// This virtual getter runs before any derived constructor body, so an override must
			// not rely on fields that a derived constructor sets.
			if(backgroundString != null) {
				this.background = loaded.LoadTexture(@"art\menus\" + backgroundString);
			}
			// Intro starts only if nothing is already playing, so moving between menus leaves
			// music that is already playing alone.
			if(this.has_music && MediaPlayer.State == MediaState.Stopped) {
				music = loaded.LoadSong(@"sound\menus\intro");
				MediaPlayer.Play(music);
				MediaPlayer.IsRepeating = false;
				wait_for_music = true;
			}

			up_sound = loaded.up_sound;
			down_sound = loaded.down_sound;
			confirm_sound = loaded.confirm_sound;
			cancel_sound = loaded.cancel_sound;
		}

		///Update///
		public virtual bool Update(float elapsed) {
			// A successful pick returns at once; locked or purchase items fall through to cursor
			// handling in the same frame.
			if(loaded.controller_utils.confirm) {
				// Needs a non-empty items list, since ElementAt throws on an index that is out of
				// range.
				if(items.ElementAt(active_index).locked) {
					loaded.sound_utils.Play(cancel_sound);
				}
				else if(items.ElementAt(active_index).purchase_on_select) {
					Guide.ShowMarketplace(loaded.controller_utils.player_index);
				}
				else {
					loaded.sound_utils.Play(confirm_sound);
					selected_index = active_index;
					return items.ElementAt(selected_index).quit_on_select;
				}
			}

			else if(loaded.controller_utils.cancel) {
				loaded.sound_utils.Play(cancel_sound);
				go_back = true;
				return false;
			}

			// Input is read only once cursor_elapsed reaches 0.1 s, and the timer resets whether
			// or not a direction was pressed, so the cursor moves at most once per poll.
			if(cursor_elapsed >= cursor_delay) {
				if(loaded.controller_utils.up || loaded.controller_utils.navup) {
					// Wraps around, e.g. with 3 items up from 0 goes to 2 and down from 2 goes to
					// 0.
					if(active_index-1 < 0) {
						active_index = items.Count-1;
					}
					else {
						active_index--;
					}
					play_up = true;
				}
				else if(loaded.controller_utils.down || loaded.controller_utils.navdown) {
					if(active_index+1 >= items.Count) {
						active_index = 0;
					}
					else {
						active_index++;
					}
					play_down = true;
				}
				cursor_elapsed = 0;
			}
			else {
				cursor_elapsed += elapsed;
			}

			// The flag blocks the stopped check until the player has reported Playing, so a
			// freshly started song isn't replaced.
			if(wait_for_music) {
				if(MediaPlayer.State == MediaState.Playing) {
					wait_for_music = false;
				}
			}
			else if(has_music && MediaPlayer.State == MediaState.Stopped) {
				music = loaded.LoadSong(@"sound\menus\music");
				MediaPlayer.Play(music);
				MediaPlayer.IsRepeating = true;
				wait_for_music = true;
			}

			if(play_up) {
				// Both cursor sounds are stopped first so they never overlap; up plays at 0.4
				// volume.
				loaded.sound_utils.Stop(down_sound);
				loaded.sound_utils.Stop(up_sound);
				loaded.sound_utils.Play(up_sound, 0.4f);
				play_up = false;
			}
			if(play_down) {
				loaded.sound_utils.Stop(up_sound);
				loaded.sound_utils.Stop(down_sound);
				loaded.sound_utils.Play(down_sound);
				play_down = false;
			}

			return false;
		}

		///Draw///
		public virtual void Draw() {
			if(background != null) {
				loaded.sprite_batch.Draw(background, Vector2.Zero, Color.White);
			}
			for(int i = 0; i < items.Count; i++) {
				items.ElementAt(i).Draw(i == active_index);
			}
		}

		///Level///
		public Level GetLevel() {
			if(selected_index != -1) {
				return items.ElementAt(selected_index).SelectLevel();
			}
			return null;
		}

		///Sub Level///
		public virtual Level GetLevel(int bank, System.Collections.Generic.List<ScoringZone> scoring_zones, int max_health, System.Collections.Generic.List<Tower> towers) {
			return null;
		}

		///Menu///
		public Menu GetMenu() {
			if(selected_index != -1) {
				return items.ElementAt(selected_index).SelectMenu();
			}
			else if(go_back) {
				if(back_menu != null) {
					// back_menu needs a public constructor taking only LoadedContent; otherwise
					// GetConstructor returns null and the call throws.
					ConstructorInfo cons = back_menu.GetConstructor(MenuItem.menu_constructor_types);
					var param = new object[] {loaded};
					return (Menu) cons.Invoke(param);
				}
			}
			return null;
		}
	}
}
