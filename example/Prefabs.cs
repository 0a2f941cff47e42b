using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The prefabs that the scripts' public fields hold: templates outside the scene, with the
/// components, colliders, layers, tags and named children the scripts use, and the animator
/// clips whose events the scripts wait for. Art and sound are blank.
/// </summary>
public class Prefabs
{
	public GameObject hurler, builder, defender, catapult, snowball, snowImpact, snowImpactLarge, hitIndicator,
		healIndicator, promotionIndicator, snowBlock, fortSlot, fort, snowman, sled, medic, spawner;
	public GameObject[] explosions;

	static GameObject Child(string name, GameObject parent, float x, float y, string tag = null)
	{
		GameObject go = Scenes.Thing(name, x, y, parent.transform);
		if(tag != null) go.tag = tag;
		return go;
	}

	static SpriteRenderer Sprite(string name, GameObject parent, float x, float y, string tag = null)
	{
		return Child(name, parent, x, y, tag).AddComponent<SpriteRenderer>();
	}

	public static BoxCollider2D Box(GameObject go, float w, float h, float x = 0, float y = 0, bool trigger = false)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.offset = new Vector2(x, y);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>Blank sound clips, as many as a script picks from.</summary>
	public static AudioClip[] Sounds(int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for(int i = 0; i < count; i++) clips[i] = new AudioClip();
		return clips;
	}

	static GameObject Effect(string name)
	{
		GameObject go = EngineHost.Prefab(name);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<SnowImpact>();
		return go;
	}

	/// <summary>The soldiers' animator: which clip plays for its state, and the events the clips send.</summary>
	static void SoldierClips(Animator anim)
	{
		anim.clips.Add(new Animator.Clip(a => a.GetInteger("dieing") > 0, 1f, false, 0.9f, "finalizeDeath"));
		anim.clips.Add(new Animator.Clip(a => a.GetBool("ridingSled"), 1f, true));
		anim.clips.Add(new Animator.Clip(a => a.GetBool("attacking"), 1f, true, 0.5f, "attack"));
		// Loading is left only at the end of its pass (exit time), so a started load always finishes.
		anim.clips.Add(new Animator.Clip(a => a.GetBool("loading"), 1.2f, true, 0.05f, "setLoadingStarted", 0.6f, "loadAmmo", 1.1f, "setLoadingFinished") { hasExitTime = true });
		anim.clips.Add(new Animator.Clip(a => a.GetBool("building"), 1f, true, 0.5f, "buildSnowBlock", 0.5f, "playSoundShovel"));
		anim.clips.Add(new Animator.Clip(a => a.GetBool("destroying"), 1f, true, 0.5f, "destroySnowBlocks"));
		anim.clips.Add(new Animator.Clip(a => a.GetBool("walking"), 1f, true, 0.25f, "playSoundFootstep"));
	}

