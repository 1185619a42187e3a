// The Game scene's prefabs: the player, its weapons and bullet, the pools and what they hand out (particles,
// the audio source), the collectables and the player spawn position (blank placeholders for art and sound).
using Spine;
using Spine.Unity;
using UnityEngine;

public static partial class Prefabs
{
	// The player skins (Spine skin names) and the diamonds each needs; CCSkinManager lists them in this order.
	public static readonly string[] SkinNames = { "Caveman", "Cavewoman", "Pirate", "Robot", "Golden", "Dino" };
	/// <summary>
	/// Kept parallel to SkinNames, with entry i as the diamond count of skin i: "Golden" (index 4)
	/// needs 5, "Dino" (index 5) needs 10 and the first four need none. Adding a skin to one array
	/// and not the other shifts every later cost.
	/// </summary>
	public static readonly int[] SkinDiamonds = { 0, 0, 0, 0, 5, 10 };

	/// <summary>
	/// The order is needed because later prefabs link to earlier ones: the bullet comes before both
	/// weapons, which hold it as bulletPrefab, and the pistol comes before PlayerSpine, which takes
	/// it as the default weapon. The shotgun is only registered under its name.
	/// </summary>
	static void RegisterGame()
	{
		UnityHost.CreatePrefab("ObjectPool", go => go.AddComponent<CCObjectPool>());
		UnityHost.CreatePrefab("ParticlePool", go => go.AddComponent<CCParticlePool>());
		UnityHost.CreatePrefab("AudioPool", go => go.AddComponent<CCAudioPool>());
		UnityHost.CreatePrefab("PoolParent", go => { });
		// playOnAwake is off, so instantiating a copy of this prefab plays nothing by itself.
		UnityHost.CreatePrefab("CCAudioSource", go =>
		{
			go.AddComponent<AudioSource>().playOnAwake = false;
			go.AddComponent<CCAudioSource>();
		});
		// Music and ambience are 60-second blank clips, far longer than the 0.2 s default that the
		// effect sounds get.
		foreach (string name in new[] { "MusicStoneage", "AmbienceStoneage" })
			UnityHost.RegisterResource(name, GameClip(name, 60f));

		// With zero gravity the bullet keeps the velocity it is given, and its tag is "Bullet".
		CCBullet bullet = UnityHost.CreatePrefab("Bullet", go =>
		{
			go.tag = "Bullet";
			go.AddComponent<Rigidbody2D>().gravityScale = 0f;
			go.AddComponent<CircleCollider2D>().radius = 0.1f;
			go.AddComponent<CCBullet>();
		}).GetComponent<CCBullet>();
		// The burst and interval arguments give the pistol one bullet every 0.3 s and the shotgun
		// three every 0.8 s.
		CCWeapon pistol = Weapon("Pistol", bullet, 1, 0.3f).GetComponent<CCWeapon>();
		Weapon("Shotgun", bullet, 3, 0.8f);

		UnityHost.CreatePrefab("PlayerSpine", go => Player(go, pistol));
		UnityHost.CreatePrefab("PlayerSpawnPosition", go =>
		{
			go.tag = "PlayerSpawnPosition";
			go.AddComponent<CCPlayerSpawnPosition>();
		});
		Collectable("Coin", CCCollectable.Type.Coin);
		Collectable("Diamond", CCCollectable.Type.Diamond);
		// Each key type gets its own prefab named "Key" plus the enum name, such as "KeyPirates",
		// all of Type.Key; keyType is set afterwards on the CCKey of the returned prefab.
		foreach (CCKey.KeyType keyType in new[] { CCKey.KeyType.Stoneage, CCKey.KeyType.Pirates, CCKey.KeyType.Future })
			Collectable("Key" + keyType, CCCollectable.Type.Key).GetComponent<CCKey>().keyType = keyType;
	}

	// A blank clip of the given length.
	public static AudioClip GameClip(string name, float seconds = 0.2f)
	{
		// The sample count is 44100 × seconds, truncated: 0.2 s gives 8820 samples of mono 44.1
		// kHz audio, not streamed.
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
	}

