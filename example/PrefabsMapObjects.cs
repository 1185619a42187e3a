// The map objects' prefabs, one per object type that the game's classes provide, registered under the name a map
// file gives as the object's `type` (CCTileMap.InitializeObject -> CCResources.Load). Each holds the components,
// children, layers, tags and field links its class uses, the Spine data with every animation name played, and the
// animation events of its clips (switches' Activate/Deactivate, the enemies' Spine Attack); blank art.
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

public static partial class Prefabs
{
	/// <summary>
	/// Prefabs that others link by field are built first: enemyBullet before the enemies and the
	/// boss, the spear before ShootingTrap, the stones before StoneCageTrap, and the link and
	/// weight before HangingObject.
	/// </summary>
	static void RegisterMapObjects()
	{
		CCBullet enemyBullet = Bullet("EnemyBullet");
		GameObject spear = UnityHost.CreatePrefab("Spear", go => {
			// The spear is a dynamic body tagged "Bullet" on the EnemyBullet layer, like the enemy
			// bullet, but it has a trigger box instead of a circle.
			Body(go, "Bullet", "EnemyBullet", false);
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			go.AddComponent<CCSpear>();
			go.AddComponent<CCDamagePlayer>(); // before the bullet: its hit lands before the bullet's Hit(0) makes the player not hittable
			go.AddComponent<CCBullet>().damage = 0; // it hurts players through CCDamagePlayer
			go.AddComponent<CCStickAndRemoveOnTriggerGround>();
		});

		// Enemies: a ground patrol with its weapon, a runner that drops coins, a guard looking about, a flyer, a jumper.
		Enemy("Enemy", enemyBullet, go => { Patrol(go, false); Viewshed(go); });
		// The runner patrols with canRun set, grows faster by 1 per step of the lives that
		// CCEnemyBehaviorSpeedDependsOnLives reads, and drops coins on death.
		Enemy("EnemyRunner", enemyBullet, go => {
			Patrol(go, true);
			Viewshed(go);
			go.AddComponent<CCEnemyBehaviorSpeedDependsOnLives>().increase = 1f;
			go.GetComponent<CCEnemy>().coinsOnDeath = true;
		});
		// The guard has no patrol; it only looks and searches.
		Enemy("EnemyGuard", enemyBullet, go => { Viewshed(go); go.AddComponent<CCEnemyBehaviorSearchPlayer>(); });
		// The flyer needs zero gravity to stay up; the jumper is kinematic, so its
		// CCMoveByFunction position is not pulled by physics.
		Enemy("EnemyFlying", enemyBullet, go => { Raycaster<CCenemyBehaviorPatrolAir>(go); go.GetComponent<Rigidbody2D>().gravityScale = 0f; });
		Enemy("EnemyJumping", enemyBullet, go => { Raycaster<CCMoveByFunction>(go); go.GetComponent<Rigidbody2D>().isKinematic = true; });

		// Bosses and creatures.
		UnityHost.CreatePrefab("PterodactylBoss", go => {
			// The boss body has no gravity; its skeleton has only the default and Metal skins and
			// the single animation Fly.
			Body(go, "Untagged", "Enemy", false).gravityScale = 0f;
			go.AddComponent<BoxCollider2D>().size = new Vector2(3f, 2f);
			CCPterodactylBoss boss = go.AddComponent<CCPterodactylBoss>();
			boss.skeletonAnimation = Skeleton(Scenes.Child(go, "Spine"), null, "Fly");
			boss.bulletPrefab = enemyBullet;
			boss.hitParticle = Particle("BossHitParticle");
			boss.deathParticle = Particle("BossDeathParticle");
			boss.hurtSFX = new[] { Clip("BossHurt") };
			boss.deathSFX = new[] { Clip("BossDeath") };
			boss.shootSFX = new[] { Clip("BossShoot") };
			boss.wingFlapSFX = new[] { Clip("BossWingFlap") };
		});
		UnityHost.CreatePrefab("DinoRunner", go => {
			Body(go, "Untagged", "Enemy", true);
			go.AddComponent<BoxCollider2D>().size = new Vector2(4f, 3f);
			go.AddComponent<CCDamagePlayer>();
			CCDinoRunner dino = go.AddComponent<CCDinoRunner>();
			// The dino gets the extra skin "Stone" beside default and Metal, and it starts on Idle
			// because that is the first animation name.
			dino.skeletonAnimation = Skeleton(Scenes.Child(go, "Spine"), "Stone", "Idle", "Scream", "Run");
			dino.skinChangeParticle = Scenes.Child(go, "SkinChangeParticle").AddComponent<ParticleSystem>();
			dino.skinChangeSFX = Clip("DinoSkinChange");
			// Two footstep children are made, Footsteps0 and Footsteps1, and they share one
			// particle prefab through Particle.
			for (int i = 0; i < 2; i++) ParticleSpawner(Scenes.Child(go, "Footsteps" + i), "DinoFootstepParticle");
		});
		UnityHost.CreatePrefab("DinoNest", go => {
			// The nest's skeleton sits on the object itself, not on a "Spine" child, and starts on
			// Idle.
			Skeleton(go, null, "Idle", "die");
			CCDinoNest nest = go.AddComponent<CCDinoNest>();
			nest.dieSFX = Clip("DinoNestDie");
			nest.dieParticle = Particle("DinoNestDieParticle");
		});

		// Traps.
		UnityHost.CreatePrefab("Trigger", go => {
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			go.AddComponent<CCTrigger>();
		});
		UnityHost.CreatePrefab("ShootingTrap", go => {
			Art(go);
			go.AddComponent<BoxCollider2D>();
			// The shooting trap is on the Ground layer, so anything that tests for Ground treats
			// it as solid ground.
			go.layer = LayerMask.NameToLayer("Ground");
			CCShootingTrap trap = go.AddComponent<CCShootingTrap>();
			// The trap holds the spear prefab's CCSpear, which is why the spear is built before
			// it.
			trap.shootingObject = spear.GetComponent<CCSpear>();
			trap.bulletSpawnPosition = Child(go, "BulletSpawnPosition", new Vector2(0f, 1f));
			trap.shootSFX = Clip("TrapShoot");
		});
		UnityHost.CreatePrefab("StompTrap", go => {
			Art(go);
			Body(go, "Untagged", "Enemy", false);
			// The 2×2 box is the solid body; the thin 2×0.3 trigger on the "Damage" child at the
			// object's base is the part that hurts through CCDamagePlayer.
			Box(go, 2f, 2f, false);
			CCStompTrap trap = go.AddComponent<CCStompTrap>();
			trap.whatIsPlayer = LayerMask.GetMask("PlayerHittable", "PlayerNotHittable");
			trap.raycastStartPoints = new[] { new Vector2(-0.3f, 0f), new Vector2(0.3f, 0f) };
			// Two rays 8 units straight down, from start points 0.3 to each side, look for a
			// player under the trap.
			trap.viewshedRaycasts = new[] { new Vector2(0f, -8f), new Vector2(0f, -8f) };
			Box(Child(go, "Damage", Vector2.zero).gameObject, 2f, 0.3f, true).gameObject.AddComponent<CCDamagePlayer>();
		});
		// StonePack serves both as a prefab of its own and, below, as the cage's
		// "StoneCageTrapStones" child.
		GameObject stones = UnityHost.CreatePrefab("StoneCageTrapStones", StonePack);
		UnityHost.CreatePrefab("StoneCageTrap", go => {
			Art(go);
			CCStoneCageTrap trap = go.AddComponent<CCStoneCageTrap>();
			trap.stonePackPrefab = stones;
			trap.whatIsPlayer = LayerMask.GetMask("PlayerHittable", "PlayerNotHittable");
			// Three rays 8 units down, one straight and two 2 units to each side, look for a
			// player below the cage.
			trap.raycasts = new[] { new Vector2(0f, -8f), new Vector2(-2f, -8f), new Vector2(2f, -8f) };
			trap.openSFX = Clip("StoneCageOpen");
			trap.closeSprite = Blank("StoneCageClosed");
			trap.openSprite = Blank("StoneCageOpen");
			StonePack(Scenes.Child(go, "StoneCageTrapStones"));
		});
		UnityHost.CreatePrefab("CrumblingPlatform", go => {
			go.layer = LayerMask.NameToLayer("Ground");
			Box(go, 2f, 0.5f, false);
			CCPlatform platform = go.AddComponent<CCPlatform>();
			platform.graphicsObject = Scenes.Child(go, "Graphics");
			Art(platform.graphicsObject);
			// The crumb sprites and sounds are matched by index, three of each, so the two arrays
			// must keep the same length.
			platform.states = new[] { Blank("Crumb0"), Blank("Crumb1"), Blank("Crumb2") };
			platform.statesSFX = new[] { Clip("Crumb0"), Clip("Crumb1"), Clip("Crumb2") };
		});
		UnityHost.CreatePrefab("OneWayPlatform", go => {
			go.layer = LayerMask.NameToLayer("Ground");
			// Only the layer and CCOneWayPlatform are set here; no collider is added.
			go.AddComponent<CCOneWayPlatform>();
		});
		UnityHost.CreatePrefab("Trampoline", go => {
			Art(go);
			go.AddComponent<Animator>();
			// The trampoline's box is a trigger, so players pass into it and do not stand on it.
			Box(go, 1f, 0.5f, true);
			go.AddComponent<CCTrampoline>().jumpSFX = Clip("TrampolineJump");
		});
		UnityHost.CreatePrefab("Teleport", go => {
			Box(go, 1f, 2f, true);
			CCTeleport teleport = go.AddComponent<CCTeleport>();
			teleport.teleportSFX = Clip("Teleport");
			teleport.teleportParticle = Particle("TeleportParticle");
		});
		// A link is a kinematic body with a small box and a hinge joint, on BackgroundObjects.
		GameObject link = UnityHost.CreatePrefab("HangingObjectLink", go => {
			Body(go, "Untagged", "BackgroundObjects", true);
			go.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.5f);
			go.AddComponent<HingeJoint2D>();
		});
		// The weight hurts the player on contact through CCDamagePlayer.
		GameObject weight = UnityHost.CreatePrefab("HangingObjectWeight", go => {
			Art(go);
			Body(go, "Untagged", "Enemy", true);
			go.AddComponent<CircleCollider2D>();
			go.AddComponent<CCDamagePlayer>();
		});
		// HangingObject builds its chain from the two prefabs it holds.
		UnityHost.CreatePrefab("HangingObject", go => {
			Body(go, "Untagged", "Default", true);
			CCHangingObject hanging = go.AddComponent<CCHangingObject>();
			hanging.linkPrefab = link;
			hanging.hangingObjectPrefab = weight;
		});
		UnityHost.CreatePrefab("Box", go => {
			Art(go);
			// The box is on the Obstacle layer, which is in the patrol's whatIsObstacle, so
			// patrolling enemies treat it as an obstacle.
			Body(go, "Untagged", "Obstacle", false);
			Box(go, 1f, 1f, false);
			CCBox box = go.AddComponent<CCBox>();
			box.destroySFX = Clip("BoxBreak");
			box.destroyParticleEffect = Particle("BoxBreakParticle");
		});
		UnityHost.CreatePrefab("Finish", go => {
			Box(go, 1f, 2f, true);
			go.AddComponent<CCFinish>();
		});
		UnityHost.CreatePrefab("SpawnPoint", go => {
			CCSpawnPoint point = go.AddComponent<CCSpawnPoint>();
			point.spawnParticleEffect = Particle("SpawnParticle");
			point.spawnSFX = Clip("Spawn");
		});