	/// <summary>A soldier: body, feet and block checks, rank and health marks, and the contact points of its kind.</summary>
	public static GameObject Soldier<T>(string name) where T : Soldier
	{
		GameObject go = EngineHost.Prefab(name);
		Animator anim = go.AddComponent<Animator>();
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<AudioSource>();
		Box(go, 0.8f, 1.8f, 0, 0.9f);
		go.AddComponent<NetworkIdentity>();
		go.AddComponent<NetworkAnimator>();
		T soldier = go.AddComponent<T>();
		soldier.soundFootSteps = Sounds(1);
		soldier.soundClicks = Sounds(1);
		soldier.soundLoading = Sounds(1);
		soldier.soundShovel = Sounds(1);
		soldier.soundSnowImpacts = Sounds(1);

		GameObject torso = Child("torso", go, 0, 1);
		torso.AddComponent<SpriteRenderer>();
		Sprite("coat", torso, 0, 0, "FactionColour");
		Sprite("scarf", torso, 0, 0.4f, "FactionColour2");
		Child("gloveF", torso, 0.5f, 0.3f);
		Child("breath", torso, 0.3f, 0.6f);
		// The contact points stand level with the fort blocks' depth (forts are placed at z -10).
		Child(typeof(T) == typeof(Builder) ? "shovelContact" : "bootContact", go, 0.7f, 0.3f).transform.localPosition = new Vector3(0.7f, 0.3f, -11);
		Child("groundCheck_fg", go, 0.3f, 0);
		Child("groundCheck_bg", go, -0.3f, 0);
		Child("Hotspot", go, 0, 0.33f);
		Child("blockCheck1", go, 1.5f, 0.4f);
		Child("blockCheck2", go, 1.5f, 1.4f);
		soldier.rankGO = Sprite("Rank", go, 0, 2.4f).gameObject;
		soldier.healthGO = Child("Health", go, 0, 2.1f);
		for(int i = 0; i < 5; i++) Sprite("Heart" + i, soldier.healthGO, i * 0.25f, 0);
		if(typeof(T) == typeof(Catapult))
		{
			GameObject launcher = Child("Launcher", go, 0, 1.5f);
			Sprite("Arm", launcher, 0, 0);
			Child("Ammo", launcher, -0.5f, 0.5f);
			anim.clips.Add(new Animator.Clip(a => a.GetBool("Dieing"), 1f, false, 0.9f, "finalizeDeath"));
			anim.clips.Add(new Animator.Clip(a => a.GetBool("Firing"), 2f, true, 1f, "attack"));
		}
		else
		{
			SoldierClips(anim);
		}
		if(typeof(T) == typeof(Defender)) Box(Child("Shield", go, 0.5f, 0.9f), 0.3f, 1.6f);
		return go;
	}