	static ParticleSystem GameParticle(string name)
	{
		return UnityHost.CreatePrefab(name, go => go.AddComponent<ParticleSystem>().duration = 0.5f).GetComponent<ParticleSystem>();
	}

	static GameObject Weapon(string name, CCBullet bullet, int burst, float interval)
	{
		return UnityHost.CreatePrefab(name, go =>
		{
			// The collider is a trigger, so the weapon reports overlaps and does not block bodies.
			go.layer = LayerMask.NameToLayer("Gun");
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			CCWeapon weapon = go.AddComponent<CCWeapon>();
			weapon.range = 8f;
			weapon.interval = interval;
			weapon.bulletBurst = burst;
			// Spread is given only to multi-bullet weapons: the pistol (burst 1) gets 0 and the
			// shotgun (burst 3) gets 200.
			weapon.spreading = burst > 1 ? 200f : 0f;
			weapon.speed = new Vector2(1000f, 0f);
			weapon.recoil = new Vector2(100f, 0f);
			weapon.spineName = name;
			// The animation name must match one that Player adds to the skeleton ("Shoot-Pistol",
			// "Shoot-Shotgun"), so a new weapon also needs its name added to that list.
			weapon.spineShootAnimationName = "Shoot-" + name;
			weapon.spineItemBoxName = string.Empty;
			weapon.spineItemBoxSkin = string.Empty;
			weapon.bulletPrefab = bullet;
			weapon.pickUpSFX = GameClip(name + "PickUp");
			weapon.shootSFX = new[] { GameClip(name + "Shoot") };
			weapon.casingSFX = new[] { GameClip(name + "Casing") };
			weapon.bulletSpawnPoint = Scenes.Child(go, "BulletSpawnPoint").transform;
			weapon.bulletSpawnPoint.localPosition = new Vector3(0.8f, 0.1f, 0f);
		});
	}

	static GameObject Collectable(string name, CCCollectable.Type type)
	{
		return UnityHost.CreatePrefab(name, go =>
		{
			go.AddComponent<CircleCollider2D>().isTrigger = true;
			// Key collectables get a CCKey, which is stored in a CCCollectable variable and is
			// therefore one; RegisterGame depends on this to find it with GetComponent<CCKey>.
			CCCollectable collectable = type == CCCollectable.Type.Key ? go.AddComponent<CCKey>() : go.AddComponent<CCCollectable>();
			collectable.collectableType = type;
			collectable.collectSFX = GameClip(name + "Collect");
		});
	}

	// The player: body (rigidbody, box and circle colliders on the PlayerHittable layer), its Spine graphic, the
	// weapon slot, the checks' points, the health bar, its particles and sounds; the controller reads its device.
	static void Player(GameObject go, CCWeapon defaultWeapon)
	{
		go.tag = "Player";
		go.layer = LayerMask.NameToLayer("PlayerHittable");
		go.AddComponent<Rigidbody2D>().mass = 1f;
		// The body has two colliders: a box raised 0.2 for the torso, and below it a circle for
		// the feet with its own physics material.
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.8f, 1.4f);
		box.offset = new Vector2(0f, 0.2f);
		CircleCollider2D feet = go.AddComponent<CircleCollider2D>();
		feet.radius = 0.5f;
		feet.offset = new Vector2(0f, -0.5f);
		feet.sharedMaterial = new PhysicsMaterial2D("PlayerFriction");
		go.AddComponent<Animator>();

		GameObject graphic = Scenes.Child(go, "Graphic");
		SkeletonData data = new SkeletonData { Name = "Player" };
		// Every animation lasts 0.5 s; the two shoot names have to match the weapons'
		// spineShootAnimationName.
		foreach (string animation in new[] { "Idle", "Walk", "Walk-Backwards", "Jump", "Jump-Double", "Walljump", "Shoot-Pistol", "Shoot-Shotgun" })
			data.Animations.Add(new Spine.Animation(animation, 0.5f));
		// The skins are taken from SkinNames, so every name the skin list offers exists on the
		// skeleton.
		foreach (string skin in SkinNames)
			data.Skins.Add(new Skin(skin));
		SkeletonAnimation skeleton = graphic.AddComponent<SkeletonAnimation>();
		skeleton.skeletonDataAsset = new SkeletonDataAsset(data);
		// Initialize runs only after the data asset is set, because it builds the skeleton from
		// that data.
		skeleton.Initialize(true);
		graphic.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer = graphic.AddComponent<MeshRenderer>();

