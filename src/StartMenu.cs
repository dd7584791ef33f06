/*
 * A title screen that can play a logo video, then slides the scope and title art in from beyond
 * the right edge. It then waits for a controller press to pick its single "Press Start" item,
 * which leads to MainMenu. Menu music stays off until the video ends. The base input handling runs
 * only after the slide-in. Update always returns false, so leaving depends on GetMenu reading
 * selected_index.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Utils;

namespace xna {
	public class StartMenu : Menu {
		protected float x_target = 256;
		protected float velocity = 2000;
		protected bool animate = true;
		protected override string backgroundString {
			get { return "main"; }
		}
		protected Texture2D scope;
		protected Texture2D title;
		protected Vector2 scope_pos;
		protected Vector2 title_pos;
		protected bool run_animation;
		protected int vid_texture_count = 0;
		protected Video video;
		protected VideoPlayer player;
		private Texture2D video_texture;
		protected bool video_playing;

		///Init///
		public StartMenu(Utils.LoadedContent loaded, bool play_logo) : base(loaded, false) {
			if(play_logo) {
				video = this.loaded.LoadVideo(@"videos\logo");
				player = new VideoPlayer();
				player.Play(video);
				player.Volume = 1;
				video_playing = true;
				run_animation = false;
			}
			else {
				video_playing = false;
				run_animation = true;
			}

			float press_x = Utils.DrawUtils.CenterAlignText(loaded.normal_font, "Press Start", loaded.screen_rect);
			items.Add(new MenuItem(this.loaded, "Press Start", press_x, 480, typeof(MainMenu), null, false));

			//variables for fancy screen transitions
			scope = loaded.LoadTexture(@"art\menus\scope");
			title = loaded.LoadTexture(@"art\menus\title");
			// Art starts 1000 units past the right edge, with the title 43 units right of the
			// scope, the same gap kept at the final x_target + 43.
			scope_pos = new Vector2(loaded.screen_rect.Right+1000, loaded.title_safe.Top);
			title_pos = new Vector2(loaded.screen_rect.Right+1043, loaded.title_safe.Top+85);
		}

		///Update///
		public override bool Update(float elapsed) {
			if(video_playing && player.State == MediaState.Stopped) {
				video_playing = false;
				video = null;
				player.Dispose();
				player = null;

				// Turning music on here lets the base Update switch to the looping track once this
				// intro stops.
				has_music = true;
				music = loaded.LoadSong(@"sound\menus\intro");
				MediaPlayer.Play(music);
				MediaPlayer.IsRepeating = false;
				MediaPlayer.Volume = 1 - loaded.sound_utils.volume_adjust;
				run_animation = true;
			}
			else {
				//the 'Start Animation'
				if(run_animation && animate) {
					// E.g. on a 1280-wide screen the scope travels 2024 units to reach 256, about
					// one second at 2000 per second.
					scope_pos.X -= velocity * elapsed;
					title_pos.X -= velocity * elapsed;
					// Overshoot is clamped, and both positions snap to their final spots.
					if(scope_pos.X < x_target) {
						scope_pos.X = x_target;
						title_pos.X = x_target+43;
						animate = false;
					}
				}
				else if(!animate) {
					// Any detected controller counts as the Start press; base.Update still runs
					// afterwards in the same frame.
					loaded.controller_utils.DetectController();
					if(loaded.controller_utils.detected) {
						if(!loaded.sound_utils.IsPlaying(confirm_sound)) {
							loaded.sound_utils.Play(confirm_sound);
						}
						selected_index = 0; //Start is first;
					}
					base.Update(elapsed);
				}
			}
			return false;
		}

		///Draw///
		public override void Draw() {
			if(video_playing && player.State != MediaState.Stopped) {
				Texture2D t = player.GetTexture();
				// Repeats of the same texture are counted, and from the fifth repeat in a row the
				// screen is filled black instead, so a stalled video shows black.
				if(t == video_texture) {
					vid_texture_count++;
				}
				else {
					vid_texture_count = 0;
				}
				if(vid_texture_count < 5) {
					video_texture = t;
					loaded.sprite_batch.Draw(video_texture, loaded.screen_rect, Color.White);
				}
				else {
					DrawUtils.DrawRect(loaded, loaded.screen_rect, Color.Black, 0, true);
				}
			}
			else {
				//layer 1: background
				if(animate || !run_animation) {
					loaded.sprite_batch.Draw(background, Vector2.Zero, Color.White);
				}
				else {
					base.Draw();
				}

				loaded.sprite_batch.Draw(scope, scope_pos, Color.White);
				loaded.sprite_batch.Draw(title, title_pos, Color.White);
			}
		}
	}
}