	/// <summary>Every prefab of a battle, the ones that hold others after them.</summary>
	public Prefabs()
	{
		snowImpact = Effect("SnowImpact");
		snowImpactLarge = Effect("SnowImpactLarge");
		hitIndicator = Effect("HitIndicator");
		healIndicator = Effect("HealIndicator");
		explosions = new[] { Effect("SnowExplosion"), Effect("SnowExplosionLarge") };

		promotionIndicator = EngineHost.Prefab("PromotionIndicator");
		Sprite("Star", promotionIndicator, 0, 2.5f);
		PromotionIndicator promotion = promotionIndicator.AddComponent<PromotionIndicator>();
		promotion.buttonAudio = promotionIndicator.AddComponent<AudioSource>();
		promotion.trumpetVictory = new AudioClip();
		promotionIndicator.AddComponent<Animator>().clips.Add(new Animator.Clip(a => true, 2f, false, 0f, "playSoundClick", 1.5f, "clear"));

		snowball = EngineHost.Prefab("Snowball");
		Rigidbody2D body = snowball.AddComponent<Rigidbody2D>();
		body.isKinematic = true;
		body.mass = 0.1f;
		CircleCollider2D ball = snowball.AddComponent<CircleCollider2D>();
		ball.radius = 0.15f;
		ball.isTrigger = true;
		snowball.AddComponent<SpriteRenderer>();
		snowball.AddComponent<TrailRenderer>().enabled = false;
		snowball.AddComponent<AudioSource>();
		snowball.AddComponent<NetworkIdentity>();
		Snowball sb = snowball.AddComponent<Snowball>();
		sb.snowImpactPrefab = snowImpact;
		sb.snowImpactLargePrefab = snowImpactLarge;
		sb.hitIndicatorPrefab = hitIndicator;
		sb.largerSprite = new Sprite();
		sb.soundImpacts = Sounds(1);
		sb.soundShieldImpacts = Sounds(1);

		hurler = Soldier<Hurler>("Hurler");
		hurler.GetComponent<Hurler>().snowballPrefab = snowball;
		hurler.GetComponent<Hurler>().snowImpactPrefab = snowImpact;
		builder = Soldier<Builder>("Builder");
		Builder b = builder.GetComponent<Builder>();
		b.snowballPrefab = snowball;
		b.snowImpactPrefab = snowImpact;
		b.snowImpactLargePrefab = snowImpactLarge;
		b.shovelSpray = Child("ShovelSpray", builder, 0.7f, 0.5f).AddComponent<ParticleSystem>();
		defender = Soldier<Defender>("Defender");
		defender.GetComponent<Defender>().snowballPrefab = snowball;
		defender.GetComponent<Defender>().snowImpactPrefab = snowImpact;
		catapult = Soldier<Catapult>("Catapult");
		catapult.GetComponent<Catapult>().snowballPrefab = snowball;
		catapult.GetComponent<Catapult>().snowImpactPrefab = snowImpact;

		// A block: the standing block (sprite and collider) and the placeholder shown until it is built.
		snowBlock = EngineHost.Prefab("SnowBlock");
		snowBlock.tag = "FortLevel1";
		snowBlock.AddComponent<NetworkIdentity>();
		SnowBlock block = snowBlock.AddComponent<SnowBlock>();
		block.block = Child("block", snowBlock, 0, 0);
		block.block.AddComponent<SpriteRenderer>();
		Box(block.block, 0.8f, 0.5f);
		Sprite("trim", block.block, 0, 0, "FactionColour");
		block.blockPlaceholder = Sprite("blockPlaceholder", snowBlock, 0, 0).gameObject;

		fortSlot = EngineHost.Prefab("SnowFortSlot");
		fortSlot.AddComponent<SpriteRenderer>();
		fortSlot.AddComponent<NetworkIdentity>();
		fortSlot.AddComponent<SnowFortSlot>();

		fort = EngineHost.Prefab("SnowFort");
		// The pointer is over the fort, or the snowman, anywhere around it, its buttons included.
		Box(fort, 8f, 5f, 0, 1f, true).gameObject.layer = LayerMask.NameToLayer("UI");
		fort.AddComponent<NetworkIdentity>();
		SnowFort sf = fort.AddComponent<SnowFort>();
		sf.level = 1;
		sf.blocks = new SnowBlock[18];
		sf.SnowblockPrefab = snowBlock;
		sf.SnowFortSlotPrefab = fortSlot;
		Child("Blocks", fort, 0, 0);
		Child("Slots", fort, 0, 0);
		sf.flag = Sprite("Flag", fort, 0, 1.8f).gameObject;
		Child("Cloth", sf.flag, 0, 0.3f).AddComponent<Animator>();

		snowman = EngineHost.Prefab("Snowman");
		Box(snowman, 2f, 5f, 0, 1.5f, true).gameObject.layer = LayerMask.NameToLayer("UI");
		snowman.AddComponent<NetworkIdentity>();
		snowman.AddComponent<Snowman>().SnowblockPrefab = snowBlock;
		Child("Blocks", snowman, 0, 0);

		sled = EngineHost.Prefab("Sled");
		// The sled's and the medic's velocity is set level every step: a strong gravity keeps them on
		// the ground down a slope.
		sled.AddComponent<Rigidbody2D>().gravityScale = 20;
		Box(sled, 2f, 0.5f, 0, 0.25f);
		sled.AddComponent<SpriteRenderer>();
		sled.AddComponent<NetworkIdentity>();
		sled.AddComponent<Sled>();

		medic = EngineHost.Prefab("Medic");
		medic.AddComponent<Rigidbody2D>().gravityScale = 20;
		Box(medic, 0.8f, 1.2f, 0, 0.6f);
		Sprite("Dog", medic, 0, 0.6f);
		medic.AddComponent<NetworkIdentity>();
		Medic m = medic.AddComponent<Medic>();
		m.medicAudio = medic.AddComponent<AudioSource>();
		m.soundBarks = Sounds(1);
		m.soundFootSteps = Sounds(1);

		spawner = EngineHost.Prefab("Spawner");
		spawner.AddComponent<NetworkIdentity>();
		spawner.AddComponent<AudioSource>();
		Spawner s = spawner.AddComponent<Spawner>();
		s.soldiers = new[] { hurler, builder, defender, catapult };
		s.fortPrefab = fort;
		s.snowmanPrefab = snowman;
		s.snowballPrefab = snowball;
		s.hitIndicatorPrefab = hitIndicator;
		s.healIndicatorPrefab = healIndicator;
		s.promotionIndicatorPrefab = promotionIndicator;
		s.sledPrefab = sled;
		s.medicPrefab = medic;
		s.snowExplosionPrefab = explosions;
		s.soundClicks = Sounds(2);
		s.soundTrumpetCalls = Sounds(5);
	}
}
