using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The map objects (enemies, bosses and creatures, traps, switches, moving things and the camera), each placed
// by a map of the test's own and played in the example's Game scene through the frame loop.
public class MapObjectTests : IDisposable
{
	StringWriter log = new StringWriter();
	TextWriter console = Console.Out;
	string folder = Path.Combine(Path.GetTempPath(), "obdavia-map-objects-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		Console.SetOut(console);
		UnityHost.Reset();
		if (Directory.Exists(folder)) Directory.Delete(folder, true);
	}

	// A 30x12 map with ground under row 10 (world y -10) and the given objects, played in the Game scene until
	// the player has spawned. Objects: "name|type|x|y|w|h|prop=value;..." in tiles (x, y: the object's top left).
	CCGameManager Play(params string[] objects)
	{
		Directory.CreateDirectory(Path.Combine(folder, "maps", "story"));
		Directory.CreateDirectory(Path.Combine(folder, "maps", "tilesets"));
		StringBuilder map = new StringBuilder("<?xml version=\"1.0\"?>\n<map width=\"30\" height=\"12\" tilewidth=\"64\" tileheight=\"64\">"
			+ "<properties><property name=\"gameMode\" value=\"normal\"/><property name=\"time\" value=\"120\"/>"
			+ "<property name=\"music\" value=\"MusicStoneage\"/><property name=\"background\" value=\"Stoneage01\"/></properties>"
			+ "<tileset firstgid=\"1\" name=\"stoneage\" tilewidth=\"64\" tileheight=\"64\"><image source=\"../tilesets/stoneage.png\" width=\"64\" height=\"64\"/></tileset>"
			+ "<layer name=\"Ground\" width=\"30\" height=\"12\"><data>");
		for (int i = 0; i < 360; i++) map.Append(i >= 300 && i < 330 ? "<tile gid=\"1\"/>" : "<tile gid=\"0\"/>");
		map.Append("</data></layer><objectgroup name=\"Collision\"><object x=\"0\" y=\"640\" width=\"1920\" height=\"64\"/></objectgroup><objectgroup name=\"Objects\">");
		map.Append("<object name=\"PlayerSpawnPosition\" type=\"PlayerSpawnPosition\" x=\"128\" y=\"576\" width=\"64\" height=\"64\"/>");
		foreach (string o in objects)
		{
			string[] f = o.Split('|');
			map.AppendFormat("<object name=\"{0}\" type=\"{1}\" x=\"{2}\" y=\"{3}\" width=\"{4}\" height=\"{5}\"><properties>", f[0], f[1],
				Pixels(f[2]), Pixels(f[3]), Pixels(f[4]), Pixels(f[5]));
			foreach (string p in f.Length > 6 ? f[6].Split(';', StringSplitOptions.RemoveEmptyEntries) : new string[0])
				map.AppendFormat("<property name=\"{0}\" value=\"{1}\"/>", p.Split('=')[0], p.Split('=')[1]);
			map.Append("</properties></object>");
		}
		map.Append("</objectgroup></map>");
		File.WriteAllText(Path.Combine(folder, "maps", "story", "objects.tmx"), map.ToString());
		File.Copy(Path.Combine(Repo(), "OBDAVIA", "StreamingAssets", "maps", "tilesets", "stoneage.png"), Path.Combine(folder, "maps", "tilesets", "stoneage.png"), true);

		GameHarness.Start("StartMenu");
		Console.SetOut(log);
		CCStateMachine.getInstance().map = new CCLevelData("objects.tmx", folder.Replace('\\', '/') + "/maps/story/", true);
		Application.LoadLevel("Game");
		GameHarness.Run("frames 60", "click ResumeButton", "frames 60");
		return CCGameManager.GetInstance();
	}

	static int Pixels(string tiles) { return (int)(float.Parse(tiles, System.Globalization.CultureInfo.InvariantCulture) * 64); }