		// Switches (one per key type a locked switch asks for) and targets.
		Switch("Switch", CCKey.KeyType.Stoneage);
		// Each switch prefab asks for its own key type: the plain "Switch" for Stoneage, the other
		// two for Pirates and Future.
		Switch("SwitchPirates", CCKey.KeyType.Pirates);
		Switch("SwitchFuture", CCKey.KeyType.Future);
		UnityHost.CreatePrefab("Target", go => go.AddComponent<CCTarget>());

		// Moving things, the camera, sounds, particles.
		UnityHost.CreatePrefab("MovablePlatform", go => {
			Art(go);
			// The moving platform is a kinematic body on the Ground layer, so it counts as ground
			// for the player's ground checks and moves by script.
			Body(go, "Untagged", "Ground", true);
			Box(go, 3f, 0.5f, false);
			go.AddComponent<CCMovablePlatform>();
		});
		UnityHost.CreatePrefab("MovableCamera", go => go.AddComponent<CCMovableCamera>());
		UnityHost.CreatePrefab("CameraEffect", go => go.AddComponent<CCCameraEffect>());
		UnityHost.CreatePrefab("SoundEffect", go => go.AddComponent<CCSoundEffect>());
		UnityHost.CreatePrefab("ParticleSpawner", go => {
			go.AddComponent<CCObject>();
			ParticleSpawner(go, "SpawnerParticle");
		});
		UnityHost.CreatePrefab("Tutorial", go => { Art(go); go.AddComponent<CCTutorial>(); });
		foreach (string sound in new[] { "Waterfall", "Thunder", "BossMusic" }) UnityHost.RegisterResource(sound, Clip(sound));

