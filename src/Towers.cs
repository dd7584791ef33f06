/*
 * Defines the concrete tower kinds, each a subclass of Tower, TurretTower or SupportTower that
 * supplies per-level stat tables, animation frame numbers, a cooldown and a targeting rule. For
 * attacking towers, FindTarget picks an enemy and Attack wraps it in the matching attack object.
 * The turret towers also aim: calling FindTarget sets destination_rotation and the rotating flag,
 * and the missile tower snaps its rotation to a direction instead. Support towers do not attack;
 * the radar tower registers itself on nearby towers and raises their health, and the friction
 * tower registers itself on nearby enemies. TowerUtils builds any of these through its
 * (LoadedContent, float, float) constructor and hands it back inactive.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace xna
{
    public class LaserTower : Tower
    {
	/// <summary>
	/// Rows are indexed by level, so five levels means valid indices 0 to 4. Each row holds range,
	/// power, health and cost. The constructor reads only the level 0 health.
	/// </summary>
	public static Dictionary<string,int>[] stats = new Dictionary<string, int>[]{
		new Dictionary<string, int>(){{"range",169},{"power",38},{"health",200},{"cost",200}},
		new Dictionary<string, int>(){{"range",176},{"power",45},{"health",400},{"cost",200}},
		new Dictionary<string, int>(){{"range",182},{"power",53},{"health",600},{"cost",400}},
		new Dictionary<string, int>(){{"range",208},{"power",60},{"health",800},{"cost",800}},
		new Dictionary<string, int>(){{"range",260},{"power",68},{"health",1000},{"cost",1600}}};

	/// <summary>
	/// Holds one cooldown per level, using the same index as stats, so level 2 gives 3f. A level
	/// beyond 4 would index past the end.
	/// </summary>
	protected float[] cooldown_levels = new float[]{4f, 3.5f, 3f, 2.5f, 2f};

	public override string name{
	    get{ return "Laser Cannon";}
	}

	public override int attack_frame{
	    get{ return 21;}}

	public override int sound_frame{
	    get{ return 14;}}

	public override float cooldown{
	    get{ return cooldown_levels[level];}}

	public override Vector2 sizeFactor{
            get{return new Vector2(2f,2f);}}
	
	/// <summary>
	/// Health starts at the level 0 value of 200.
	/// </summary>
	public LaserTower(Utils.LoadedContent loaded, float x, float y):
	    base(loaded, loaded.laser_tower, loaded.laser_animation, loaded.build_laser_sound, loaded.attack_laser_sound, x, y) {
	    health = stats[0]["health"];
	}

	/// <summary>
	/// Unlike the other towers here, which take the nearest enemy, the laser goes for the weakest
	/// one.
	/// </summary>
	public override Fighter FindTarget(List<Fighter> enemies){
	    return FindWeakest(enemies);
	}

	public override Attack Attack(Fighter target){
	    return new LaserAttack(loaded, this, target);
	    
	}
    }

    /// <summary>
    /// Shares the prediction result through the public predicted field, which keeps the point from
    /// the last FindTarget call that found a target.
    /// </summary>
    public class PulseTower : TurretTower
    {
	// Where prediction says target will be
        public Vector2 predicted;


	/// <summary>
	/// Has five levels like the laser, with a fixed cooldown of 2.4f at every level instead of a
	/// per-level array.
	/// </summary>
	public static Dictionary<string,int>[] stats = new Dictionary<string, int>[]{
		new Dictionary<string, int>(){{"range",150},{"power",18},{"health",150},{"cost",150}},
		new Dictionary<string, int>(){{"range",169},{"power",30},{"health",160},{"cost",150}},
		new Dictionary<string, int>(){{"range",195},{"power",42},{"health",170},{"cost",300}},
		new Dictionary<string, int>(){{"range",221},{"power",54},{"health",300},{"cost",700}},
		new Dictionary<string, int>(){{"range",286},{"power",66},{"health",500},{"cost",1500}}};
	
	public override string name{
	    get{ return "Pulse Cannon";}}

	public override int attack_frame{
	    get{ return 19;}}

	public override int sound_frame{
	    get{ return 19;}}

	public override float cooldown{
	    get{ return 2.4f;}}
	
	public override Vector2 sizeFactor{
            get{return new Vector2(2f,2f);}}
		
        public PulseTower(Utils.LoadedContent loaded, float x, float y):
	    base(loaded, loaded.pulse_tower, loaded.pulse_animation, loaded.build_pulse_sound, loaded.attack_pulse_sound,
		 x, y, loaded.pulse_turret){

	    health = stats[0]["health"];
	    // Sets the turret size from the grid cell width.
	    turret_size = loaded.grid_size.X;
	    rotation_speed = 2.62f;
	    }

	/// <summary>
	/// Has a side effect: when a target exists it aims the turret at the predicted point rather
	/// than the enemy's current center. The cast assumes the nearest fighter is an Enemy; any other
	/// Fighter makes it throw.
	/// </summary>
	public override Fighter FindTarget(List<Fighter> enemies){
	    Enemy target = (Enemy)FindNearest(enemies);
	    if (target != null){
                // Treats attack_frame as 0.05 per frame, so 19 frames give a lead time of 0.95,
                // combined with the pulse shot's speed.
                predicted = target.PredictPosition(attack_frame * 0.05f, center, PulseAttack.constant_speed, false);
		destination_rotation = Utils.MathUtils.FindRotation(predicted, center);
		rotating = true;
	    }
	    return target;
	}

	public override Attack Attack(Fighter target){
	    return new PulseAttack(loaded, this, (Enemy)target);	    
	}
    }

    public class MissileTower : Tower
    {
	/// <summary>
	/// Has five levels, with a separate cooldown_levels array below running from 5f down to 3f.
	/// </summary>
	public static Dictionary<string,int>[] stats = new Dictionary<string, int>[]{
		new Dictionary<string, int>(){{"range",300},{"power",90},{"health",500},{"cost",650}},
		new Dictionary<string, int>(){{"range",310},{"power",100},{"health",600},{"cost",650}},
		new Dictionary<string, int>(){{"range",320},{"power",125},{"health",700},{"cost",975}},
		new Dictionary<string, int>(){{"range",330},{"power",145},{"health",900},{"cost",1300}},
		new Dictionary<string, int>(){{"range",340},{"power",170},{"health",1200},{"cost",2600}}};


	protected float[] cooldown_levels = new float[]{5f, 4.5f, 4f, 3.5f, 3f};

	public override string name{
	    get{ return "Missile Cannon";}
	}

	public override int attack_frame{
	    get{ return 15;}}

	public override int sound_frame{
	    get{ return 10;}}

	public override float cooldown{
	    get{ return cooldown_levels[level];}}

	public override Vector2 sizeFactor{
            get{return new Vector2(2f,2f);}}
	
	public MissileTower(Utils.LoadedContent loaded, float x, float y):
	    base(loaded, loaded.missile_tower, loaded.missile_animation, loaded.build_missile_sound, loaded.attack_missile_sound, 
		 x, y){
	    health = stats[0]["health"];
	}

// Face the tower in one of the cardinal directions
	public override Fighter FindTarget(List<Fighter> enemies){
	    Fighter target = FindNearest(enemies);
	    if (target != null){
       	        Enemy enemy = (Enemy)target;
                // Uses a lead time of 15 * 0.05 = 0.75 and passes true for the final flag, where
                // the pulse tower passes false.
                Vector2 predicted = enemy.PredictPosition(attack_frame * 0.05f, center, MissileAttack.constant_speed, true);
                Vector2 change = predicted - center;
		// Picks the dominant axis of the offset, and ties go to the horizontal axis. For example,
		// (-30, 20) gives pi, while (10, -40) gives three_halves_pi. Rotation is assigned
		// directly, so there is no gradual turn here.
		if (Math.Abs(change.X) >= Math.Abs(change.Y)){
		    if (change.X >= 0){
		       rotation = 0;
		    }else{
			rotation = Utils.Constants.pi;
		    }
		}else{
		    if (change.Y >= 0){
		       rotation = Utils.Constants.half_pi;
		    }else{
			rotation = Utils.Constants.three_halves_pi;
		    }
		}
            }
	    return target;
	}

	public override Attack Attack(Fighter target){
	    return new MissileAttack(loaded, this, (Enemy)target);	    
	}
    }

    public class GatlingTower : TurretTower
    {
	public static Dictionary<string,int>[] stats = new Dictionary<string, int>[]{
		new Dictionary<string, int>(){{"range",190},{"power",2},{"health",500},{"cost",400}},
		new Dictionary<string, int>(){{"range",203},{"power",3},{"health",700},{"cost",400}},
		new Dictionary<string, int>(){{"range",216},{"power",4},{"health",900},{"cost",800}},
		new Dictionary<string, int>(){{"range",229},{"power",5},{"health",1100},{"cost",1400}},
		new Dictionary<string, int>(){{"range",255},{"power",6},{"health",1500},{"cost",2800}}};

	/// <summary>
	/// loop_sound plays on each shot while firing continues; end_sound plays once when firing
	/// stops.
	/// </summary>
	protected SoundEffect loop_sound;
	protected SoundEffect end_sound;

	/// <summary>
	/// Frames attack_frame (36) through loop_frame (50) form the firing loop that Update repeats
	/// while a target remains.
	/// </summary>
	protected int loop_frame = 50;
	/// <summary>
	/// True from the moment firing stops until the animation returns to frame 0.
	/// </summary>
	protected  bool ending = false;
	
	public override string name{
	    get{ return "Gatling Cannon";}}

	public override int attack_frame{
	    get{ return 36;}}

	public override int sound_frame{
	    get{ return 1;}}

	public override float cooldown{
	    // Cooldown is very short, so Attack runs many times during one firing loop.
	    get{ return .14f;}}

	public override Vector2 sizeFactor{
            get{return new Vector2(2f,2f);}}
	
	public GatlingTower(Utils.LoadedContent loaded, float x, float y):
	    base(loaded, loaded.gatling_tower, loaded.gatling_animation, loaded.build_gatling_sound, loaded.attack_gatling_sound,
		 x, y, loaded.gatling_turret){
	    health = stats[0]["health"];
	    turret_size = loaded.grid_size.X;
	    rotation_speed = 5;
	    // Halves the volume used by both the loop and end sounds.
	    volume = .5f;
	    loop_sound = loaded.gatling_loop_sound;
	    end_sound = loaded.gatling_end_sound;
	}

	/// <summary>
	/// Runs before base.Update so the frame jump and sound flags are in place for that update. On
	/// reaching frame 50, it checks for a target: if one exists it rewinds to frame 36 and turns
	/// off the normal attack sound, otherwise it plays the end sound once and restores it. When the
	/// animation is back at frame 0, the ending state is cleared.
	/// </summary>
	public override Attack Update(float elapsed, List<Fighter> enemies){
	    int frame = animation.CurrentFrame;
	    if (frame >= loop_frame && !ending){
		// Calling FindTarget here also re-aims the turret at the nearest enemy.
		if (FindTarget(enemies) != null){
		    play_attack_sound = false;
		    animation.SetFrame(attack_frame);
		}else{
		    ending = true;
		    loaded.sound_utils.Play(end_sound, volume);
		    play_attack_sound = true;
		}
	    }else if (ending && frame == 0){
		ending = false;
		play_attack_sound = true;
	    }
	    return base.Update(elapsed, enemies);
	}

	public override Fighter FindTarget(List<Fighter> enemies){
	    Fighter target = FindNearest(enemies);
	    if (target != null){
		// Aims straight at the enemy's current center, with no prediction, unlike the pulse tower.
		destination_rotation = Utils.MathUtils.FindRotation(target.center, center);
		rotating = true;
	    }
	    return target;
	}

	public override Attack Attack(Fighter target){
	    // play_attack_sound is false only while Update keeps the loop going, so the loop sound
	    // replaces the normal attack sound during sustained fire.
	    if (!play_attack_sound){
		loaded.sound_utils.Play(loop_sound, volume);
	    }
	    return new GatlingAttack(loaded, this, (Enemy)target);
	}
    }

    public class SolarTower : Tower
    {
	/// <summary>
	/// Has only three levels; level 2 turns the tower into the supernova variant. All three
	/// cooldowns are 12f.
	/// </summary>
	public static Dictionary<string,int>[] stats = new Dictionary<string, int>[]{
		new Dictionary<string, int>(){{"range",350},{"power",180},{"health",1000},{"cost",2100}},
		new Dictionary<string, int>(){{"range",425},{"power",250},{"health",2000},{"cost",3500}},
		new Dictionary<string, int>(){{"range",500},{"power",400},{"health",5000},{"cost",6000}}};

	protected float[] cooldown_levels = new float[]{12f, 12f, 12f};

	protected Texture2D supernova_image;
	protected Utils.AnimatedTexture supernova_animation;
	protected SoundEffect supernova_build;
	protected SoundEffect supernova_attack;
	
	/// <summary>
	/// This getter and the overrides below switch to the supernova name and assets only at level 2.
	/// Levels 0 and 1 use the assets passed to the base constructor.
	/// </summary>
	public override string name{
	    get{ 
		if (level == 2){
		    return "Supernova Cannon";
		}else{
		    return "Solar Wave Cannon";
		}
	    }
	}

	public override Texture2D image{
	    get{ 
		if (level == 2){
		    return supernova_image;
		}else{
		    return image_texture;
		}
	    }
	}

	protected override Utils.AnimatedTexture animation{
	    get{ 
		if (level == 2){
		    return supernova_animation;
		}else{
		    return animation_texture;
		}
	    }
	}

	public override SoundEffect build_sound{
	    get{ 
		if (level == 2){
		    return supernova_build;
		}else{
		    return build_sound_effect;
		}
	    }
	}

	protected override SoundEffect attack_sound{
	    get{ 
		if (level == 2){
		    return supernova_attack;
		}else{
		    return attack_sound_effect;
		}
	    }
	}
	
	/// <summary>
	/// Both branches give the same value, so the frame is 50 at every level; the same holds for
	/// sound_frame.
	/// </summary>
	public override int attack_frame{
	    get{ 
		if (level == 2){
		    return 50;
		}else{
		    return 50;
		}
	    }
	}

	public override int sound_frame{
	    get{
		if (level == 2){
		    return 10;
		}else{
		    return 10;
		}}
	}

	public override float cooldown{
	    get{ return cooldown_levels[level];}}

	public override Vector2 sizeFactor{
            get{return new Vector2(3f,3f);}}

        public SolarTower(Utils.LoadedContent loaded, float x, float y):
	    base(loaded, loaded.solarwave_tower, loaded.solarwave_animation, loaded.build_solarwave_sound, loaded.attack_solarwave_sound, x, y){
	    health = stats[0]["health"];
	    // Starts facing half_pi.
	    rotation = Utils.Constants.half_pi;
	    supernova_image = loaded.supernova_tower;
	    // The supernova animation is built here, sized to the supernova tower image, because the
	    // base constructor only receives the solar wave assets.
	    supernova_animation = new Utils.AnimatedTexture(1, 0f);
	    supernova_animation.Load(loaded.supernova_animation, loaded.supernova_tower.Width, loaded.supernova_tower.Height,
				     20, false);

	    supernova_build = loaded.build_supernova_sound;
	    supernova_attack = loaded.attack_supernova_sound;
	}

	public override Fighter FindTarget(List<Fighter> enemies){
	    return FindNearest(enemies);
	}

	public override Attack Attack(Fighter target){
	    return new SolarAttack(loaded, this, (Enemy)target);
	}
    }

    public class RadarTower : SupportTower
    {
	/// <summary>
	/// Besides the usual stats, rows carry support_range, support_health and curse_speed; only
	/// support_health is read in this class.
	/// </summary>
	public static Dictionary<string,int>[] stats = new Dictionary<string, int>[]{
		new Dictionary<string, int>(){{"range",182},{"power",0},{"health",50},{"cost",200},{"support_range",15},
					      {"support_health",0},{"curse_speed",0}},
		new Dictionary<string, int>(){{"range",260},{"power",0},{"health",75},{"cost",300},{"support_range",17},
					      {"support_health",100},{"curse_speed",0}},
		new Dictionary<string, int>(){{"range",390},{"power",0},{"health",100},{"cost",500},{"support_range",19},
					      {"support_health",200},{"curse_speed",0}}};

	protected Texture2D turret;
	protected Microsoft.Xna.Framework.Vector2 turret_center;

	public override string name{
	    get{ return "Radar Tower";}
	}

	public override float cooldown{
	    get{ return 1;}}

	public override Vector2 sizeFactor{
            get{return new Vector2(1f,1f);}}
	
	public RadarTower(Utils.LoadedContent loaded, float x, float y):
	    base(loaded, loaded.radar_tower, loaded.radar_animation, loaded.build_radar_sound, null, x, y){
	    health = stats[0]["health"];
	    turret = loaded.radar_turret;
	    // Uses the turret image's midpoint as the draw origin so it is centered on the tower's
	    // center.
	    turret_center = new Vector2(turret.Width/2, turret.Height/2);
	    animation.time_per_frame = 1/30f;
	    animation.loop = true;
	    // The aura is created with the level 0 range.
	    particle_system = new Effects.RadarAura(loaded, center, stats[0]["range"]);
	    build_volume = .6f;
	}

	public override void Draw(Vector2 screen_pos){
	    // When no animation is playing, draws the base tower plus the turret. Otherwise it draws
	    // the image with the current animation frame, whitened while flashing. StartEffect and
	    // EndEffect must stay paired. The aura and health bar are drawn in both cases.
	    if (animation == null || !animation.IsPlaying){
		base.Draw(screen_pos);
		loaded.sprite_batch.Draw(turret, center - screen_pos, null, Color.White, 0f, turret_center,
					 1f, SpriteEffects.None, 0);
	    }else{
		if (flashing){
		    Utils.DrawUtils.StartEffect(loaded, loaded.whitify_effect);
		}
		loaded.sprite_batch.Draw(image, pos - screen_pos, Color.White);
		animation.DrawFrame(loaded.sprite_batch, center - screen_pos, 0f);
		if (flashing){
		    Utils.DrawUtils.EndEffect(loaded);
		}
	    }
	    particle_system.Draw(screen_pos);
	    DrawHealth(screen_pos);
	}

	/// <summary>
	/// Uses range, not support_range, as the reach. On first contact a tower is registered and
	/// gains support_health. On later calls with upgrade set, it gains support_health minus the
	/// previous level's table value; for example 200 and 100 give a net +100. Upgrade at level 0
	/// would index stats[-1] and throw. Registration prevents the bonus from being added twice.
	/// </summary>
	public override void Support(List<Tower> towers, bool upgrade){
	    foreach(Tower t in towers){
		if (t != this){
		    if (Vector2.Distance(center, t.center) <= range){
			if (!t.support_towers.Contains(this)){
			    t.support_towers.Add(this);
			    t.health += support_health;
			}else if (upgrade){
			    t.health += support_health;
			    t.health -= stats[level - 1]["support_health"];
			}
		    }
		}
	    }
	}
    }

    public class FrictionTower : SupportTower
    {
	/// <summary>
	/// Range stays at 325 on every level, while curse_speed rises from 35 to 45.
	/// </summary>
	public static Dictionary<string,int>[] stats = new Dictionary<string, int>[]{
		new Dictionary<string, int>(){{"range",325},{"power",0},{"health",100},{"cost",400},{"support_range",0},
					      {"support_health",0},{"curse_speed",35}},
		new Dictionary<string, int>(){{"range",325},{"power",0},{"health",120},{"cost",400},{"support_range",0},
					      {"support_health",0},{"curse_speed",40}},
		new Dictionary<string, int>(){{"range",325},{"power",0},{"health",140},{"cost",800},{"support_range",0},
					      {"support_health",0},{"curse_speed",45}}};
	
	public override string name{
	    get{ return "Friction Tower";}
	}

	public override float cooldown{
	    get{ return 1;}}

	public override Vector2 sizeFactor{
            get{return new Vector2(1f,2f);}}
	
	public FrictionTower(Utils.LoadedContent loaded, float x, float y):
	    base(loaded, loaded.friction_tower, loaded.friction_animation, loaded.build_friction_sound, null, x, y){
	    health = stats[0]["health"];
	    animation.time_per_frame = 1/30f;
	    animation.loop = true;
	    particle_system = new Effects.GooParticles(loaded, center, stats[0]["range"]);
	}

	public override void Draw(Vector2 screen_pos){
	    if (animation == null || !animation.IsPlaying){
		base.Draw(screen_pos);
	    }else{
		if (flashing){
		    Utils.DrawUtils.StartEffect(loaded, loaded.whitify_effect);
		}
		loaded.sprite_batch.Draw(image, pos - screen_pos, Color.White);
		animation.DrawFrame(loaded.sprite_batch, center - screen_pos, 0f);
		if (flashing){
		    Utils.DrawUtils.EndEffect(loaded);
		}
	    }
	    particle_system.Draw(screen_pos);
	    DrawHealth(screen_pos);
	}

	/// <summary>
	/// Registers this tower at most once per enemy within range; nothing here removes it. The
	/// foreach casts every Fighter to Enemy, so any other Fighter in the list throws.
	/// </summary>
	public override void Curse(List<Fighter> enemies){
	    foreach(Enemy e in enemies){
		if (Vector2.Distance(center, e.center) <= range){
		    if (!e.curse_towers.Contains(this)){
			e.curse_towers.Add(this);
		    }
		}
	    }
	}
    }

    public static class TowerUtils
    {
	/// <summary>
	/// Matches the (LoadedContent, float, float) constructor that every tower here declares.
	/// </summary>
	public static System.Type[] constructor_types = { typeof(Utils.LoadedContent), typeof(float), typeof(float)};
	public static Tower GetTower(System.Type tower_type, Utils.LoadedContent loaded, Vector2 pos){
	    // GetConstructor returns null for a type without that signature, and the Invoke below
	    // would then throw.
	    var constructor = tower_type.GetConstructor(constructor_types);
	    object[] constructor_params ={loaded, pos.X, pos.Y};
	    var t = (Tower)constructor.Invoke(constructor_params);
	    // The new tower is returned with active set to false.
	    t.active = false;
	    return t;
	}
    }
}