	static string Repo([System.Runtime.CompilerServices.CallerFilePath] string file = "") { return Path.GetDirectoryName(Path.GetDirectoryName(file)); }

	static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		return go != null ? go.GetComponent<T>() : null;
	}

	// The start of every job: each map-object type a map names is built from its prefab, set up from its properties
	// and runs in the frame loop without errors.
	[Fact]
	public void EveryMapObjectTypeLoadsFromAMap()
	{
		string[] types = { "Enemy", "EnemyRunner", "EnemyGuard", "EnemyFlying", "EnemyJumping", "PterodactylBoss", "DinoRunner", "DinoNest",
			"Trigger", "ShootingTrap", "Spear", "StompTrap", "StoneCageTrap", "CrumblingPlatform", "OneWayPlatform", "Trampoline", "Teleport",
			"HangingObject", "Box", "SpawnPoint", "Switch", "SwitchPirates", "SwitchFuture", "Target", "MovablePlatform", "MovableCamera",
			"CameraEffect", "SoundEffect", "ParticleSpawner", "Tutorial" };
		Play(types.Select((t, i) => "O" + i + "|" + t + "|" + (2 + i * 0.75f).ToString(System.Globalization.CultureInfo.InvariantCulture) + "|9|1|1|" + (t == "SpawnPoint" ? "spawnObject=Enemy" : t == "Teleport" ? "target=O23"
			: t == "SoundEffect" ? "sound=Thunder" : t == "CameraEffect" ? "effect=shake" : t == "EnemyJumping" ? "minDistance=-2;maxDistance=2" : "")).ToArray());
		UnityHost.Step(100);
		for (int i = 0; i < types.Length; i++)
			Assert.True(GameObject.Find("O" + i) != null, types[i]);
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.DoesNotContain("!ERROR!", log.ToString());
	}

	// Enemies turn at a wall and a ledge, see, chase and shoot at the player; the player's bullets take their lives; a dead enemy counts as
	// the player's kill and drops its coins; a guard looks about; a flyer and a jumper move on their own.
	[Fact]
	public void EnemiesPatrolSpotAttackAndDieOfThePlayersBullets()
	{
		CCGameManager manager = Play("Runner|EnemyRunner|11|9|1|1|lives=2;facingRight=false", "Shooter|Enemy|6|9|1|1|facingRight=false",
			"Guard|EnemyGuard|22|9|1|1", "Flyer|EnemyFlying|16|3|1|1|distance=3,1;speed=4,2", "Jumper|EnemyJumping|26|6|1|1|amplitude=2;speed=2,2;minDistance=-2;maxDistance=2",
			"Walker|Enemy|16|9|1|1", "Wall|Box|17|9|1|1", "Ledge|MovablePlatform|20|5|3|1", "Edge|Enemy|22.25|4.5|1|1");
		CCEnemy runner = Find<CCEnemy>("Runner"), guard = Find<CCEnemy>("Guard");
		Vector3 jumperStart = GameObject.Find("Jumper").transform.position;
		UnityHost.Step(60);

		Assert.True(runner.playerSpotted && !runner.playerInAttackRange);
		Assert.True(runner.GetComponent<Rigidbody2D>().velocity.x < -3f);
		Assert.Equal("Run", runner.GetComponentInChildren<SkeletonAnimation>().AnimationName);
		Assert.Equal(LayerMask.NameToLayer("EnemyBullet"), GameObject.Find("EnemyBullet").layer);
		Assert.NotEqual(Vector2.zero, Find<Rigidbody2D>("Flyer").velocity);
		Assert.NotEqual(jumperStart, GameObject.Find("Jumper").transform.position);
		Assert.False(Find<CCEnemy>("Walker").IsFacingRight() || Find<CCEnemy>("Edge").IsFacingRight());
		Assert.True(guard.IsFacingRight());
		UnityHost.Step(150);
		Assert.False(guard.IsFacingRight());

		for (int shot = 0; shot < 2; shot++)
		{
			GameHarness.Run("key Q", "frames 20");
			GameObject bullet = GameObject.Find("Bullet");
			bullet.SendMessage("OnCollisionEnter2D", new Collision2D(runner.GetComponent<BoxCollider2D>(), Vector2.zero));
			UnityHost.Step();
			if (shot == 0) Assert.Equal(new[] { 1f, 4f }, new[] { runner.lives, runner.GetComponent<CCEnemyBehaviorPatrol>().walkSpeed });
		}
		Assert.False(runner.gameObject.activeSelf);
		Assert.Equal(1, manager.statsManager.GetPlayerKillCount());
		Assert.Equal(5, GameObject.FindObjectsOfType<CCCollectable>().Count(c => c.name == "Coin"));
		Assert.DoesNotContain("Exception", log.ToString());
	}

	// The pterodactyl boss (its lives from the map) shoots and flaps, knocks back a player it touches, flashes and loses lives when hit, and is gone at none; a trigger
	// the player walks into wakes the dino runner (scream, metal skin, run along its target, footstep dust from then on) and kills the dino nest.
	[Fact]
	public void BossFightsAndDiesCreaturesWakeWhenTriggered()
	{
		CCGameManager manager = Play("Boss|PterodactylBoss|14|2|2|2|lives=5", "Wake|Trigger|1|8|3|2|damage=0;once=true;targetDino=Dino;targetNest=Nest",
			"Dino|DinoRunner|20|8|2|2|moveTarget=DinoGoal", "DinoGoal|Target|27|8|1|2|speed=5", "Nest|DinoNest|24|9|1|1");
		GameObject boss = GameObject.Find("Boss");
		UnityHost.Step(100);
		Assert.Contains(GameObject.FindObjectsOfType<CCBullet>(), b => b.name == "EnemyBullet" && (b.transform.position - boss.transform.position).magnitude < 0.1f);
		Assert.NotNull(GameObject.Find("BossWingFlap-Pool"));
		CCPlayer player = manager.GetFirstPlayer();
		float speed = player.GetComponent<Rigidbody2D>().velocity.x;
		boss.SendMessage("OnCollisionEnter2D", new Collision2D(player.GetComponent<BoxCollider2D>(), Vector2.zero, new ContactPoint2D(player.transform.position, Vector2.right)));
		Assert.Equal(3, manager.statsManager.GetPlayerTakenDamage());
		Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < speed);

		int hit = 0;
		for (; hit < 40 && boss.activeSelf; hit++)
		{
			GameHarness.Run("key Q");
			GameObject.Find("Bullet").SendMessage("OnCollisionEnter2D", new Collision2D(boss.GetComponent<BoxCollider2D>(), Vector2.zero));
			UnityHost.Step(5);
			if (hit == 0) Assert.True(!boss.GetComponent<BoxCollider2D>().enabled && boss.GetComponentInChildren<SkeletonAnimation>().skeleton.a < 1f);
			UnityHost.Step(108);
		}
		Assert.Equal((5, false), (hit, boss.activeSelf));
		Assert.NotNull(GameObject.Find("BossDeathParticle-Pool"));

		Assert.Null(GameObject.Find("DinoFootstepParticle-Pool"));
		GameObject.Find("Wake").SendMessage("OnTriggerEnter2D", player.GetComponent<BoxCollider2D>());
		SkeletonAnimation dino = GameObject.Find("Dino").GetComponentInChildren<SkeletonAnimation>();
		UnityHost.Step(2);
		Assert.Equal("Scream", dino.AnimationName);
		Assert.Equal("die", GameObject.Find("Nest").GetComponent<SkeletonAnimation>().AnimationName);
		Assert.NotNull(GameObject.Find("DinoNestDieParticle-Pool"));
		float x = GameObject.Find("Dino").transform.position.x;
		UnityHost.Step(100);
		Assert.Equal(new object[] { "Run", "Metal", true }, new object[] { dino.AnimationName, dino.skeleton.Skin.Name, GameObject.Find("Dino").transform.position.x > x });
		Assert.NotNull(GameObject.Find("DinoFootstepParticle-Pool"));
		Assert.DoesNotContain("Exception", log.ToString());
	}

	// The traps, each started by the frame loop or by the contact and trigger messages the host sends.
	[Fact]
	public void TrapsHurtShootFallCrumbleBounceTeleportAndSpawn()
	{
		CCGameManager manager = Play("Every|Trigger|20|8|2|2|damage=1;forceX=300;targetCage=Cage", "Once|Trigger|16|8|2|2|once=true;damage=0;targetSpawn=Spawner",
			"Foe|Enemy|28|9|1|1|lives=3", "Shooter|ShootingTrap|24|9|1|1|orientation=LEFT;firstShoot=0.2;repeatTime=5", "Sp|Spear|26|2|1|1",
			"Stomp|StompTrap|2|5|1|2|auto=false;fallTime=0.1;liftTime=0.2", "Cage|StoneCageTrap|20|4|2|1|autoOpen=false",
			"Crumb|CrumblingPlatform|10|7|2|1|interval=0.2;spawnDelay=1", "OneWay|OneWayPlatform|2|7|1|1", "Tramp|Trampoline|12|9|1|1|force=0,2000",
			"Tele|Teleport|14|8|1|2|targetTo=TeleTo", "TeleTo|Target|25|9|1|1", "Hang|HangingObject|6|1|1|1|length=4;startVelocity=1",
			"Crate|Box|8|9|1|1|lives=2", "Spawner|SpawnPoint|18|9|1|1|spawnObject=Box;spawnDelay=0.3;spawnMax=2;lives=5");
		CCPlayer player = manager.GetFirstPlayer();
		BoxCollider2D playerBox = player.GetComponent<BoxCollider2D>();
		UnityHost.Step(30);

		// Spawn point: its object twice (its maximum) at its place with the map's properties; box: two hits break it.
		CCBox[] spawned = GameObject.FindObjectsOfType<CCBox>().Where(b => b.name == "Box").ToArray();
		Assert.Equal(2, spawned.Length);
		Assert.All(spawned, b => Assert.Equal((5, 18.5f), (b.lives, b.transform.position.x)));
		for (int shot = 0; shot < 2; shot++)
		{
			GameHarness.Run("key Q", "frames 20");
			GameObject.Find("Bullet").SendMessage("OnCollisionEnter2D", new Collision2D(Find<BoxCollider2D>("Crate"), Vector2.zero));
		}
		Assert.Null(GameObject.Find("Crate"));
		Assert.NotNull(GameObject.Find("BoxBreakParticle-Pool"));

		// Shooting trap: a spear flies left; a spear that meets the ground sticks and goes.
		Rigidbody2D shot1 = GameObject.FindObjectsOfType<CCSpear>().Single(s => s.name == "Spear").GetComponent<Rigidbody2D>();
		Assert.Equal((-20f, 0f), (shot1.velocity.x, shot1.gravityScale));
		GameObject.Find("Sp").SendMessage("OnTriggerEnter2D", Find<BoxCollider2D>("box_collider0"));
		UnityHost.Step(30);
		Assert.Null(GameObject.Find("Sp"));

		// One-way platform lets the player through from below; trampoline throws a falling player up.
		Assert.True(Physics2D.GetIgnoreCollision(playerBox, Find<BoxCollider2D>("OneWay")));
		player.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, -6f);
		GameObject.Find("Tramp").SendMessage("OnTriggerEnter2D", player.GetComponent<CircleCollider2D>());
		Assert.True(player.GetComponent<Rigidbody2D>().velocity.y > 0f);

		// Stomp trap: falls on the player it sees below, lifts after the contact.
		Rigidbody2D stomp = Find<Rigidbody2D>("Stomp");
		Assert.Equal(1f, stomp.gravityScale);
		GameObject.Find("Stomp").SendMessage("OnCollisionEnter2D", new Collision2D(playerBox, Vector2.zero));
		UnityHost.Step(1);
		Assert.Equal(-1f, stomp.gravityScale);

		// Hanging object: its chain of links, the weight hinged on the last and swinging.
		Transform hang = GameObject.Find("Hang").transform;
		Assert.Equal(5, hang.childCount);
		Assert.Same(hang.GetChild(3).GetComponent<Rigidbody2D>(), hang.GetChild(4).GetComponent<HingeJoint2D>().connectedBody);
		Assert.True(hang.GetChild(4).GetComponent<Rigidbody2D>().velocity.x > 0f);

		// Crumbling platform: crumbles under the player, falls, comes back.
		GameObject crumb = GameObject.Find("Crumb");
		crumb.SendMessage("OnCollisionEnter2D", new Collision2D(playerBox, Vector2.zero));
		UnityHost.Step(35);
		Assert.Equal(("BackgroundObjects", true), (LayerMask.LayerToName(crumb.layer), crumb.GetComponent<Rigidbody2D>() != null));
		UnityHost.Step(60);
		Assert.Equal(("Ground", false), (LayerMask.LayerToName(crumb.layer), crumb.GetComponent<Rigidbody2D>() != null));

		// A once-trigger fires its targets once (the spawn point toggles off and stays off).
		for (int i = 0; i < 2; i++) GameObject.Find("Once").SendMessage("OnTriggerEnter2D", playerBox);
		Assert.True(Find<CCSpawnPoint>("Spawner").deactivated);

		// A trigger hurts and pushes the player and the enemy in it and fires its target every step: the cage opens.
		GameObject.Find("Every").SendMessage("OnTriggerStay2D", playerBox);
		float foeSpeed = Find<Rigidbody2D>("Foe").velocity.x;
		GameObject.Find("Every").SendMessage("OnTriggerStay2D", Find<BoxCollider2D>("Foe"));
		Assert.Equal((1, 2, 6f), (manager.statsManager.GetPlayerTakenDamage(), Find<CCEnemy>("Foe").lives, Find<Rigidbody2D>("Foe").velocity.x - foeSpeed));
		Transform stones = GameObject.Find("Cage").transform.GetChild(0);
		Assert.All(stones.GetComponentsInChildren<Rigidbody2D>(), b => Assert.False(b.isKinematic));
		stones.GetChild(0).SendMessage("OnCollisionEnter2D", new Collision2D(Find<BoxCollider2D>("Foe"), Vector2.zero));
		UnityHost.Step(110);
		Assert.Null(GameObject.Find("Foe"));
		Transform reloaded = GameObject.Find("Cage").transform.GetChild(0);
		Assert.Equal(("StoneCageTrapStones(Clone)", 3), (reloaded.name, reloaded.childCount));
		Assert.All(reloaded.GetComponentsInChildren<Rigidbody2D>(), b => Assert.True(b.isKinematic));

		// Teleport: the player goes to its target.
		GameObject.Find("Tele").SendMessage("OnTriggerEnter2D", playerBox);
		Assert.Equal(GameObject.Find("TeleTo").transform.position, player.transform.position);

		// A flying spear that meets the player hurts him by its damage.
		float health = player.health;
		GameHarness.Run("touch Spear " + player.name);
		Assert.Equal(health - 3, player.health);
		Assert.DoesNotContain("Exception", log.ToString());
	}

	// The player at a switch fires to use it; its Toggle clip's event activates it and it fires its target after
	// the target's delay; a locked switch takes the matching key; a timed switch ticks and toggles back.
	[Fact]
	public void SwitchesToggleFireTheirTargetsTakeKeysAndToggleBack()
	{
		CCGameManager manager = Play("Sw|Switch|2|9|1|1|targetLift=Lift;targetLiftDelay=500", "Lift|MovablePlatform|4|5|2|1|moveTarget=Top", "Top|Target|4|2|1|1|speed=1",
			"Locked|SwitchPirates|6|9|1|1|locked=true;targetLift=Lift", "Key|KeyPirates|8|9|1|1", "Timed|Switch|10|9|1|1|toggleBackDuration=2");
		CCPlayer player = manager.GetFirstPlayer();
		BoxCollider2D playerBox = player.GetComponent<BoxCollider2D>();
		CCSwitch sw = Find<CCSwitch>("Sw"), locked = Find<CCSwitch>("Locked"), timed = Find<CCSwitch>("Timed");
		CCMovablePlatform lift = Find<CCMovablePlatform>("Lift");

		sw.SendMessage("OnTriggerEnter2D", playerBox);
		Assert.True(sw.transform.Find("Info").gameObject.activeSelf);
		GameHarness.Run("key Q", "frames 20");
		Assert.False(sw.activated);
		UnityHost.Step(10);
		Assert.True(sw.activated && !lift.activated);
		UnityHost.Step(30);
		Assert.True(lift.activated);
		GameHarness.Run("key Q", "frames 30");
		Assert.False(sw.activated);
		sw.SendMessage("OnTriggerExit2D", playerBox);
		Assert.False(sw.transform.Find("Info").gameObject.activeSelf);

		player.transform.position = new Vector3(6.5f, -9f, 0f);
		locked.SendMessage("OnTriggerEnter2D", playerBox);
		Assert.False(locked.transform.Find("Info").gameObject.activeSelf);
		GameHarness.Run("key Q", "frames 30");
		Assert.True(locked.locked && !locked.activated);
		GameObject.Find("Key").SendMessage("OnTriggerEnter2D", playerBox);
		Assert.True(manager.PlayerHasRightKey(CCKey.KeyType.Pirates));
		GameHarness.Run("key Q", "frames 30");
		Assert.False(locked.locked);
		Assert.False(manager.PlayerHasRightKey(CCKey.KeyType.Pirates));
		GameHarness.Run("key Q", "frames 30");
		Assert.True(locked.activated);
		locked.SendMessage("OnTriggerExit2D", playerBox);

		player.transform.position = new Vector3(10.5f, -9f, 0f);
		timed.SendMessage("OnTriggerEnter2D", playerBox);
		GameHarness.Run("key Q", "frames 30");
		AudioSource tick = timed.GetComponent<AudioSource>();
		Assert.True(timed.activated && tick.isPlaying && tick.loop && tick.clip == timed.tickSound);
		UnityHost.Step(60);
		Assert.True(tick.pitch > 1.1f);
		UnityHost.Step(100);
		Assert.False(timed.activated || tick.isPlaying);
		Assert.DoesNotContain("Exception", log.ToString());
	}

	// A trigger sets a platform moving along its targets (speeds, delay), puts the camera on rails, shakes it
	// and toggles a sound; the camera follows the player before; parallax layers scroll; a particle spawner emits.
	[Fact]
	public void PlatformsCameraSoundsParallaxAndParticlesMove()
	{
		CCGameManager manager = Play("Go|Trigger|1|8|3|2|damage=0;once=true;targetP=Plat;targetShake=Shake;targetSnd=Snd", "Plat|MovablePlatform|2|6|2|1|moveTarget=A",
			"A|Target|8|6|1|1|speed=5;delay=0.5;moveTarget=B", "B|Target|8|2|1|1|speed=2", "Shake|CameraEffect|5|9|1|1|effect=shake",
			"Snd|SoundEffect|6|9|1|1|sound=Thunder;looping=true", "Falls|SoundEffect|7|9|1|1|sound=Waterfall;looping=true;delay=0.5;autoPlay=true", "Rails|Trigger|10|8|2|2|damage=0;once=true;targetCam=Cam",
			"Cam|MovableCamera|14|5|1|1|moveTarget=CamEnd;activated=true", "CamEnd|Target|24|5|1|1|speed=2", "Sparks|ParticleSpawner|16|9|1|1");
		CCPlayer player = manager.GetFirstPlayer();
		Transform plat = GameObject.Find("Plat").transform, camera = manager.gameCamera.transform;
		UnityHost.Step(60);
		Assert.Equal(new Vector3(3f, -7f, 0f), plat.position);
		Assert.True(Mathf.Abs(camera.position.x - player.transform.position.x) < 0.1f && camera.position.z == -10f);
		Transform layer = camera.Find("Stoneage01(Clone)/Layer0");
		Vector2 offset = layer.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex");
		Assert.True(layer.parent.GetComponent<EZParallax>().enabled);

		GameObject.Find("Go").SendMessage("OnTriggerEnter2D", player.GetComponent<BoxCollider2D>());
		UnityHost.Step(30);
		Assert.Equal(6f, plat.position.x, 1);
		Assert.NotNull(camera.GetComponent<iTween>());
		AudioSource sound = GameObject.FindObjectsOfType<AudioSource>().Single(a => a.clip != null && a.clip.name == "Thunder");
		Assert.True(sound.isPlaying);
		Assert.Contains(GameObject.FindObjectsOfType<AudioSource>(), a => a.clip != null && a.clip.name == "Waterfall" && a.isPlaying);
		UnityHost.Step(40);
		Assert.Equal(new Vector3(8.5f, -7f, 0f), plat.position);
		UnityHost.Step(120);
		Assert.Equal(new Vector3(8.5f, -3f, 0f), plat.position);
		Assert.True(sound.isPlaying);
		GameObject.Find("Go").SendMessage("OnTriggerEnter2D", player.GetComponent<BoxCollider2D>());
		UnityHost.Step(150);
		Assert.False(sound.isPlaying);

		GameObject.Find("Rails").SendMessage("OnTriggerEnter2D", player.GetComponent<BoxCollider2D>());
		UnityHost.Step(1);
		Transform cam = GameObject.Find("Cam").transform;
		Assert.Equal(new Vector3(cam.position.x, cam.position.y, -10f), camera.position);
		Assert.True(cam.position.x > 15f);
		Assert.NotEqual(offset, layer.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex"));
		Assert.True(manager.poolManager.GetComponentsInChildren<ParticleSystem>(true).Where(p => p.name == "SpawnerParticle").Sum(p => p.playCount) >= 8);
		Assert.DoesNotContain("Exception", log.ToString());
	}

	// The switch's rule (CCSwitch.PlayerUseSwitch): using a switch drops the players no longer at it, so its popup
	// goes once the last player there leaves.
	[Fact]
	public void UsingASwitchDropsPlayersNoLongerAtIt()
	{
		CCGameManager manager = Play("Sw|Switch|2|9|1|1");
		InControl.InputDevice pad = new InControl.InputDevice("Pad", "second player");
		InControl.InputManager.HostAttachDevice(pad);
		pad.HostSetControl(InControl.InputControlType.Action1, 1f);
		UnityHost.Step(2);
		pad.HostSetControl(InControl.InputControlType.Action1, 0f);
		UnityHost.Step(2);
		CCPlayer first = manager.GetFirstPlayer(), second = manager.GetPlayerList()[1];
		GameObject sw = GameObject.Find("Sw");
		sw.SendMessage("OnTriggerEnter2D", first.GetComponent<BoxCollider2D>());
		sw.SendMessage("OnTriggerEnter2D", second.GetComponent<BoxCollider2D>());
		second.transform.position = new Vector3(20f, -9f, 0f);

		GameHarness.Run("key Q", "frames 30");
		Assert.True(sw.GetComponent<CCSwitch>().activated);
		sw.SendMessage("OnTriggerExit2D", first.GetComponent<BoxCollider2D>());
		Assert.False(sw.transform.Find("Info").gameObject.activeSelf);
	}
}