		// The level background the map names (CCGameManager.parallax, SetParallax): scrolling layers.
		UnityHost.CreatePrefab("Stoneage01", go => {
			go.AddComponent<EZParallax>();
			go.AddComponent<CCParallaxPlayerConnect>();
			for (int i = 0; i < 2; i++)
			{
				GameObject layer = Scenes.Child(go, "Layer" + i);
				// The scroll speed rises with depth index: Layer0 scrolls at 0.01 and Layer1 at
				// 0.02.
				layer.AddComponent<CCParallax>().scrollSpeed = 0.01f * (i + 1);
				layer.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
			}
		});
	}

	// An enemy: tag and layer "Enemy", body, colliders, CCEnemy, its Animator mirrored onto the Spine skeleton
	// (Idle, Walk, Run, Attack with its Attack event), the weapon it attacks with and the coins it may carry.
	static void Enemy(string name, CCBullet bullet, Action<GameObject> behaviours)
	{
		UnityHost.CreatePrefab(name, go => {
			// Every enemy gets a dynamic body of mass 1, a 1×1.5 box standing on its position, and
			// a circle raised 0.5.
			Body(go, "Enemy", "Enemy", false).mass = 1f;
			Box(go, 1f, 1.5f, false);
			go.AddComponent<CircleCollider2D>().offset = new Vector2(0f, 0.5f);
			go.AddComponent<Animator>();
			CCEnemy enemy = go.AddComponent<CCEnemy>();
			enemy.hurtSFX = new[] { Clip("EnemyHurt") };
			enemy.deathSFX = new[] { Clip("EnemyDeath") };
			enemy.deathParticle = Particle("EnemyDeathParticle");
			SkeletonAnimation skeleton = Skeleton(Scenes.Child(go, "Spine"), null, "Idle", "Walk", "Run", "Attack");
			// The Attack animation (1 s long) gets an Attack event at 0.3 s.
			skeleton.skeletonDataAsset.GetSkeletonData(true).FindAnimation("Attack").Events.Add(new Spine.Event(0.3f, new EventData("Attack")));
			go.AddComponent<CCEnemySpine>().skeletonAnimation = skeleton;
			CCWeapon weapon = Scenes.Child(go, "Weapon").AddComponent<CCWeapon>();
			weapon.bulletPrefab = bullet;
			weapon.speed = new Vector2(600f, 0f);
			weapon.range = 8f;
			weapon.bulletSpawnPoint = Child(weapon.gameObject, "BulletSpawnPoint", new Vector2(0.8f, 0.5f));
			weapon.shootSFX = new[] { Clip("EnemyShoot") };
			// The attack behaviour shoots with the "Weapon" child's CCWeapon; Raycaster makes the
			// "RaycastStart" child here the first time.
			Raycaster<CCEnemyBehaviorAttack>(go).weapon = weapon;
			// Coin is registered by RegisterGame, which Register runs before RegisterMapObjects;
			// when the load gives no GameObject, coinPrefab stays null.
			go.AddComponent<CCCoinBulk>().coinPrefab = Resources.Load("Coin") is GameObject coin ? coin.GetComponent<CCCollectable>() : null;
			// behaviours runs last, so each callback can use the components added above, such as
			// the runner's CCEnemy and the flyer's Rigidbody2D.
			behaviours(go);
		});
	}

	// Ground patrol: rays ahead and behind down to the ground, a ray ahead to obstacles.
	static void Patrol(GameObject go, bool canRun)
	{
		CCEnemyBehaviorPatrol patrol = Raycaster<CCEnemyBehaviorPatrol>(go);
		patrol.canRun = canRun;
		// The ground rays reach 1.2 down at 0.8 ahead and 0.8 behind, and the obstacle ray reaches
		// 1 ahead; obstacles include Ground as well as Obstacle.
		patrol.groundRaycasts = new[] { new Vector2(0.8f, -1.2f) };
		patrol.groundBehindRaycasts = new[] { new Vector2(-0.8f, -1.2f) };
		patrol.obstacleRaycasts = new[] { new Vector2(1f, 0f) };
		patrol.whatIsGround = LayerMask.GetMask("Ground");
		patrol.whatIsObstacle = LayerMask.GetMask("Ground", "Obstacle");
	}

	// The enemy's eyes: a long ray ahead spots the player, a shorter one marks attack range.
	static void Viewshed(GameObject go)
	{
		CCEnemyBehaviorViewshed viewshed = Raycaster<CCEnemyBehaviorViewshed>(go);
		// The spotting ray reaches 10 and the attack ray 5, so a player is spotted before coming
		// into attack range.
		viewshed.playerSpottedRaycasts = new[] { new Vector2(10f, 0f) };
		viewshed.playerInAttackRangeRaycasts = new[] { new Vector2(5f, 0f) };
		viewshed.whatIsPlayer = LayerMask.GetMask("PlayerHittable", "PlayerNotHittable");
	}

	// A behaviour casting its rays from the enemy's "RaycastStart" child (made once).
	static T Raycaster<T>(GameObject go) where T : CCEnemyBehavior
	{
		// Finding an existing child first means that attack, patrol and viewshed on one enemy
		// share a single "RaycastStart" at (0, 0.75).
		Transform start = go.transform.Find("RaycastStart") ?? Child(go, "RaycastStart", new Vector2(0f, 0.75f));
		T behaviour = go.AddComponent<T>();
		behaviour.RaycastStartTransform = start;
		return behaviour;
	}

	// A switch: trigger zone, Animator whose Toggle clip sends Activate (when off) or Deactivate (when on),
	// its "Info" popup, the tick sound's AudioSource.
	static void Switch(string name, CCKey.KeyType keyType)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController { name = name + "Controller" };
		// The controller is made outside the prefab callback, so every copy of this switch shares
		// it. The Toggle clip fires Activate at 0.5 s when Activated is false and Deactivate when
		// it is true.
		Animator.HostRegisterEvents(controller, "Toggle", "Activated", false, new AnimationEvent { functionName = "Activate", time = 0.5f });
		Animator.HostRegisterEvents(controller, "Toggle", "Activated", true, new AnimationEvent { functionName = "Deactivate", time = 0.5f });
		UnityHost.CreatePrefab(name, go => {
			Art(go);
			Box(go, 1f, 1.5f, true);
			go.AddComponent<Animator>().runtimeAnimatorController = controller;
			go.AddComponent<AudioSource>().playOnAwake = false;
			CCSwitch sw = go.AddComponent<CCSwitch>();
			sw.requiredKeyType = keyType;
			sw.lockedSound = Clip("SwitchLocked");
			sw.unlockSound = Clip("SwitchUnlock");
			sw.useSwitchSound = Clip("SwitchUse");
			sw.tickSound = Clip("SwitchTick");
			sw.unlockParticle = Particle("SwitchUnlockParticle");
			sw.hitParticle = Particle("SwitchHitParticle");
			GameObject info = Scenes.Child(go, "Info");
			Art(info);
			// The "Info" popup starts inactive.
			info.SetActive(false);
		});
	}

	// The stones a stone cage drops: kinematic until the cage opens.
	static void StonePack(GameObject pack)
	{
		for (int i = 0; i < 3; i++)
		{
			// The three stones sit at x = −1, 0 and 1, 0.5 below the pack, and are kinematic until
			// the cage opens.
			GameObject stone = Child(pack, "Stone" + i, new Vector2(i - 1f, -0.5f)).gameObject;
			Art(stone);
			Body(stone, "Untagged", "Enemy", true);
			stone.AddComponent<CircleCollider2D>().radius = 0.3f;
			stone.AddComponent<CCStoneCageTrapStone>();
		}
	}

	static CCBullet Bullet(string name)
	{
		return UnityHost.CreatePrefab(name, go => {
			Art(go);
			// The bullet has zero gravity and a 0.2 radius, twice that of the player's bullet.
			Body(go, "Bullet", "EnemyBullet", false).gravityScale = 0f;
			go.AddComponent<CircleCollider2D>().radius = 0.2f;
			go.AddComponent<CCBullet>();
		}).GetComponent<CCBullet>();
	}

	// A box collider standing on the object's position (a map object's position is its bottom centre).
	static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		// The half-height offset puts the box's bottom edge at the object's position: a height of
		// 2 puts the centre at 1 and the box spans 0 to 2.
		box.offset = new Vector2(0f, height / 2f);
		box.isTrigger = trigger;
		return box;
	}

	static void ParticleSpawner(GameObject go, string particle)
	{
		go.AddComponent<CCParticleSpawner>().particle = Particle(particle);
	}

	static Rigidbody2D Body(GameObject go, string tag, string layer, bool kinematic)
	{
		go.tag = tag;
		go.layer = LayerMask.NameToLayer(layer);
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.isKinematic = kinematic;
		return body;
	}

	// Spine skeleton data holding the given animations (1 s each) and skins.
	static SkeletonAnimation Skeleton(GameObject go, string skin, params string[] animations)
	{
		SkeletonData data = new SkeletonData { Name = go.name };
		// The skins are default, the optional skin and Metal; a null skin is skipped.
		foreach (string s in new[] { "default", skin, "Metal" }) if (s != null) data.Skins.Add(new Skin(s));
		foreach (string a in animations) data.Animations.Add(new Spine.Animation(a, 1f));
		SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
		skeleton.skeletonDataAsset = new SkeletonDataAsset(data);
		skeleton.loop = true;
		// The first animation name is the one that starts, looping, so every caller must pass at
		// least one name.
		skeleton.AnimationName = animations[0];
		skeleton.Initialize(true);
		return skeleton;
	}

	static Transform Child(GameObject parent, string name, Vector2 localPosition)
	{
		Transform child = Scenes.Child(parent, name).transform;
		child.localPosition = localPosition;
		return child;
	}

	static void Art(GameObject go) { go.AddComponent<SpriteRenderer>().sprite = Blank(go.name); }

	static Sprite Blank(string name)
	{
		// A 64×64 texture at 64 pixels per unit with a centred pivot gives a blank sprite one
		// world unit square.
		Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f), 64f);
		sprite.name = name;
		return sprite;
	}

	static ParticleSystem Particle(string name)
	{
		// A prefab already registered under the name is reused, so a name such as
		// "EnemyDeathParticle", used by all five enemies, is built only once.
		GameObject prefab = Resources.Load(name) as GameObject ?? UnityHost.CreatePrefab(name, go => {
			ParticleSystem ps = go.AddComponent<ParticleSystem>();
			ps.duration = 1f;
			ps.loop = false;
		});
		return prefab.GetComponent<ParticleSystem>();
	}

	static AudioClip Clip(string name)
	{
		// Each clip is one second long, 44100 mono samples at 44.1 kHz.
		return AudioClip.Create(name, 44100, 1, 44100, false);
	}
}
