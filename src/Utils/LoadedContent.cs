/*
 * Holds the resources the whole game shares: fonts, textures, sounds, one shader effect, a color
 * palette, screen geometry, and one ControllerUtils and one SoundUtils. The constructor loads
 * every asset eagerly. Fonts, sounds and the effect come through the ContentManager, while
 * textures come through LoadTexture, which reads raw PNG files and converts them on the GPU to
 * premultiplied alpha using the two BlendStates built first. PreLoadEffects is a separate step
 * that draws once through the listed effects and needs the constructor to have run. All fields are
 * public and mutable, so other code reads and may replace them directly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Utils
{
    public class LoadedContent
    {
        /// <summary>
        /// ContentManager caches assets by name, so repeated Load calls for one name return the
        /// same instance; LoadTexture does not go through it.
        /// </summary>
        public ContentManager content;
        /// <summary>
        /// LoadTexture also draws with this batch into render targets, so the batch must not be
        /// inside a Begin/End pair when a texture is loaded.
        /// </summary>
        public SpriteBatch sprite_batch;
        /// <summary>
        /// Both states serve only the two passes in LoadTexture.
        /// </summary>
        public BlendState blend_color;
        public BlendState blend_alpha;

        public ControllerUtils controller_utils;
        public SoundUtils sound_utils;

        public SpriteFont small_font;
        public SpriteFont normal_font;
        public SpriteFont bold_font;
        public SpriteFont large_font;

        public Texture2D pixel;
        public Texture2D circle;

        /// <summary>
        /// Stored as passed in; this class never derives or checks them.
        /// </summary>
        public Rectangle screen_rect;
        public Rectangle title_safe;
        public Vector2 grid_size;

        /// <summary>
        /// The three-float Color constructor sets alpha to full.
        /// </summary>
        public Color hud_color = new Color(0.9f, 0.9f, 1.0f);
        public Color shadow_color = new Color(0f, 0f, 0.1f);

        public Color gray = new Color(0.3f, 0.3f, 0.4f);
        public Color text_gray = new Color(0.5f, 0.5f, 0.6f);
        /// <summary>
        /// Multiplying a Color by a float scales all four channels, alpha included, so this is
        /// black at half alpha: a premultiplied translucent color that matches the premultiplied
        /// textures.
        /// </summary>
        public Color transparent_gray = new Color(0f, 0f, 0f) * 0.5f;

        public Color blue = new Color(0f, 0.5f, 0.75f);
        public Color text_blue = new Color(0.2f, 0.6f, 0.85f);

        public Color green = new Color(0.375f, 0.7f, 0.375f);
        public Color text_green = new Color(0.5f, 0.8f, 0.5f);

        public Color yellow = new Color(0.7f, 0.7f, 0.375f);
        public Color dark_yellow = new Color(0.5f, 0.5f, 0.35f);

        public Color red = new Color(0.7f, 0.375f, 0.375f);
        public Color bright_red = new Color(1f, 0f, 0f);
        public Color dark_red = new Color(0.9f, 0f, 0f);
        public Color darker_red = new Color(0.7f, 0f, 0f);

        public Color purple = new Color(0.7f, 0.375f, 0.7f);

        /// <summary>
        /// At 0.05 every channel, alpha too, drops to about a twentieth (alpha 255 becomes about
        /// 13), so anything drawn with it is very faint.
        /// </summary>
        public Color range_color = new Color(0.75f, 0.75f, 0.5f) * 0.05f;

        public Color warning_color = new Color(0.9f, 0.4f, 0.4f);
        /// <summary>
        /// Same RGB as red and green above, scaled to 37.5 percent in every channel including
        /// alpha, which gives premultiplied translucent tints.
        /// </summary>
        public Color obstructed_color = new Color(0.7f, 0.375f, 0.375f) * 0.375f;
        public Color build_color = new Color(0.375f, 0.7f, 0.375f) * 0.375f;

        public Texture2D laser_tower;
        public Texture2D pulse_tower;
        public Texture2D missile_tower;
        public Texture2D gatling_tower;
        public Texture2D solarwave_tower;
        public Texture2D supernova_tower;
        public Texture2D radar_tower;
        public Texture2D friction_tower;

        public Texture2D laser_animation;
        public Texture2D pulse_animation;
        public Texture2D missile_animation;
        public Texture2D gatling_animation;
        public Texture2D solarwave_animation;
        public Texture2D supernova_animation;
        public Texture2D radar_animation;
        public Texture2D friction_animation;

        /// <summary>
        /// Only three towers have a separate turret texture.
        /// </summary>
        public Texture2D pulse_turret;
        public Texture2D gatling_turret;
        public Texture2D radar_turret;

        public SoundEffect build_laser_sound;
        public SoundEffect build_pulse_sound;
        public SoundEffect build_missile_sound;
        public SoundEffect build_gatling_sound;
        public SoundEffect build_solarwave_sound;
        public SoundEffect build_supernova_sound;
        public SoundEffect build_radar_sound;
        public SoundEffect build_friction_sound;

        public SoundEffect attack_laser_sound;
        public SoundEffect attack_pulse_sound;
        public SoundEffect attack_missile_sound;
        public SoundEffect attack_gatling_sound;
        public SoundEffect gatling_loop_sound;
        public SoundEffect gatling_end_sound;
        public SoundEffect attack_solarwave_sound;
        public SoundEffect attack_supernova_sound;

        public Texture2D pulse_attack;
        public Texture2D missile_attack;
        public Texture2D energy_orb_attack;

        public SoundEffect missile_impact_sound;
        public SoundEffect energy_orb_sound;
        public SoundEffect lightning_sound;

        public Texture2D lemming;
        public Texture2D muskrat;
        public Texture2D roadrunner;
        public Texture2D tortoise;
        public Texture2D eel;
        public Texture2D porcupine;
        public Texture2D spider;
        public Texture2D gnat;

        public Texture2D explosion_a;
        public Texture2D explosion_b;
        public Texture2D explosion_c;

        public SoundEffect explosion_a_sound;
        public SoundEffect explosion_b_sound;

        public Texture2D bomb;
        public Texture2D flush;
        public Texture2D heal;
        public Texture2D shield;
        public Texture2D supercharge;

        public SoundEffect bomb_sound;
        public SoundEffect flush_sound;
        public SoundEffect heal_sound;
        public SoundEffect shield_sound;
        public SoundEffect supercharge_sound;

        public Effect whitify_effect;

        public SoundEffect win_sound;
        public SoundEffect win_sound_2;
        public SoundEffect win_sound_3;
        public SoundEffect lose_sound;
        public SoundEffect wave_sound;
        public SoundEffect enemy_scored;
        public SoundEffect sell_sound;

        public SoundEffect up_sound;
        public SoundEffect down_sound;
        public SoundEffect confirm_sound;
        public SoundEffect cancel_sound;

        /// <summary>
        /// Public and starts at 1; this class never changes it.
        /// </summary>
        public int level = 1;

        /// <summary>
        /// Order matters here: sprite_batch and both BlendStates must be set before the first
        /// LoadTexture call. A missing asset makes ContentManager.Load or TitleContainer.OpenStream
        /// throw, so construction fails at that asset.
        /// </summary>
        public LoadedContent(ContentManager content, SpriteBatch sprite_batch, Rectangle screen_rect, Rectangle title_safe, Vector2 grid_size)
        {
            this.content = content;
            this.sprite_batch = sprite_batch;

            // Writes RGB only, as source RGB times source alpha plus destination RGB; on the
            // black-cleared target that leaves premultiplied color, e.g. (1, 0.5, 0) at alpha 0.5
            // becomes (0.5, 0.25, 0). The alpha factors have no effect because alpha is masked
            // out.
            blend_color = new BlendState();
            blend_color.ColorWriteChannels = ColorWriteChannels.Red | ColorWriteChannels.Green | ColorWriteChannels.Blue;
            blend_color.AlphaDestinationBlend = Blend.One;
            blend_color.ColorDestinationBlend = Blend.One;
            blend_color.AlphaSourceBlend = Blend.InverseDestinationColor;
            blend_color.ColorSourceBlend = Blend.SourceAlpha;

            // Writes alpha only, copying source alpha unchanged (One times source, Zero times
            // destination); the color factors have no effect because RGB is masked out. After both
            // passes the pixel above is (0.5, 0.25, 0, 0.5).
            blend_alpha = new BlendState();
            blend_alpha.ColorWriteChannels = ColorWriteChannels.Alpha;
            blend_alpha.AlphaDestinationBlend = Blend.Zero;
            blend_alpha.ColorDestinationBlend = Blend.One;
            blend_alpha.AlphaSourceBlend = Blend.One;
            blend_alpha.ColorSourceBlend = Blend.Zero;

            // Created here so every holder of this object shares one input reader and one sound
            // helper.
            controller_utils = new ControllerUtils();
            sound_utils = new SoundUtils();

            // Font, sound and effect names go to the ContentManager without an extension, while
            // LoadTexture turns texture names into .png paths.
            small_font = content.Load<SpriteFont>(@"fonts\xolonium_small");
            normal_font = content.Load<SpriteFont>(@"fonts\xolonium");
            bold_font = content.Load<SpriteFont>(@"fonts\xolonium_bold");
            large_font = content.Load<SpriteFont>(@"fonts\xolonium_large");

            pixel = LoadTexture(@"art\pixel");
            circle = LoadTexture(@"art\circle");

            this.screen_rect = screen_rect;
            this.title_safe = title_safe;
            this.grid_size = grid_size;

            laser_tower = LoadTexture(@"art\towers\laser_cannon");
            pulse_tower = LoadTexture(@"art\towers\pulse_cannon");
            missile_tower = LoadTexture(@"art\towers\missile_cannon");
            gatling_tower = LoadTexture(@"art\towers\gatling_cannon");
            solarwave_tower = LoadTexture(@"art\towers\solar_wave_cannon");
            supernova_tower = LoadTexture(@"art\towers\supernova_cannon");
            radar_tower = LoadTexture(@"art\towers\radar_tower");
            friction_tower = LoadTexture(@"art\towers\friction_tower");

            laser_animation = LoadTexture(@"art\towers\laser_animation");
            pulse_animation = LoadTexture(@"art\towers\pulse_animation");
            missile_animation = LoadTexture(@"art\towers\missile_animation");
            gatling_animation = LoadTexture(@"art\towers\gatling_animation");
            solarwave_animation = LoadTexture(@"art\towers\solar_wave_animation");
            supernova_animation = LoadTexture(@"art\towers\supernova_animation");
            radar_animation = LoadTexture(@"art\towers\radar_animation");
            friction_animation = LoadTexture(@"art\towers\friction_animation");

            pulse_turret = LoadTexture(@"art\towers\pulse_turret");
            gatling_turret = LoadTexture(@"art\towers\gatling_turret");
            radar_turret = LoadTexture(@"art\towers\radar_turret");

            build_laser_sound = LoadSound(@"sound\towers\build_laser_cannon");
            build_pulse_sound = LoadSound(@"sound\towers\build_pulse_cannon");
            build_missile_sound = LoadSound(@"sound\towers\build_missile_cannon");
            build_gatling_sound = LoadSound(@"sound\towers\build_gatling_cannon");
            build_solarwave_sound = LoadSound(@"sound\towers\build_solar_wave_cannon");
            build_supernova_sound = LoadSound(@"sound\towers\build_supernova_cannon");
            build_radar_sound = LoadSound(@"sound\towers\build_radar_tower");
            build_friction_sound = LoadSound(@"sound\towers\build_friction_tower");

            attack_laser_sound = LoadSound(@"sound\towers\attack_laser_cannon");
            attack_pulse_sound = LoadSound(@"sound\towers\attack_pulse_cannon");
            attack_missile_sound = LoadSound(@"sound\towers\attack_missile_cannon");
            attack_gatling_sound = LoadSound(@"sound\towers\attack_gatling_cannon");
            gatling_loop_sound = LoadSound(@"sound\towers\gatling_cannon_loop");
            gatling_end_sound = LoadSound(@"sound\towers\gatling_cannon_end");
            attack_solarwave_sound = LoadSound(@"sound\towers\attack_solar_wave_cannon");
            attack_supernova_sound = LoadSound(@"sound\towers\attack_supernova_cannon");

            pulse_attack = LoadTexture(@"art\attacks\pulse");
            missile_attack = LoadTexture(@"art\attacks\missile");
            energy_orb_attack = LoadTexture(@"art\attacks\energy_orb_animation");

            missile_impact_sound = LoadSound(@"sound\attacks\hit_missile_cannon");
            energy_orb_sound = LoadSound(@"sound\attacks\energy_orb");
            lightning_sound = LoadSound(@"sound\attacks\lightning");

            lemming = LoadTexture(@"art\enemies\lemming");
            muskrat = LoadTexture(@"art\enemies\muskrat");
            roadrunner = LoadTexture(@"art\enemies\roadrunner");
            tortoise = LoadTexture(@"art\enemies\tortoise");
            eel = LoadTexture(@"art\enemies\eel");
            porcupine = LoadTexture(@"art\enemies\porcupine");
            spider = LoadTexture(@"art\enemies\spider");
            gnat = LoadTexture(@"art\enemies\gnat");

            explosion_a = LoadTexture(@"art\explosions\explosion_a");
            explosion_b = LoadTexture(@"art\explosions\explosion_b");
            explosion_c = LoadTexture(@"art\explosions\explosion_c");

            explosion_a_sound = LoadSound(@"sound\explosions\explosion_a_sound");
            explosion_b_sound = LoadSound(@"sound\explosions\explosion_b_sound");

            bomb = LoadTexture(@"art\powers\bomb");
            flush = LoadTexture(@"art\powers\flush");
            heal = LoadTexture(@"art\powers\heal");
            shield = LoadTexture(@"art\powers\shield");
            supercharge = LoadTexture(@"art\powers\supercharge");

            bomb_sound = LoadSound(@"sound\powers\bomb");
            flush_sound = LoadSound(@"sound\powers\flush");
            heal_sound = LoadSound(@"sound\powers\heal");
            shield_sound = LoadSound(@"sound\powers\shield");
            supercharge_sound = LoadSound(@"sound\powers\supercharge");

            // The only effect PreLoadEffects draws with, so it must be loaded before that call.
            whitify_effect = LoadEffect(@"effects\whitify");

            win_sound = LoadSound(@"sound\levels\level_win");
            win_sound_2 = LoadSound(@"sound\levels\level_win_2");
            win_sound_3 = LoadSound(@"sound\levels\level_win_3");
            lose_sound = LoadSound(@"sound\levels\level_lose");
            wave_sound = LoadSound(@"sound\levels\start_wave");
            enemy_scored = LoadSound(@"sound\enemies\enemy_reaches_planet");
            sell_sound = LoadSound(@"sound\levels\sell");

            up_sound = LoadSound(@"sound\menus\up");
            down_sound = LoadSound(@"sound\menus\down");
            confirm_sound = LoadSound(@"sound\menus\confirm");
            cancel_sound = LoadSound(@"sound\menus\cancel");
        }

        /// <summary>
        /// Opens Content\ + name + .png from title storage, bypassing the ContentManager: nothing
        /// is cached, each call makes a new GPU texture, and the returned RenderTarget2D itself is
        /// the texture callers draw with.
        /// </summary>
        public Texture2D LoadTexture(string texture)
        {
            GraphicsDevice gd = sprite_batch.GraphicsDevice;
            Texture2D un_premultiplied;
            using (var fileStream = TitleContainer.OpenStream("Content\\" + texture + ".png")) {
                un_premultiplied = Texture2D.FromStream(gd, fileStream);
            }
            // Same size as the source, so drawing at its Bounds maps pixels one to one.
            RenderTarget2D target = new RenderTarget2D(gd, un_premultiplied.Width, un_premultiplied.Height);
            gd.SetRenderTarget(target);
            // The clear must be black, because the color pass adds the destination back in; any
            // other clear color would be added into every pixel's RGB.
            gd.Clear(Color.Black);
            // Immediate mode applies the blend state given to Begin, and the two passes need
            // different states, hence two Begin/End pairs.
            sprite_batch.Begin(SpriteSortMode.Immediate, blend_color);
            sprite_batch.Draw(un_premultiplied, un_premultiplied.Bounds, Color.White);
            sprite_batch.End();
            sprite_batch.Begin(SpriteSortMode.Immediate, blend_alpha);
            sprite_batch.Draw(un_premultiplied, un_premultiplied.Bounds, Color.White);
            sprite_batch.End();
            // Switches back to the back buffer, not to whatever target was set before, so this
            // must not run while drawing into another render target.
            gd.SetRenderTarget(null);
            // Only the converted render target is kept; the decoded PNG is freed after both
            // passes.
            un_premultiplied.Dispose();

            return target;
        }

        /// <summary>
        /// LoadEffect, LoadSound, LoadSong and LoadVideo are thin wrappers over ContentManager.Load
        /// and share its caching.
        /// </summary>
        public Effect LoadEffect(string effect)
        {
            return content.Load<Effect>(effect);
        }

        public SoundEffect LoadSound(string sound)
        {
            return content.Load<SoundEffect>(sound);
        }

        public Microsoft.Xna.Framework.Media.Song LoadSong(string song)
        {
            return content.Load<Microsoft.Xna.Framework.Media.Song>(song);
        }

        public Microsoft.Xna.Framework.Media.Video LoadVideo(string video)
        {
            return content.Load<Microsoft.Xna.Framework.Media.Video>(video);
        }

        /// <summary>
        /// Wraps its own Begin/End around the loop, so it must be called outside another Begin/End
        /// pair and after the constructor. It draws one circle at Vector2.Zero through each listed
        /// effect onto whatever render target is current.
        /// </summary>
        public void PreLoadEffects()
        {
            sprite_batch.Begin();
            // An effect added to this array is drawn through here as well.
            foreach(Effect effect in new Effect[] {whitify_effect})
            {
                DrawUtils.StartEffect(this, effect);
                DrawUtils.DrawCircle(this, Vector2.Zero, 200f, Color.Wheat);
                DrawUtils.EndEffect(this);
            }
            sprite_batch.End();
        }
    }
}
