using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace xna
{
/// <summary>
/// This is the main type for your game
/// </summary>
public class Game : Microsoft.Xna.Framework.Game
{
	public GraphicsDeviceManager graphics;
	public Rectangle screen_rect;
	public Rectangle title_safe;
	public Vector2 grid_size;
	public Utils.LoadedContent loaded;
	protected Menu menu;
	protected Level level;
	protected string name = "Defend Earth or Die!";
	protected string save_file = "savegame.sav";
	protected IAsyncResult async_result;
	protected StorageDevice device;
	protected bool devices_shown = false;
	protected bool request_device = false;

	/// <summary>
	/// The back buffer is fixed at 1280x720, and Initialize hard-codes the same size for
	/// screen_rect, so the two must change together.
	/// </summary>
	public Game()
	{
		graphics = new GraphicsDeviceManager(this);
		graphics.PreferredBackBufferWidth = 1280;
		graphics.PreferredBackBufferHeight = 720;
        Content.RootDirectory = "Content";
		Components.Add (new GamerServicesComponent (this));
	}

	/// <summary>
	/// Allows the game to perform any initialization it needs to before starting to run.
	/// This is where it can query for any required services and load any non-graphic
	/// related content.  Calling base.Initialize will enumerate through any components
	/// and initialize them as well.
	/// </summary>
	protected override void Initialize()
	{
	 	screen_rect = new Rectangle (0, 0, 1280, 720);
		// title_safe is inset by 10% on each side: 128 = 1280 * 0.1 and 72 = 720 * 0.1, leaving
		// 1024x576.
		title_safe = new Rectangle (128, 72, 1024, 576);
		grid_size = new Vector2(30, 30);
		//setup custom login/logout callbacks
		SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(HandleSignIn);
		SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs> (HandleSignOut);
		base.Initialize();
	}

	/// <summary>
	/// LoadContent will be called once per game and is the place to load
	/// all of your content.
	/// </summary>
	protected override void LoadContent()
	{
		var sprite_batch = new SpriteBatch(GraphicsDevice);
		loaded = new Utils.LoadedContent (Content, sprite_batch, 
			screen_rect, title_safe, grid_size);
		loaded.PreLoadEffects ();
	}

	/// <summary>
	/// UnloadContent will be called once per game and is the place to unload
	/// all content.
	/// </summary>
	protected override void UnloadContent()
	{
	}

	/// <summary>
	/// Allows the game to run logic such as updating the world,
	/// checking for collisions, gathering input, and playing audio.
	/// </summary>
	/// <param name="game_time">Provides a snapshot of timing values.</param>
	protected override void Update(GameTime game_time)
	{
		loaded.controller_utils.Update ();
		loaded.sound_utils.Update ();
		float elapsed = (float)game_time.ElapsedGameTime.TotalSeconds;
		// With no level running, a menu is shown; a StartMenu is used until a controller is
		// detected.
		if (level == null) {
			if (menu == null) {
				if (!loaded.controller_utils.detected){
					menu = new StartMenu (loaded, true);
				} else {
					menu = new MainMenu (loaded);
				}
			}
			// Storage selection runs once per sign-in. A player who isn't signed in skips it.
			// Otherwise the selector is opened once, only while the guide is hidden, and polled
			// each frame until it completes. The menu isn't updated meanwhile.
			if (loaded.controller_utils.detected && !devices_shown) {
				var sign_in = Gamer.SignedInGamers [loaded.controller_utils.player_index];
				if (sign_in == null) {
					devices_shown = true;
				} else {
					if (!Guide.IsVisible && !request_device) {
						request_device = true;
						async_result = StorageDevice.BeginShowSelector (loaded.controller_utils.player_index, null, null);
					}
					if (request_device && async_result.IsCompleted) {
						var device = StorageDevice.EndShowSelector (async_result);
						if (device != null && device.IsConnected) {
							this.device = device;
							LoadGame ();
						}
						devices_shown = true;
					}
				}
			} else {
				bool exit = menu.Update(elapsed);
				if(exit) {
					Exit ();
				}
				// Menu changes wait until storage selection is finished, so LoadGame has already
				// set loaded.level before any level can start.
				if (devices_shown) {
					var menu_new = menu.GetMenu ();
					if (menu_new != null) {
						menu = menu_new;
					} else {
						var level_new = menu.GetLevel ();
						if (level_new != null) {
							menu = null;
							level = level_new;
						}
					}
				}
			}
		} else {
			level.Update(elapsed);
			// should_save is cleared right after saving so each request writes only once.
			if (level.should_save) {
				SaveGame ();
				level.should_save = false;
			}

			// A menu returned by the level takes priority over a next level.
			var menu = level.GetMenu();
			if (menu != null) {
				level = null;
				this.menu = menu;
			} else {
				var level = this.level.GetLevel ();
				if (level != null) {
					this.level = level;
				}
			}
		}

		base.Update(game_time);
	}

	/// <summary>
	/// This is called when the game should draw itself.
	/// </summary>
	/// <param name="gameTime">Provides a snapshot of timing values.</param>
	protected override void Draw(GameTime gameTime)
	{
		GraphicsDevice.Clear(Color.Black);

		loaded.sprite_batch.Begin ();

		if (menu != null) {
			menu.Draw ();
		} else if (level != null) {
			level.Draw ();
		}

		loaded.sprite_batch.End ();

		base.Draw(gameTime);
	}

	protected void HandleSignIn(Object sender, SignedInEventArgs e) {
		HandleSignChange (e.Gamer.PlayerIndex);
	}

	protected void HandleSignOut(Object sender, SignedOutEventArgs e) {
		HandleSignChange (e.Gamer.PlayerIndex);
	}

	/// <summary>
	/// Only a sign change on the active controller resets state. Storage, progress (back to level
	/// 1), music and controller detection are cleared, and a StartMenu is shown unless one already
	/// is.
	/// </summary>
	protected void HandleSignChange(PlayerIndex player_index) {
		if (loaded.controller_utils.player_index == player_index) {
			device = null;
			devices_shown = false;
			request_device = false;
			async_result = null;
			loaded.level = 1;
			MediaPlayer.Stop ();
			MediaPlayer.Volume = 1f;
			loaded.controller_utils.detected = false;
			level = null;
			if (menu == null || menu.GetType() != typeof(StartMenu)) {
				menu = new StartMenu (loaded, false);
			}
		}
	}
		
	/// <summary>
	/// Blocks on WaitOne until the container opens. In trial mode or without a connected device
	/// nothing happens and loaded.level stays as it was. A missing save file resets progress to
	/// level 1.
	/// </summary>
	protected void LoadGame() {
		if (this.device != null && this.device.IsConnected &&
		    !Guide.IsTrialMode) {
			var device = this.device;
			var async = device.BeginOpenContainer (this.name, null, null);
			async.AsyncWaitHandle.WaitOne ();
			var container = device.EndOpenContainer (async);
			async.AsyncWaitHandle.Close ();
			if (container.FileExists (this.save_file)) {
				var file = container.OpenFile (save_file, FileMode.Open);
				var serializer = new XmlSerializer (typeof(Utils.SaveGameData));
				var data = (Utils.SaveGameData)serializer.Deserialize (file);
				file.Close ();
				loaded.level = data.level;
			} else {
				loaded.level = 1;
			}
			container.Dispose ();
		}
	}

	protected void SaveGame() {
		if (this.device != null && this.device.IsConnected && 
		    !Guide.IsTrialMode) {
			var data = new Utils.SaveGameData ();
			data.level = loaded.level;

			var device = this.device;
			var async = device.BeginOpenContainer (this.name, null, null);
			async.AsyncWaitHandle.WaitOne ();
			var container = device.EndOpenContainer (async);
			async.AsyncWaitHandle.Close ();

			// The old file is deleted before CreateFile so the new XML fully replaces it.
			if (container.FileExists (this.save_file)) {
				container.DeleteFile (save_file);
			}

			var file = container.CreateFile (save_file);

			var serializer = new XmlSerializer (typeof(Utils.SaveGameData));
			serializer.Serialize (file, data);

			file.Close ();

			container.Dispose ();
		}
	}
}

static class Program
{
	static void Main(string[] args)
	{
		using (Game game = new Game())
		{
			game.Run();
		}
	}
}
}