		CCPlayerSpine spine = go.AddComponent<CCPlayerSpine>();
		spine.skeletonAnimation = skeleton;
		spine.meshRenderer = meshRenderer;

		CCPlayer player = go.AddComponent<CCPlayer>();
		player.playerSpine = spine;
		player.graphicRenderer = meshRenderer;
		player.flashColor = new Color(1f, 0.3f, 0.3f, 1f);
		player.MAX_HEALTH = 9f; // a fall or a trigger (9) kills at once, a bullet (1) or a spear (3) does not
		player.hittableLayer = "PlayerHittable";
		player.notHittableLayer = "PlayerNotHittable";
		player.whatIsGround = LayerMask.GetMask("Ground");
		// The grounded and airborne materials differ only in friction: 0.4 on the ground and 0 in
		// the air.
		player.groundedPhysicMaterial = new PhysicsMaterial2D("PlayerGrounded") { friction = 0.4f };
		player.notGroundedPhysicMaterial = new PhysicsMaterial2D("PlayerNotGrounded") { friction = 0f };
		player.whatIsWall = LayerMask.GetMask("Ground");
		player.centerPoint = Scenes.Child(go, "CenterPoint").transform;
		player.centerPoint.localPosition = new Vector3(0f, -0.5f, 0f);
		// The two ground checks sit 0.3 to either side, just below the feet circle; the wall
		// checks and the wall-jump check sit 0.6 ahead at several heights.
		player.groundChecks = new[] { new Vector2(-0.3f, -0.6f), new Vector2(0.3f, -0.6f) };
		player.wallChecks = new[] { new Vector2(0.6f, 0.4f), new Vector2(0.6f, -0.3f) };
		player.wallJumpCheck = new Vector2(0.6f, 0.9f);
		player.weaponSlot = Scenes.Child(go, "WeaponSlot").transform;
		player.wallSlideParticleSpawnPoint = Scenes.Child(go, "WallSlideParticleSpawnPoint").transform;
		player.defaultWeapon = defaultWeapon;
		// Death hides only the Spine graphic; no behaviours are listed to disable.
		player.gameObjectsToDeactivateOnDeath = new[] { graphic };
		player.behavioursToDeactivateOnDeath = new Behaviour[0];

		GameObject healthBar = Scenes.Child(go, "HealthBar");
		healthBar.transform.localPosition = new Vector3(0f, 1.2f, 0f);
		player.healthBar = healthBar.AddComponent<SpriteRenderer>();
		// The health bar has three sprite states, and the bar sits 1.2 above the player.
		player.healthBarState = new[] { GuiSprite("Health1"), GuiSprite("Health2"), GuiSprite("Health3") };

		player.hitParticle = GameParticle("ParticleHit");
		player.deathParticle = GameParticle("ParticleDeath");
		player.footStepParticleEffect = GameParticle("ParticleFootstep");
		player.jumpingParticleEffect = GameParticle("ParticleJump");
		player.spawnParticleEffect = GameParticle("ParticleSpawn");
		player.hurtSFX = new[] { GameClip("Hurt") };
		player.jumpSFX = new[] { GameClip("Jump") };
		player.doubleJumpSFX = new[] { GameClip("DoubleJump") };
		player.landingSFX = GameClip("Landing");
		player.deathSFX = GameClip("Death");
		player.spawnSFX = GameClip("Spawn");
		player.footstepSFX = new[] { GameClip("Footstep1"), GameClip("Footstep2") };

		// The controller is added last, after every field of CCPlayer is set.
		go.AddComponent<CCPlayerController>();
	}
}
