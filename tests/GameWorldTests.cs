/*
 * Plays the Game scene on small TMX maps written to temporary folders, checking map loading, saved
 * level progress, player spawning and joining, controls, damage and respawn, collectables and
 * object pools. Play resets the host and input, points OBDAVIA_DATA at a folder, loads
 * CCDataManager's saved data from that folder's PlayerPrefs, sets CCStateMachine's map from the
 * given builder and steps the scene. Map writes one map file with both tile data encodings and
 * returns its CCLevelData. Tests that pass one folder to several Play calls see each other's saved
 * progress; the others get a new folder each run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using InControl;
using UnityEngine;
using Xunit;

// The Game scene's world, on maps of the test's own.
public class GameWorldTests : IDisposable
{
	/// <summary>
	/// Resets the host after each test, as Play also does before each run.
	/// </summary>
	public void Dispose() { UnityHost.Reset(); }

	/// <summary>
	/// Static and replaced by each Play with the list CaptureLog returns, so asserts read only the
	/// latest run's lines.
	/// </summary>
	static List<string> log = new List<string>();

	// A fresh run of the program on a data folder that goes into the Game scene with the given level as
	// CCStateMachine's map (as the world map sets it).
	static CCGameManager Play(Func<CCLevelData> level, string folder = null, int frames = 60)
	{
		UnityHost.Reset();
		InputManager.HostReset();
		// A null folder gives a new one; passing the same folder to several Play calls keeps saved
		// progress between them.
		Environment.SetEnvironmentVariable("OBDAVIA_DATA", folder ?? Path.Combine(Path.GetTempPath(), "obdavia-test-" + Guid.NewGuid().ToString("N")));
		Program.Setup();
		// The saved data as a new process reads it (a type initializer does not run again when invoked).
		Dictionary<string, string> saved = JSONObject.Create(PlayerPrefs.GetString("DataJson")).ToDictionary();
		GameHarness.SetSavedData(saved);
		// Called after SetSavedData so the mission and diamond counts come from the data just
		// loaded, which the progress test relies on.
		CCLevelManagerData.UpdateMissions();
		CCLevelManagerData.UpdateDiamonds();
		// The map is built and set before the scene loads, since the Game scene takes it from
		// CCStateMachine.
		CCStateMachine.getInstance().map = level();
		// Capturing before LoadLevel keeps the lines written while the map loads, such as the
		// unknown-field warning the first test checks.
		log = GameHarness.CaptureLog();
		Application.LoadLevel("Game");
		// frames defaults to 60; tests that look before the start delay ends pass fewer.
		UnityHost.Step(frames);
		return CCGameManager.GetInstance();
	}

	// A 20 x 10 map of its own folder (file as a story file, so its progress is kept under that level's hash): a
	// ground row as <tile> elements, a flipped tile in a base64 gzip layer, the tileset image in a subfolder, the
	// ground's collision box and a polygon, the spawn position "Spawn" and the given objects.
	static CCLevelData Map(string file, string properties, string objects = "")
	{
		// Each map gets its own folder, so several tests can write map101.tmx without clashing.
		string folder = Path.Combine(Path.GetTempPath(), "obdavia-map-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(folder, "tiles"));
		// The image goes under tiles/, the path the map's image source names relative to the map
		// file.
		File.Copy(Path.Combine(Application.streamingAssetsPath, "maps", "tilesets", "stoneage.png"), Path.Combine(folder, "tiles", "stoneage.png"));
		// One gid per cell of the 20 x 10 layer; only the first is non-zero: gid 1 with the top
		// bit set, the flip flag of the TMX format.
		uint[] deco = new uint[200];
		deco[0] = 1u | 0x80000000u;
		MemoryStream gz = new MemoryStream();
		// BinaryWriter writes each uint as four little-endian bytes, as TMX base64 data expects;
		// disposing it closes the GZipStream, finishing the gzip data before gz.ToArray is read.
		using (BinaryWriter writer = new BinaryWriter(new GZipStream(gz, CompressionLevel.Optimal)))
			foreach (uint gid in deco) writer.Write(gid);
		// Cells 180 to 199 are the bottom row, so Ground is one row of 20 tiles with empty cells
		// above.
		string tiles = string.Concat(Enumerable.Range(0, 200).Select(i => "<tile gid=\"" + (i >= 180 ? 1 : 0) + "\"/>"));
		// Properties are "name=value" pairs split on ';'; a pair without '=', or an empty string,
		// makes p[1] throw, and text after a second '=' is dropped.
		string props = string.Concat(properties.Split(';').Select(p => p.Split('=')).Select(p => "<property name=\"" + p[0] + "\" value=\"" + p[1] + "\"/>"));
		// The collision box at y 576 spans 1280 x 64 px, 20 x 1 tiles, the BoxCollider2D size the
		// first test looks for.
		File.WriteAllText(Path.Combine(folder, file),
			"<map width=\"20\" height=\"10\" tilewidth=\"64\" tileheight=\"64\"><properties>" + props + "</properties>"
			+ "<tileset firstgid=\"1\" name=\"stoneage\"><image source=\"tiles/stoneage.png\"/></tileset>"
			+ "<layer name=\"Ground\" width=\"20\" height=\"10\"><data>" + tiles + "</data></layer>"
			+ "<layer name=\"Deco\" width=\"20\" height=\"10\"><data encoding=\"base64\" compression=\"gzip\">" + Convert.ToBase64String(gz.ToArray()) + "</data></layer>"
			+ "<objectgroup name=\"Collision\"><object x=\"0\" y=\"576\" width=\"1280\" height=\"64\"/>"
			+ "<object x=\"640\" y=\"512\"><polygon points=\"0,0 64,64 0,64\"/></object></objectgroup>"
			+ "<objectgroup name=\"Objects\"><object name=\"Spawn\" type=\"PlayerSpawnPosition\" x=\"128\" y=\"512\" width=\"64\" height=\"64\"/>" + objects + "</objectgroup></map>");
		// The level id is the three characters after "map": "map101.tmx" gives 101.
		return new CCLevelData(file, folder + "/", int.Parse(file.Substring(3, 3)), "StoneAge");
	}

	/// <summary>
	/// For a level that runs at once: without skipMenu the level starts paused, as the
	/// restart-on-death test shows.
	/// </summary>
	const string Running = "music=MusicStoneage;time=120;skipMenu=true;startDelay=0";

	/// <summary>
	/// One 64 x 64 object at pixel x on y 512, the row above the ground; properties is raw property
	/// XML inserted as is.
	/// </summary>
	static string Object(string name, string type, int x, string properties = "")
	{
		return "<object name=\"" + name + "\" type=\"" + type + "\" x=\"" + x + "\" y=\"512\" width=\"64\" height=\"64\"><properties>" + properties + "</properties></object>";
	}

	static void Touch(string name, CCPlayer player)
	{
		// Sends the message physics would send, with the player's BoxCollider2D as the other
		// collider, then steps one frame so its effects take hold.
		GameObject.Find(name).SendMessage("OnTriggerEnter2D", player.GetComponent<BoxCollider2D>());
		UnityHost.Step();
	}

	static Vector3[] Vertices(string name) { return GameObject.Find(name).GetComponent<MeshFilter>().mesh.vertices; }

	[Fact]
	public void LoadingAMapBuildsTheLevelFromBothDataFormsAndSetsTheGameManager()
	{
		CCGameManager manager = Play(() => Map("map101.tmx", "gameMode=normal;time=42;music=MusicStoneage;ambience=AmbienceStoneage;background=Stoneage01;restartOnDeath=true;skipMenu=true;startDelay=1",
			Object("Coin1", "Coin", 320, "<property name=\"resize\" value=\"2\"/><property name=\"sparkle\" value=\"true\"/><property name=\"target\" value=\"Spawn\"/>")));

		// 20 ground tiles of four vertices each give 80.
		Assert.Equal(80, Vertices("Ground_stoneage_0").Length);
		Vector3[] flipped = Vertices("Deco_stoneage_0");
		Assert.Equal(new Vector3(1f, -1f, 0f), flipped[0]);
		int ground = LayerMask.NameToLayer("Ground");
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<BoxCollider2D>(), c => c.gameObject.layer == ground && c.size == new Vector2(20f, 1f));
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<PolygonCollider2D>(), c => c.gameObject.layer == ground);
		Assert.Equal(3, GameObject.Find("LevelEdge").transform.childCount);

		CCCollectable coin = GameObject.Find("Coin1").GetComponent<CCCollectable>();
		Assert.Equal(new Vector3(5.5f, -9f, 0f), coin.transform.position);
		Assert.Equal(2f, coin.transform.localScale.x);
		// The target property is resolved by name and stored under the "Default" key.
		Assert.Equal("Spawn", coin.targetObjects["Default"].name);
		// An unknown property only logs this warning; the other properties still apply.
		Assert.Contains("!WARNING cannot find field \"sparkle\" in class \"CCCollectable\"", log);

		Assert.Equal(CCGameManager.GameMode.NORMAL, manager.gameMode);
		Assert.True(manager.restartOnDeath && manager.skipMenu);
		Assert.Equal(1f, manager.startDelay);
		// The map's time=42 shows in the first mission's text.
		Assert.Contains("42", manager.missions[0].GetText());
		Assert.Equal("MusicStoneage", manager.GetComponent<AudioSource>().clip.name);
		Assert.Equal("AmbienceStoneage", CCAmbienceManager.Instance.GetComponent<AudioSource>().clip.name);
		Assert.Equal("GameCamera", GameObject.Find("Stoneage01(Clone)").transform.parent.name);
		Assert.Null(GameObject.Find("LoadingOverlay"));
	}

	[Fact]
	public void FinishedLevelsKeepTheirProgressUnderTheirHashAndOpenTheLevelsTheyLock()
	{
		// Levels 101 and 102 are each other's next and previous level, which links the two runs
		// below.
		Assert.Equal(102, CCLevelManagerData.GetLevelById(101).GetNextLevel().GetGlobalId());
		Assert.Equal(101, CCLevelManagerData.GetLevelById(102).GetPreviousLevel().GetGlobalId());
		string folder = Path.Combine(Path.GetTempPath(), "obdavia-test-" + Guid.NewGuid().ToString("N"));
		// Set by the callback that Locked takes, since each check reads the result through it.
		bool locked = false;

		CCGameManager manager = Play(() => Map("map101.tmx", Running, Object("Diamond1", "Diamond", 320)), folder);
		Touch("Diamond1", manager.GetFirstPlayer());
		// Finishing 101 with its diamond leaves 105 locked but marks 102's previous level
		// completed.
		manager.Finish();
		CCLevelManagerData.GetLevelById(105).Locked(l => locked = l);
		Assert.True(locked);
		Assert.True(CCLevelManagerData.GetLevelById(102).IsPreviousLevelCompleted());

		manager = Play(() => Map("map102.tmx", Running), folder);
		// These counts come from level 101's progress saved in the shared folder: three missions
		// and its one diamond, kept under its hash.
		Assert.Equal(3, CCLevelManagerData.GetMissions());
		Assert.Equal(1, CCLevelManagerData.GetCollectedDiamondCount());
		Assert.True(CCDataManager.LoadDiamondCollected(CCLevelManagerData.GetLevelById(101).GetHash()));
		manager.Finish();
		CCLevelManagerData.GetLevelById(105).Locked(l => locked = l);
		// Finishing 102 as well unlocks 105.
		Assert.False(locked);
	}

	[Fact]
	public void StartingALevelSpawnsThePlayersOfTheSavedSlotsOrTheActiveDevicesAfterTheStartDelay()
	{
		string folder = Path.Combine(Path.GetTempPath(), "obdavia-test-" + Guid.NewGuid().ToString("N"));
		// With startDelay=1, 20 frames are too few for a player; after 50 more he has spawned and
		// his controller is stored in slot 0.
		CCGameManager manager = Play(() => Map("map101.tmx", "music=MusicStoneage;time=120;skipMenu=true;startDelay=1"), folder, 20);
		Assert.Empty(manager.playerList);
		Assert.Equal(3, manager.missions.Count);
		UnityHost.Step(50);
		Assert.True(manager.GetFirstPlayer().spawned);
		Assert.NotEqual(string.Empty, CCDataManager.LoadControllerForPlayer(0));

		// Same folder, so the saved slot is found and the player is listed after only 3 frames.
		manager = Play(() => Map("map101.tmx", "music=MusicStoneage;time=120;skipMenu=true;startDelay=1"), folder, 3);
		Assert.Single(manager.playerList);

		// Only the wave mode differs here, and it fixes the camera.
		manager = Play(() => Map("map101.tmx", "music=MusicStoneage;gameMode=wave"));
		Assert.Equal(CCGameManager.GameMode.WAVE, manager.gameMode);
		Assert.True(manager.gameCamera.GetComponent<CCCameraFollow>().fixedPosition);
	}

	[Fact]
	public void AKnownDeviceJoinsWithAButtonAndItsPlayerLeavesWhenItIsDetached()
	{
		CCGameManager manager = Play(() => Map("map101.tmx", Running));
		// Action1 on a newly attached device adds a second player, whose controller is saved in
		// slot 1.
		GameHarness.Run("attach Pad", "press Pad Action1");
		Assert.Equal(new[] { "PlayerSpine-1", "PlayerSpine-2" }, manager.playerList.Select(p => p.name));
		Assert.NotEqual(string.Empty, CCDataManager.LoadControllerForPlayer(1));
		// Each player's feet have the friction of his own state: the first on the ground, the second in the air.
		manager.playerList[1].transform.position += new Vector3(0f, 3f, 0f);
		GameHarness.Run("frames 1");
		Assert.Equal((0.4f, 0f), (manager.playerList[0].GetComponent<CircleCollider2D>().sharedMaterial.friction, manager.playerList[1].GetComponent<CircleCollider2D>().sharedMaterial.friction));

		// After detaching, the player stays for 24 frames and is gone within 10 more; slot 1
		// becomes an empty string while slot 0 keeps its controller.
		GameHarness.Run("detach Pad", "frames 24");
		Assert.Equal(2, manager.playerList.Count);
		GameHarness.Run("frames 10");
		Assert.Single(manager.playerList);
		Assert.NotEqual(string.Empty, CCDataManager.LoadControllerForPlayer(0));
		Assert.Equal(string.Empty, CCDataManager.LoadControllerForPlayer(1));
	}

	[Fact]
	public void AMapWithoutMusicStillStartsWithItsPlayer()
	{
		Assert.NotNull(Play(() => Map("map101.tmx", "time=120;skipMenu=true;startDelay=0")).GetFirstPlayer());
	}

	[Fact]
	public void OnAndroidThePlayerSpawnsOnTheTouchDeviceAndItsButtonsTurnHim()
	{
		// Set before Play so the run starts as on Android; the finally clears it for later tests.
		Environment.SetEnvironmentVariable("OBDAVIA_PLATFORM", "Android");
		try
		{
			CCGameManager manager = Play(() => Map("map101.tmx", Running));
			CCPlayer player = manager.GetFirstPlayer();
			Assert.Equal("TouchDevice", player.inputDevice.Name);
			GameHarness.Run("press Touch DPadLeft 3");
			Assert.False(player.IsFacingRight());
		}
		finally { Environment.SetEnvironmentVariable("OBDAVIA_PLATFORM", null); }
	}

	[Fact]
	public void ControlsJumpFromTheGroundShootMovePickUpAWeaponAndDropThroughAOneWayPlatform()
	{
		CCGameManager manager = Play(() => Map("map101.tmx", Running, Object("Shotgun", "Shotgun", 320) + Object("Platform", "OneWayPlatform", 448)));
		CCPlayer player = manager.GetFirstPlayer();
		Rigidbody2D body = player.GetComponent<Rigidbody2D>();
		Assert.True(player.grounded);

		// Q fires one bullet on the PlayerBullet layer from the weapon's spawn point, moving right
		// as the player faces.
		GameHarness.Run("key Q");
		CCBullet bullet = UnityEngine.Object.FindObjectsOfType<CCBullet>().Single();
		Assert.Equal(LayerMask.NameToLayer("PlayerBullet"), bullet.gameObject.layer);
		Assert.Equal(player.weapon.bulletSpawnPoint.position, bullet.transform.position);
		Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.x > 0f);

		GameHarness.Run("key Space");
		// A ground jump gives 32; lifted 3 units into the air, two more presses reach 60, yet the
		// jump count grows only with the next jump from the ground.
		Assert.Equal(32f, body.velocity.y, 3);
		player.transform.position += new Vector3(0f, 3f, 0f);
		GameHarness.Run("frames 2", "key Space", "key Space");
		Assert.Equal(60f, body.velocity.y, 3);
		Assert.Equal(1, manager.statsManager.GetPlayerJumpCount());
		player.transform.position -= new Vector3(0f, 3f, 0f);
		GameHarness.Run("frames 2", "key Space");
		Assert.Equal(2, manager.statsManager.GetPlayerJumpCount());

		// Zeroed first so the negative x comes from the held arrow alone.
		body.velocity = Vector2.zero;
		GameHarness.Run("hold LeftArrow", "frames 3", "release LeftArrow");
		Assert.False(player.IsFacingRight());
		Assert.True(body.velocity.x < 0f);

		Touch("Shotgun", player);
		Assert.Equal("Shotgun", player.weapon.name);
		Assert.Equal("Shotgun", player.playerSpine.skeletonAnimation.skeleton.GetAttachmentName("guns"));

		CCOneWayPlatform platform = GameObject.Find("Platform").GetComponent<CCOneWayPlatform>();
		// The platform first gets the contact message with the player's CircleCollider2D; holding
		// down then makes physics ignore that pair.
		platform.SendMessage("OnCollisionEnter2D", new Collision2D(player.GetComponent<CircleCollider2D>(), Vector2.zero));
		GameHarness.Run("hold DownArrow");
		Assert.True(Physics2D.GetIgnoreCollision(player.GetComponent<CircleCollider2D>(), platform.GetComponent<BoxCollider2D>()));
		GameHarness.Run("release DownArrow");

		// Falling at x 0.5, by the map's left side, while holding left sets WallSlide.
		player.transform.position = new Vector3(0.5f, -5f, 0f);
		body.velocity = new Vector2(0f, -5f);
		GameHarness.Run("hold LeftArrow", "frames 3");
		Assert.True(player.animator.GetBool("WallSlide"));
		GameHarness.Run("release LeftArrow");
	}

	[Fact]
	public void HitsTakeHealthAFallKillsAndTheDeadPlayerRespawnsAtTheSpawnPosition()
	{
		CCGameManager manager = Play(() => Map("map101.tmx", Running));
		CCPlayer player = manager.GetFirstPlayer();
		CCBullet prefab = Resources.Load<GameObject>("Bullet").GetComponent<CCBullet>();
		// Bullets come from the pool manager and hit through the contact message; two hits leave
		// health 8 while the stats record one damage entry.
		for (int i = 0; i < 2; i++)
		{
			CCBullet bullet = (CCBullet)manager.poolManager.Spawn(prefab, player.transform.position, Quaternion.identity);
			bullet.SendMessage("OnCollisionEnter2D", new Collision2D(player.GetComponent<BoxCollider2D>(), Vector2.zero));
			UnityHost.Step();
		}
		Assert.Equal(8f, player.health);
		Assert.Equal(1, manager.statsManager.GetPlayerTakenDamage());

		// y -11 is below the 10-row map: the fall counts one death, and 60 frames later the player
		// is back at the Spawn position (2.5, -8) with health 9.
		player.transform.position = new Vector3(2.5f, -11f, 0f);
		UnityHost.Step();
		Assert.Equal(1, manager.statsManager.GetPlayerDeathCount());
		Assert.False(player.ready);
		UnityHost.Step(60);
		Assert.True(player.ready && player.spawned);
		Assert.Equal(9f, player.health);
		Assert.Equal(new Vector3(2.5f, -8f, 0f), player.transform.position);
	}

	[Fact]
	public void WithRestartOnDeathTheLevelReloadsAndSkipsTheMenuOnce()
	{
		CCGameManager manager = Play(() => Map("map101.tmx", "music=MusicStoneage;time=120;restartOnDeath=true"));
		Assert.True(manager.paused);
		GameHarness.Run("click ResumeButton", "frames 60");
		CCPlayer player = manager.GetFirstPlayer();
		player.transform.position = new Vector3(2.5f, -11f, 0f);
		// The fall reloads the scene within 40 frames, giving a new manager that is not paused;
		// the skip-menu flag reads false afterwards, so it is used once.
		UnityHost.Step(40);
		CCGameManager reloaded = CCGameManager.GetInstance();
		Assert.NotSame(manager, reloaded);
		UnityHost.Step(60);
		Assert.False(reloaded.paused);
		Assert.True(reloaded.GetFirstPlayer().spawned);
		Assert.False(CCDataManager.LoadSkipMenu());
	}

	[Fact]
	public void CoinsTheDiamondAndKeysReachTheStatsAndTheHudAndASwitchConsumesItsKey()
	{
		CCGameManager manager = Play(() => Map("map101.tmx", Running,
			Object("Coin1", "Coin", 320) + Object("Diamond1", "Diamond", 384) + Object("Key1", "KeyStoneage", 448) + Object("Switch1", "Switch", 512, "<property name=\"locked\" value=\"true\"/>")));
		CCPlayer player = manager.GetFirstPlayer();
		Touch("Coin1", player);
		Touch("Diamond1", player);
		Touch("Key1", player);
		UnityHost.Step();
		Assert.Equal(1, manager.statsManager.GetPlayerCollectedCoins());
		Assert.True(manager.statsManager.GetPlayerCollectedDiamond());
		Assert.True(manager.PlayerHasRightKey(CCKey.KeyType.Stoneage));
		Assert.Null(GameObject.Find("Coin1"));
		// The coin count reaches the HUD as "1" and the key shows in ItemGrid under "Stoneage".
		Assert.Equal("1", GameObject.Find("Coins").GetComponent<TMPro.TextMeshPro>().text);
		Assert.NotNull(GameObject.Find("ItemGrid").transform.Find("Stoneage"));

		// The locked switch is moved onto the player; Q then uses it, taking the key and unlocking
		// it.
		GameObject.Find("Switch1").transform.position = player.transform.position;
		Touch("Switch1", player);
		GameHarness.Run("key Q");
		Assert.False(manager.PlayerHasRightKey(CCKey.KeyType.Stoneage));
		Assert.False(GameObject.Find("Switch1").GetComponent<CCSwitch>().locked);
	}

	[Fact]
	public void BulletsSoundsAndParticlesGoBackToTheirPoolsAndAreReused()
	{
		CCGameManager manager = Play(() => Map("map101.tmx", Running));
		// The pool's only particle starts inactive; the jump takes it out, leaving the pool empty,
		// and it returns within 30 frames.
		Transform jumpParticles = GameObject.Find("ParticleJump-Pool").transform;
		ParticleSystem particle = jumpParticles.GetChild(0).GetComponent<ParticleSystem>();
		Assert.False(particle.gameObject.activeSelf);
		GameHarness.Run("key Space");
		Assert.True(particle.gameObject.activeSelf);
		Assert.Equal(0, jumpParticles.childCount);
		UnityHost.Step(30);
		Assert.Same(jumpParticles, particle.transform.parent);

		GameHarness.Run("key Q");
		CCBullet bullet = UnityEngine.Object.FindObjectsOfType<CCBullet>().Single();
		CCAudioSource shot = UnityEngine.Object.FindObjectsOfType<CCAudioSource>().Single(a => a.GetAudioSource().clip.name == "PistolShoot");
		Collider2D ground = UnityEngine.Object.FindObjectsOfType<BoxCollider2D>().First(c => c.name == "box_collider0");
		// "box_collider0" is the collider built from the map's ground box.
		bullet.SendMessage("OnCollisionEnter2D", new Collision2D(ground, Vector2.zero));
		UnityHost.Step(20);
		// Within 20 frames of hitting the ground the bullet and its shot sound are inactive; the
		// next shot reuses that same bullet.
		Assert.False(bullet.gameObject.activeSelf);
		Assert.False(shot.gameObject.activeSelf);
		GameHarness.Run("key Q");
		Assert.Same(bullet, UnityEngine.Object.FindObjectsOfType<CCBullet>().Single());
		Assert.True(shot.gameObject.activeSelf);
	}
}
