/*
 * Runs one tower-defense level as a per-frame state machine driven by Update and rendered by Draw.
 * An optional intro video or image plays first. Then a fading title appears, and the player builds
 * towers, buys powers and upgrades or sells towers while scrolling the camera over the level.
 * Timed waves spawn enemies that try to reach scoring zones. Music crossfades between setup and
 * battle songs. Clearing the last wave or losing all zone health opens an end menu, and any menu
 * that quits leaves its choice for GetMenu and GetLevel to return.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using Effects;
using Utils;

namespace xna
{	
	/// <summary>
	/// Update reads waves[current_wave] and wave_times[current_wave] on each active frame and calls
	/// build, special and upgrade on input, so a subclass has to fill these, along with
	/// scoring_zones, level_rect and the other layout fields, before play starts.
	/// </summary>
	public abstract class Level
	{
		protected LoadedContent loaded;
		protected Build build;
		protected Upgrade upgrade;
		protected Special special;
		protected PauseMenu pause_menu;
		protected EndMenu end_menu;
		protected Type next_level;
		protected Menu selected_menu;
		protected Level selected_level;
		protected List<Tower> towers = new List<Tower>();
		/// <summary>
		/// Indexed by tower type whenever a tower is selected for upgrade, so every buildable tower
		/// type needs an entry or the Dictionary indexer throws KeyNotFoundException.
		/// </summary>
		protected Dictionary<Type, int> tower_levels;
		
		// waves[current_wave][wave spawn number][enemy number]
		protected List<List<List<Type>>> waves = new List<List<List<Type>>>();
		
		/// <summary>
		/// Seconds of setup time before each wave, matched by index to waves.
		/// </summary>
		protected List<int> wave_times;
		protected List<Enemy> enemies = new List<Enemy>();
		protected List<ScoringEnemy> scoring_enemies = new List<ScoringEnemy>();
		protected List<Attack> attacks = new List<Attack>();
		protected List<Power> powers = new List<Power>();
		protected List<Explosion> explosions = new List<Explosion>();
		protected int current_wave = 0;
		
		/// <summary>
		/// Pixels the camera and cursor move per scroll step.
		/// </summary>
		protected int nav_step = 30;
		
		protected List<ScoringZone> scoring_zones = new List<ScoringZone>();
		protected List<Texture2D> backgrounds = new List<Texture2D>();
		protected List<Texture2D> extra_images;
		protected List<Vector2> extra_origin;
		/// <summary>
		/// extra_origin, extra_pos, extra_target and extra_speed are read at the same index as
		/// extra_images, so all five lists must have the same length.
		/// </summary>
		protected List<Vector2> extra_pos;
		protected List<Vector2> extra_target;
		protected List<Vector2> extra_speed;
		/// <summary>
		/// Speed in pixels per second that each extra image travels toward its target.
		/// </summary>
		protected float extra_constant_speed;
		protected int extra_spread;
		
		protected Vector2 screen_pos;
		protected Vector2 cursor_pos;
		protected Color cursor_color = new Color(0.9f, 0.9f, 0.9f) * 0.5f;
		protected Vector2 wave_count_pos;
		protected Vector2 wave_timer_pos;
		protected int bank;
		protected Vector2 bank_pos;
		protected int max_health;
		protected Rectangle health_border;
		/// <summary>
		/// health_bar sits 2 pixels inside health_border on every side, and health_rect is
		/// health_bar cut to the current health fraction.
		/// </summary>
		protected Rectangle health_bar;
		protected Rectangle health_rect;
		protected Color health_color;
		protected Rectangle level_rect;
		
		protected string new_text;
		protected bool show_new_text = true;
		protected float new_text_elapsed = 0f;
		protected float new_text_time = 4f;
		protected float new_text_alpha = 0f;
		/// <summary>
		/// At 0.5 per second, the title takes 2 seconds to fade in and 2 seconds to fade out.
		/// </summary>
		protected float new_text_fade_rate = 0.5f;
		
		// level information
		protected virtual string setupString { get; set; }
		protected virtual string battleString { get; set; }
		protected virtual string videoString { get; set; }

		protected bool run_wave = false;
		protected bool paused = false;
		protected bool victory = false;
		protected bool loss = false;
		protected bool build_mode = false;
		protected bool special_mode = false;
		protected bool upgrade_mode = false;
		protected bool credits = false;
		protected bool flashing = false;
		protected bool next_level_sub = false;
		protected bool link_levels = false;

		protected Video intro_video;
		protected VideoPlayer intro_player;
		protected Texture2D intro_image;
		protected List<string> intro_text;
		protected List<Vector2> intro_text_pos;
		/// <summary>
		/// Minimum seconds the intro runs before Update may leave intro mode.
		/// </summary>
		protected float intro_delay = 15f;
		protected float intro_elapsed = 0f;
		protected bool intro_mode = true;

		protected List<SoundEffect> win_sounds;
		protected Song setup_music;
		protected Song battle_music;
		/// <summary>
		/// Music volume change per second during crossfades; from 0.99 the fade-out takes about 1.8
		/// seconds.
		/// </summary>
		protected float fade_rate = 0.54f;
		protected bool fade_up = false;
		/// <summary>
		/// Target music level kept apart from MediaPlayer.Volume so the fade logic and pause resume
		/// both work from the same value.
		/// </summary>
		protected float volume = 1f;

		protected float enemy_delay = 3f;
		protected float enemy_timer = 0f;
		protected float wave_timer = 0f;
		protected float cursor_delay = 0.02f;
		protected float cursor_elapsed = 0f;
		protected float flash_duration = 0.8f;
		/// <summary>
		/// Starts equal to flash_duration, so the health bar does not flash until an enemy first
		/// scores.
		/// </summary>
		protected float flash_elapsed = 0.8f;

		/// <summary>
		/// Set to true on victory after loaded.level is raised; nothing in this class clears it.
		/// </summary>
		public bool should_save = false;
		protected int enemy_top;
		protected int enemy_bottom;
		protected Color enemy_color = Color.White;
		/// <summary>
		/// Scales spawned enemy health, enemy attack power and scoring damage.
		/// </summary>
		protected float enemy_multiplier = 1f;
		protected int level;
		protected string name;

		/// <summary>
		/// Type handed to PauseMenu; Level10B maps to Level10.
		/// </summary>
		protected Type level_type;

		/// <summary>
		/// The virtual setupString, battleString and videoString are read here during base
		/// construction, so C# dispatches to the overrides before any subclass constructor body
		/// runs, and those overrides must not depend on state set there.
		/// </summary>
		public Level(LoadedContent loaded, bool skip_intro)
		{
			this.loaded = loaded;
			// HUD anchors are offsets from the title-safe area so text stays visible on screens
			// that overscan.
			wave_count_pos = new Vector2(loaded.title_safe.Left + 415, loaded.title_safe.Y + 2);
			wave_timer_pos = new Vector2(loaded.title_safe.Left + 5, loaded.title_safe.Y + 2);
			bank_pos = new Vector2(loaded.title_safe.Right - 220, loaded.title_safe.Y + 2);
			health_border = new Rectangle(loaded.title_safe.Right - 206, loaded.title_safe.Y + 5, 200, 20);
			health_bar = new Rectangle(loaded.title_safe.Right - 204, loaded.title_safe.Y + 7, 196, 16);
			health_color = loaded.green;
			win_sounds = new List<SoundEffect> { this.loaded.win_sound, this.loaded.win_sound_2, this.loaded.win_sound_3 };
			setup_music = loaded.LoadSong("sound\\levels\\"+setupString);
			if(setup_music != battle_music) {
				battle_music = loaded.LoadSong("sound\\levels\\"+battleString);
			}
			level_type = this.GetType();
			if(level_type == typeof(Level10B)) {
				level_type = typeof(Level10);
			} else if(level_type == typeof(CreditsLevel)) {
				pause_menu = new CreditsPauseMenu(this.loaded);
			}
			// With a video and no skip, the video player takes the audio and setup music waits
			// until the intro ends.
			if(videoString != null && !skip_intro) {
				intro_video = loaded.LoadVideo("videos\\"+videoString);
				intro_player = new VideoPlayer();
				intro_player.Play(intro_video);
				intro_player.Volume = 1f;
			} else  {
				MediaPlayer.Play(setup_music);
			}
			MediaPlayer.IsRepeating = true;
			// Skipping the intro also hides the opening title text, and the regular pause menu is
			// used unless the credits one was already chosen.
			if(skip_intro) {
				intro_mode = false;
				show_new_text = false;
				if(pause_menu == null) {
					pause_menu = new PauseMenu(this.loaded, level_type);
				}
			} else if(pause_menu == null) {
				pause_menu = new IntroPauseMenu(loaded);
			}
		}

		/// <summary>
		/// Each frame either runs the end menu or runs the live level in fixed order. The order is
		/// pause, title fade, input modes, scrolling, wave timing, intro, music fade, object
		/// updates, wave completion, enemy scoring, zone loss and HUD. Several branches return
		/// early and skip everything after them.
		/// </summary>
		public virtual void Update(float elapsed)
		{
			if(victory || loss) {
				end_menu.Update(elapsed);
				if(end_menu.AboutToQuit()) {
					MediaPlayer.Stop();
					selected_menu = end_menu.GetMenu();
					// Only a won sub-level hands bank, zones, max health and towers to the next
					// level, so that state carries over.
					if(victory && next_level_sub) {
						selected_level = end_menu.GetLevel(bank, scoring_zones, max_health, towers);
					} else {
						selected_level = end_menu.GetLevel();
					}
				}
			} else {
				
				if(!paused) {
					
					// Pauses on the hard confirm press, a controller disconnect or the system
					// guide, ducking the music to 0.2.
					if(loaded.controller_utils.hard_confirm || loaded.controller_utils.disconnected || Guide.IsVisible) {
						MediaPlayer.Volume = 0.2f;
						paused = true;
						pause_menu.ResetMenu();
						if(intro_player != null) {
							intro_player.Pause();
						}
						// Clears the press flags before the pause menu's first Update.
						loaded.controller_utils.hard_confirm = false;
						loaded.controller_utils.confirm = false;
					}
				}
				
				if(paused) {
					bool resume = pause_menu.Update(elapsed);
					if(resume) {
						// Restores music no higher than the player's volume setting allows.
						MediaPlayer.Volume = Math.Min(volume, 1f - loaded.sound_utils.volume_adjust);
						paused = false;
						// Choosing to skip from the intro pause menu tears down the video at once
						// and starts setup music instead of resuming playback.
						if(pause_menu.skip_intro) {
							pause_menu = new PauseMenu(loaded, level_type);
							intro_mode = false;
							intro_image = null;
							if(intro_video != null) {
								intro_player.Stop();
								intro_player.Dispose();
								intro_player = null;
								intro_video = null;
								MediaPlayer.Play(setup_music);
							}
						}
						else if(intro_player != null) {
							intro_player.Resume();
						}
					} else {
						if(pause_menu.AboutToQuit()) {
							if(intro_player != null) {
								intro_player.Stop();
								intro_player.Dispose();
								intro_player = null;
								intro_video = null;
							}
							MediaPlayer.Stop();
							MediaPlayer.Volume = 1f-loaded.sound_utils.volume_adjust;
							selected_menu = pause_menu.GetMenu();
							selected_level = pause_menu.GetLevel();
						}
						// While paused, nothing below runs, so timers, enemies and fades are
						// frozen.
						return;
					}
				}

				if(!credits && !intro_mode) {
					//Text at the start of the level
					if(show_new_text) {
						// new_text_elapsed only advances once alpha has reached 1, so the title
						// fades in for 2 s, holds for new_text_time (4 s) and fades out for 2 s,
						// about 8 s in all.
						if(new_text_elapsed < new_text_time) {
							if(new_text_alpha < 1f) {
								new_text_alpha += new_text_fade_rate*elapsed;
								if(new_text_alpha > 1f) {
									new_text_alpha = 1f;
								}
							} else {
								new_text_elapsed += elapsed;
							}
						} else {
							if(new_text_alpha > 0f) {
								new_text_alpha -= new_text_fade_rate*elapsed;
								if(new_text_alpha < 0f) {
									new_text_alpha = 0f;
									show_new_text = false;
								}
							}
						}
					}

					//Handle build events
					if(loaded.controller_utils.build) {
						// Build mode lasts while the build input is held; build.Update returns a
						// tower only on the frame one is placed.
						build_mode = true;
						Tower new_tower = build.Update(elapsed, loaded, cursor_pos, screen_pos, towers, bank);
						if(new_tower != null) {
							loaded.sound_utils.Play(new_tower.build_sound, new_tower.build_volume);
							bank -= new_tower.cost;
							// The bank string is right-aligned to a fixed edge, so its X is
							// recomputed every time bank changes.
							bank_pos.X = loaded.normal_font.RightAlignText(
									"$"+bank.ToString(),
									loaded.title_safe.Right-220);
							towers.Add(new_tower);
							// Every support tower recomputes its support over the full tower list,
							// so the new tower gets existing buffs.
							foreach(Tower tower in towers) {
								if(tower is SupportTower) {
									SupportTower sup_tower = (SupportTower)tower;
									sup_tower.Support(towers, false);
								}
							}
							// Existing support powers are applied to the new tower only, since
							// older towers already have them.
							foreach(Power power in powers) {
								if(power is SupportPower) {
									SupportPower sup_power = (SupportPower)power;
									sup_power.Support(new List<Tower>{new_tower});
								}
							}
						}
					} else if(loaded.controller_utils.power) {
						build_mode = false;
						special_mode = true;
						// A bought power is paid for, applied to all towers if it supports them,
						// and does its damage in the same frame.
						Power new_power = special.Update(elapsed, loaded, cursor_pos, screen_pos, bank);
						if(new_power != null) {
							bank -= new_power.cost;
							bank_pos.X = loaded.normal_font.RightAlignText(
									"$"+bank.ToString(),
									loaded.title_safe.Right-220);
							powers.Add(new_power);
							if(new_power is SupportPower) {
								SupportPower sup_power = (SupportPower)new_power;
								sup_power.Support(towers);
							}
							explosions.AddRange(new_power.Damage(enemies));
						}
					}

					//Handle upgrade events 
					else {	
						build_mode = false;
						special_mode = false;
						upgrade_mode = false;
						// Hit-tests the cursor against each tower's rectangle; the first tower
						// containing it is selected, and upgrade_mode was reset just above so it
						// is true only while hovering a tower.
						foreach(Tower tower in towers) {
							var object_rectangle = new Rectangle((int)tower.pos.X, (int)tower.pos.Y, tower.width, tower.height);
							if(object_rectangle.Contains((int)cursor_pos.X, (int)cursor_pos.Y)) {
								upgrade_mode = true;
								upgrade.SelectTower(tower, loaded, screen_pos, bank, tower_levels[tower.GetType()]);
								break;
							}
						}
						if(upgrade_mode) {
							
							// A sale marks the tower inactive rather than removing it; it is
							// pruned from towers later in this frame.
							var sell_tower = upgrade.Sellback(elapsed);
							if(sell_tower != null) {
								loaded.sound_utils.Play(loaded.sell_sound);
								bank += upgrade.sellback_amount;
								bank_pos.X = loaded.normal_font.RightAlignText(
										"$"+bank.ToString(),
										loaded.title_safe.Right-220);
								sell_tower.active = false;
								upgrade_mode = false;
							} else {
								var new_tower = upgrade.Update(elapsed, screen_pos, bank);
								if(new_tower != null) {
									// The health fraction is taken before level++ and reapplied
									// after, so if max_health grows with level the tower keeps the
									// same proportion of health.
									float tower_health_pct = new_tower.health/new_tower.max_health;
									new_tower.level++;
									new_tower.health = (int)(tower_health_pct*new_tower.max_health);
									if(new_tower is SupportTower) {
										SupportTower sup_tower = (SupportTower)new_tower;
										sup_tower.Support(towers, true);
										sup_tower.particle_system.Upgrade(sup_tower.StatLookup("range"));
									}
									bank -= new_tower.cost;
									bank_pos.X = loaded.normal_font.RightAlignText(
											"$"+bank.ToString(),
											loaded.title_safe.Right-220);
									loaded.sound_utils.Play(new_tower.build_sound, new_tower.build_volume);
									// Reselecting refreshes the upgrade panel with the new level
									// and the reduced bank.
									upgrade.SelectTower(new_tower, loaded, screen_pos, bank, tower_levels[new_tower.GetType()]);
								}
							}
						}
					}

					//Handle the movement of the screen
					if(cursor_elapsed >= cursor_delay) {
						// At most one 30-pixel step every cursor_delay seconds; camera and cursor
						// move together, so the cursor keeps its screen position.
						if(loaded.controller_utils.left) {
							if(screen_pos.X - nav_step >= level_rect.Left) {
								screen_pos.X -= nav_step;
								cursor_pos.X -= nav_step;
							}
						} else if(loaded.controller_utils.right) {
							// Moves only if the whole view stays inside level_rect; with a
							// 1280-wide view and a 1920-wide level starting at 0, X stops at 630,
							// since 630+1280+30 exceeds 1920.
							if((screen_pos.X + loaded.screen_rect.Width + nav_step) <= level_rect.Right) {
								screen_pos.X += nav_step;
								cursor_pos.X += nav_step;
							}
						} if(loaded.controller_utils.up) {
							// This vertical check is separate from the horizontal one, so diagonal
							// scrolling works.
							if(screen_pos.Y - nav_step >= level_rect.Top) {
								screen_pos.Y -= nav_step;
								cursor_pos.Y -= nav_step;
							}
						} else if(loaded.controller_utils.down) {
							if((screen_pos.Y + loaded.screen_rect.Height + nav_step) <= level_rect.Bottom) {
								screen_pos.Y += nav_step;
								cursor_pos.Y += nav_step;
							}
						}
						cursor_elapsed = 0f;
					} else {
						cursor_elapsed += elapsed;
					}

					//Initialize waves and create enemies for them
					var wave = waves[current_wave];
					// Each wave is a list of spawn groups, and one group is spawned every
					// enemy_delay seconds.
					if(run_wave) {
						if(wave.Count > 0) {
							if(enemy_timer >= enemy_delay) {
								for(var i = 0; i < wave[0].Count; i++) {
									Type enemy_type = wave[0][i];
									// enemy_bottom is a span below enemy_top, and later indices
									// spread wider; with top 100, bottom 200, i=2 and Gaussian
									// 0.4, 100+200*3*0.4=340 is clamped to 300.
									float pos_y = enemy_top+enemy_bottom*(i + 1)*MathUtils.Gaussian();
									int max_pos_y = enemy_top+enemy_bottom;
									if(pos_y > max_pos_y) {
										pos_y = max_pos_y;
									}
									var new_enemy = EnemyUtils.GetEnemy(enemy_type, loaded, level_rect.Width, pos_y, scoring_zones);
									// Health scaling and tint apply to every enemy of this level.
									new_enemy.health *= enemy_multiplier;
									new_enemy.color_modifier = enemy_color;
									enemies.Add(new_enemy);
								}
								// Spawned groups are removed from waves itself, so an empty wave
								// list means everything has been released.
								wave.RemoveAt(0);
								enemy_timer = 0f;
							} else {
								enemy_timer += elapsed;
							}
						}
					} else {
						// Between waves, the countdown runs until wave_times[current_wave] seconds
						// pass or the skip input is pressed.
						int wave_time = wave_times[current_wave];
						if(wave_timer >= wave_time || loaded.controller_utils.skip) {
							run_wave = true;
							// Setting the timer to the full delay makes the first group spawn on
							// the next frame.
							enemy_timer = enemy_delay;
							wave_timer = 0f;
							fade_up = false;
							loaded.sound_utils.Play(loaded.wave_sound);
							// Only when the two songs differ does this start a crossfade: volume
							// just under the ceiling lets the fade block below run, and fade_up
							// false makes it fade out first.
							if(setup_music != battle_music) {
								volume = 0.99f - loaded.sound_utils.volume_adjust;
							}
						} else {
							wave_timer += elapsed;
						}
					}

				}
				//Handle intro video/images
				if(intro_mode) {
					//if we don't have any intros, skip to plain menu
					if(intro_image == null && intro_video == null) {
						// A level with neither intro image nor video leaves intro mode at once and
						// switches to the regular pause menu.
						intro_mode = false;
						pause_menu = new PauseMenu(loaded, level_type);
					}

					if(intro_elapsed < intro_delay) {
						intro_elapsed += elapsed;
					} else {
						//when finished, go to level
						if(intro_player == null || (intro_player != null && intro_player.State == MediaState.Stopped)) {
							// After intro_delay, the intro ends only once any video has stopped.
							if(pause_menu.GetType() == typeof(IntroPauseMenu)) {
								pause_menu = new PauseMenu(loaded, level_type);
							}
							intro_mode = false;
							intro_image = null;
							if(intro_video != null) {
								intro_video = null;
								intro_player.Dispose();
								intro_player = null;
								MediaPlayer.Play(setup_music);
							}
						}
					}
				}

				// The fade block is idle when volume sits at the ceiling; with volume_adjust 0,
				// 0.99 fades down past 0 in about 1.8 s, the song switches, then 0.01 rises back
				// to 1.
				if(volume > 0 && volume < 1f-loaded.sound_utils.volume_adjust) {
					if(fade_up) {
						volume += fade_rate*elapsed;
						if(volume > 1f-loaded.sound_utils.volume_adjust) {
							volume = 1f-loaded.sound_utils.volume_adjust;
						} 
					} else {
						// The song chosen at the bottom of the fade follows run_wave, so it is
						// battle music during a wave and setup music between waves.
						volume -= fade_rate*elapsed;
						if(volume < 0) {
							MediaPlayer.Stop();
							if(run_wave) {
								MediaPlayer.Play(battle_music);
							} else {
								MediaPlayer.Play(setup_music);
							}
							volume = 0.01f;
							fade_up = true;
						}
					}
					MediaPlayer.Volume = volume;
				}

				//Update all objects
				ListUtils.RemoveAll(powers, power => !power.active);
				// Inactive entries are pruned before each update loop, so objects deactivated
				// during the frame stay in their list until the next pass.
				foreach(Power power in powers) {
					power.Update(elapsed);
				}
				ListUtils.RemoveAll(towers, tower => !tower.active);
				// Towers receive enemies as fighters; the list is built once and also passed to
				// the scoring zones below.
				var fighters = LevelUtils.ConvertEnemiesToFighters(enemies);
				foreach(Tower tower in towers) {
					Attack attack = tower.Update(elapsed, fighters);
					if(attack != null) {
						attacks.Add(attack);
					}
				}
				ListUtils.RemoveAll(attacks, attack => !attack.active);
				foreach(Attack attack in attacks) {
					explosions.AddRange(attack.Update(elapsed, enemies, towers));
				}
				// Rewards go only to inactive enemies with no health left, so scored enemies that
				// still have health pay nothing; this loop must run before enemies are pruned.
				foreach(Enemy enemy in enemies) {
					if(!enemy.active && enemy.health <= 0f) {
						bank += enemy.reward;
						bank_pos.X = loaded.normal_font.RightAlignText(
								"$"+bank.ToString(),
								loaded.title_safe.Right-220);
					}
				}
				ListUtils.RemoveAll(enemies, enemy => !enemy.active);
				
				// Wave completion and enemy scoring are skipped between waves and in credits.
				if(run_wave && !credits) {
					var wave = waves[current_wave];
					// A wave ends when all its groups have spawned and no enemy is left alive.
					if(enemies.Count == 0 && wave.Count == 0) {
						//Level completed
						if(current_wave == waves.Count - 1) {
							// The last wave gives victory; linked levels get a LinkMenu without a
							// win sound, others an EndMenu with a random one of the three win
							// sounds.
							MediaPlayer.Stop();
							victory = true;
							if(link_levels) {
								end_menu = new LinkMenu(loaded, next_level, next_level_sub);
							} else {
								end_menu = new EndMenu(loaded, next_level, true);
								var sound = win_sounds[MathUtils.Next(0, win_sounds.Count)];
								loaded.sound_utils.Play(sound);
							}
							// Raises the unlocked level to the next one, never lowering it.
							if(loaded.level < level + 1) {
								loaded.level = level + 1;
							}
							// Flags the caller that progress should be written.
							should_save = true;
						//Setup for next wave
						} else {
							// Otherwise the next wave's countdown starts and, with distinct songs,
							// the crossfade back to setup music begins.
							run_wave = false;
							current_wave++;
							fade_up = false;
							if(setup_music != battle_music) {
								volume = 0.99f - loaded.sound_utils.volume_adjust;
							}
						}
						// Returns without the loss check or health bar update for this frame.
						return;
					}
					
					//Handle enemy events
					var new_fighters = LevelUtils.ConvertTowersToFighters(towers);
					foreach(Enemy enemy in enemies) {
						Attack attack = enemy.Update(elapsed, new_fighters);
						if(attack != null) {
							// Enemy attacks are scaled by the same multiplier as enemy health.
							attack.power = (int)(attack.power*enemy_multiplier);
							attacks.Add(attack);
						}
						var zone = enemy.target_zone;
						// An enemy scores when its center enters its target zone while that zone
						// is still active.
						if(zone != null && zone.active && zone.rect.Contains((int)enemy.center.X, (int)enemy.center.Y)) {
							zone.Damage(enemy.scoring_damage*enemy_multiplier);
							flash_elapsed = 0f;
							enemy.active = false;
							// Above level 3 a scoring enemy explodes; at level 3 and below it
							// plays a sound and leaves a ScoringEnemy animation that reuses its
							// engine particles.
							if(level > 3) {
								explosions.Add(ExplosionUtils.GetSmallExplosion(loaded, enemy, enemy.speed));
							} else {
								loaded.sound_utils.Play(loaded.enemy_scored);
								EngineParticles particle_system = null;
								if(enemy is EngineEnemy) {
									EngineEnemy engine_enemy = (EngineEnemy)enemy;
									particle_system = engine_enemy.particle_system;
								}
								var scoring_enemy = new ScoringEnemy(loaded, enemy.image, enemy.pos.X, enemy.pos.Y, enemy.rotation, enemy.speed, particle_system);
								scoring_enemies.Add(scoring_enemy);
							}
						}
					}
					// Zones are destroyed only while more than one exists; a last zone at zero
					// health stays and the loss check handles it.
					if(scoring_zones.Count > 1) {
						// Walks backward so RemoveAt does not shift indices not yet visited.
						for(int a = scoring_zones.Count -1; a >= 0; a--) { 
							if(!scoring_zones[a].active) {
								explosions.Add(new ExplosionC(loaded, scoring_zones[a], Vector2.Zero));
								// build.build_zones is matched by index to scoring_zones, so both
								// must stay in step; towers whose top-left point lies in the lost
								// zone are deactivated.
								var collider = build.build_zones[a];
								foreach(Tower tower in towers) {
									if(collider.Contains((int)tower.pos.X, (int)tower.pos.Y)) {
										tower.active = false;
									}
								}
								build.build_zones.RemoveAt(a);
							}
						}
					}
					ListUtils.RemoveAll(scoring_zones, zone => !zone.active);
				}
				
				//Handle scoring events
				foreach(ScoringZone zone in scoring_zones) {
					// Runs in every live frame, including between waves.
					zone.Update(elapsed, fighters);
				}
				ListUtils.RemoveAll(scoring_enemies, scoring_enemy => !scoring_enemy.active);
				foreach(ScoringEnemy scoring_enemy in scoring_enemies) {
					scoring_enemy.Update(elapsed);
				}
				ListUtils.RemoveAll(explosions, explosion => !explosion.active);
				foreach(Explosion explosion in explosions) {
					explosion.Update(elapsed);
				}
				//Update Extra Images
				if(extra_images != null) {
					// Each extra image wanders near its origin and picks a new target when within
					// 10 pixels of the current one.
					for(int i = 0; i < extra_images.Count; i++) {
						if(Vector2.Distance(extra_pos[i], extra_target[i]) < 10f) {
							Vector2 target = extra_target[i];
							// extra_spread/2 is integer division, and the two Y forms offset by
							// minus or plus half the spread.
							target.X = (extra_origin[i].X + -extra_spread/2+extra_spread*(i+1)*MathUtils.Gaussian());
							if(MathUtils.Gaussian() > 0.5) {
								target.Y = (extra_origin[i].Y + -extra_spread/2+extra_spread*(i+1)*MathUtils.Gaussian());
							} else {
								target.Y = (extra_origin[i].Y - -extra_spread/2+extra_spread*(i+1)*MathUtils.Gaussian());
							}
							extra_target[i] = target;
							// Divides the offset by travel time, so the velocity has length
							// extra_constant_speed: 200 pixels at 50 per second gives 50 per
							// second for 4 s.
							extra_speed[i] = (target - extra_pos[i])/(Vector2.Distance(target, extra_pos[i])/extra_constant_speed);
						} else {
							extra_pos[i] += extra_speed[i]*elapsed;
						}
					}
				}
				//Check for Losses
				var total_health = scoring_zones.Sum(zone => zone.health);
				// Loss comes when combined zone health reaches zero; an empty scoring_zones also
				// sums to zero.
				if(total_health <= 0f) {
					MediaPlayer.Stop();
					loaded.sound_utils.Play(loaded.lose_sound);
					loss = true;
					end_menu = new EndMenu(loaded, this.GetType(), false);
				}
				//Update health bar
				float health_pct = total_health/max_health;
				if(health_pct <= 0.2) {
					health_color = loaded.red;
				} else if(health_pct <= 0.6) {
					health_color = loaded.yellow;
				} else {
					health_color = loaded.green;
				}
				int new_width = (int)(health_pct*health_bar.Width);
				health_rect = new Rectangle(health_bar.Left, health_bar.Top,
						new_width, health_bar.Height);
				// flashing stays true for flash_duration seconds after the latest score.
				if(flash_elapsed < flash_duration) {
					flashing = true;
					flash_elapsed += elapsed;
				} else {
					flashing = false;
				}
			}
		}
		/// <summary>
		/// Draws either the intro or the world and HUD, then overlays a dimmed panel with the pause
		/// or end menu and a header when needed.
		/// </summary>
		public virtual void Draw()
		{
			//Draw new game load
			if(intro_mode) {
				// Each video frame is stretched to the screen and kept in intro_image, so the last
				// frame stays shown with the intro text after playback stops.
				if(intro_player != null && intro_player.State != MediaState.Stopped) {
					intro_image = intro_player.GetTexture();
					loaded.sprite_batch.Draw(intro_image, loaded.screen_rect, Color.White);
				} else if(intro_image != null) {
					loaded.sprite_batch.Draw(intro_image, Vector2.Zero, Color.White);
					if(intro_text != null) {
						for(int i=0; i < intro_text.Count(); i++) {
							loaded.DrawText(loaded.normal_font, intro_text[i], intro_text_pos[i], loaded.hud_color);
						}
					}
				}
			} else {
				//Draw background
				var world_pos = Vector2.Zero;
				// Backgrounds are drawn offset by the negative camera position.
				foreach(Texture2D bg in backgrounds) {
					loaded.sprite_batch.Draw(bg, -screen_pos+world_pos, Color.White);
					world_pos.X = bg.Width;
				}
				
				foreach(ScoringZone zone in scoring_zones) {
					zone.Draw(screen_pos);
				}
				if(extra_images != null) {
					for(int i = 0; i < extra_images.Count; i++) {
						loaded.sprite_batch.Draw(extra_images[i], -screen_pos+extra_pos[i], Color.White);
					}
				}
				
				if(!credits) {
					// Range circles show for every tower while building or upgrading.
					if(build_mode || upgrade_mode) {
						//Draw circles
						if(upgrade_mode) {
							upgrade.DrawRange(screen_pos);
						}
						foreach(Tower tower in towers) {
							loaded.DrawCircle(tower.center-screen_pos, tower.range, loaded.range_color);
						}
					}
					
					//Draw objects
					foreach(Tower tower in towers) {
						tower.Draw(screen_pos);
					}
					if(upgrade_mode) {
						upgrade.DrawOutline(screen_pos);
					}
					foreach(Enemy enemy in enemies) {
						enemy.Draw(screen_pos);
					}
					foreach(Attack attack in attacks) {
						attack.Draw(screen_pos);
					}
					foreach(Explosion explosion in explosions) {
						explosion.Draw(screen_pos);
					}
					foreach(ScoringEnemy scoring_enemy in scoring_enemies) {
						scoring_enemy.Draw(screen_pos);
					}
					foreach(Power power in powers) {
						power.Draw(screen_pos);
					}
					if(build_mode) {
						build.Draw(screen_pos, cursor_pos);
					} else if(special_mode) {
						special.Draw(screen_pos, cursor_pos);
					} else if(upgrade_mode) {
						upgrade.Draw(screen_pos, cursor_pos);
					} else {
						//Draw cursor
						var half_grid = loaded.grid_size/2;
						// Crosshair spanning one grid cell: cursor_pos is the cell's top-left
						// corner, so both lines cross at the cell center, and each is first drawn
						// one pixel down-right in the shadow color.
						var cp1a = new Vector2((int)(cursor_pos.X-screen_pos.X+half_grid.X), 
								(int)(cursor_pos.Y-screen_pos.Y));
						var cp2a = new Vector2(cp1a.X, 
								cp1a.Y+loaded.grid_size.Y);
						var cp1b = new Vector2((int)(cursor_pos.X-screen_pos.X), 
								(int)(cursor_pos.Y-screen_pos.Y+half_grid.Y));
						var cp2b = new Vector2(cp1b.X+loaded.grid_size.X, 
								cp1b.Y);
						loaded.DrawLine(cp1a+Vector2.One, cp2a+Vector2.One, loaded.shadow_color, 2f);
						loaded.DrawLine(cp1b+Vector2.One, cp2b+Vector2.One, loaded.shadow_color, 2f);
						loaded.DrawLine(cp1a, cp2a, cursor_color, 2f);
						loaded.DrawLine(cp1b, cp2b, cursor_color, 2f);
					}
					
					if(!run_wave) {
						int max_wave_time = wave_times[current_wave];
						// Shows remaining seconds with two-digit padding, so 30 - 24.5 shows as
						// 05.50.
						string wave_timer_string = "TIME TO WAVE: "+String.Format("{0:00.00}", max_wave_time - wave_timer);
						loaded.DrawText(loaded.normal_font, wave_timer_string, wave_timer_pos, loaded.hud_color);
					}
					//Draw Wave, Bank, and Health
					string wave_count_string = "WAVE "+(current_wave + 1)+"/"+waves.Count;
					// current_wave is zero-based, so the display adds one.
					loaded.DrawText(loaded.normal_font, wave_count_string, wave_count_pos, loaded.hud_color);
					
					loaded.DrawText(loaded.normal_font, "$"+bank, bank_pos, loaded.hud_color);
					// While flashing, the health bar and border turn bright red instead of the
					// color from the health fraction.
					if(flashing) {
						loaded.DrawRect(health_border, loaded.bright_red, 2f, false);
						loaded.DrawRect(health_rect, loaded.bright_red, 0f, true);
					} else {
						loaded.DrawRect(health_border, loaded.hud_color, 2f, false);
						loaded.DrawRect(health_rect, health_color, 0f, true);
					}
					
					//Draw new text in center of screen with drop shadow
					if(show_new_text) {
						// The bold title gets a 2-pixel drop shadow, both faded by new_text_alpha.
						var text_pos = DrawUtils.CenterText(loaded.bold_font, new_text, loaded.screen_rect);
						loaded.DrawTextNoShadow(loaded.bold_font, new_text, text_pos + new Vector2(2,2), loaded.shadow_color*new_text_alpha);
						loaded.DrawTextNoShadow(loaded.bold_font, new_text, text_pos, loaded.hud_color*new_text_alpha);
					}
				}
			}
			//Draw Overlay elements
			if(paused || loss || (victory && !link_levels)) {
				// A linked victory draws no overlay here, so its end menu is not drawn.
				loaded.DrawRect(loaded.screen_rect, loaded.transparent_gray, 0f, true);
				string header_string;
				Color header_color;
				//Draw Menu
				//Set pause attributes
				if(paused) {
					header_string = "PAUSED";
					header_color = loaded.gray;
					pause_menu.Draw();
					//Draw level name
					if(!intro_mode && name != null) {
						var name_pos = new Vector2(DrawUtils.CenterAlignText(loaded.bold_font, name, loaded.screen_rect), 180f);
						loaded.DrawText(loaded.bold_font, name, name_pos, loaded.hud_color);
					}
				//Set end attributes
				} else {
					end_menu.Draw();
					if(victory) {
						// In credits a victory shows an empty header.
						if(credits) {
							header_string = "";
							header_color = new Color(0.125f, 0.25f, 0.75f);
						} else {
							header_string = "YOU WIN!";
							header_color = new Color(0.125f, 0.25f, 0.75f);
						}
					} else {
						header_string = "GAME OVER";
						header_color = new Color(0.75f, 0.125f, 0.25f);
					}
					
				}
				var header_pos = DrawUtils.CenterText(loaded.large_font, header_string, loaded.screen_rect);
				loaded.DrawTextNoShadow(loaded.large_font, header_string, header_pos, header_color);
				// The header is drawn in its color, then in white 4 pixels down and right on top.
				loaded.DrawTextNoShadow(loaded.large_font, header_string, new Vector2(header_pos.X + 4, header_pos.Y + 4), Color.White);
			}
		}
		/// <summary>
		/// Returns null until a pause or end menu quits and sets the choice in Update.
		/// </summary>
		public Level GetLevel()
		{
			return selected_level;
		}
		/// <summary>
		/// Returns null until a pause or end menu quits and sets the choice in Update.
		/// </summary>
		public Menu GetMenu()
		{
			return selected_menu;
		}
	}
}
