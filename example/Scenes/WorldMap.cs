/*
 * Builds the world map scene: an orthographic camera and a background sprite, the UI root, the
 * world map manager with one node per level along a zigzag path, the marker with its skeleton, and
 * a camera that follows the marker inside the background's bounds. The manager and the marker stay
 * inactive until their fields are filled, and the manager is switched on last, after the world
 * select, counters, buy button and info overlay exist. Button clicks are EventDelegates that name
 * methods on the world select, the manager or the ad-free controller.
 */
using UnityEngine;
using TMPro;

public static partial class Scenes
{
	// The world map: the manager with one node per story level (101-134) along a path, the marker, the camera that
	// follows it, the world select counters and buttons, the buy button and the info overlay with the ad-free tab.
	static void BuildWorldMap()
	{
		AddTransitionManager();
		AddInControl();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		// At z -10 the camera looks at the sprites at z 0.
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>().orthographic = true;
		SpriteRenderer background = Child(null, "Background").AddComponent<SpriteRenderer>();
		// The background spans 8000 by 2000 with its pivot in the centre; the follow camera takes
		// it as its bounds.
		background.sprite = Sprite.Create(null, new Rect(0, 0, 8000, 2000), new Vector2(0.5f, 0.5f));

		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();

		GameObject managerGo = new GameObject("_WORLD_MAP_MANAGER");
		// The manager stays off while its sounds and the 34 nodes are added beneath it, until the
		// end of this method.
		managerGo.SetActive(false);
		CCWorldMapManager manager = managerGo.AddComponent<CCWorldMapManager>();
		manager.moveSFX = Child(managerGo, "MoveSFX").AddComponent<AudioSource>();
		manager.lockedSFX = Child(managerGo, "LockedSFX").AddComponent<AudioSource>();
		manager.startSFX = Child(managerGo, "StartSFX").AddComponent<AudioSource>();
		// Both materials use the same shader and differ only by name; every node shares these two
		// instances.
		Material lineOn = new Material(Shader.Find("Sprites/Default")) { name = "LineActivated" };
		Material lineOff = new Material(Shader.Find("Sprites/Default")) { name = "LineDeactivated" };
		// With i from 0 to 33, ids run 101 to 134 and x runs 2i - 33, from -33 to 33; y alternates
		// 0 and 1, giving a zigzag.
		for (int i = 0; i < 34; i++)
			WorldMapNode(managerGo, 101 + i, new Vector3(i * 2f - 33f, i % 2, 0), lineOn, lineOff);

		GameObject marker = Child(null, "WorldMapPlayer");
		// Inactive while the skeleton is built, so its components start with the data in place.
		marker.SetActive(false);
		manager.player = marker.AddComponent<CCWorldMapPlayer>();
		manager.player.spine = Child(marker, "Spine").AddComponent<SkeletonAnimation>();
		// The skeleton data is built in code with Walk and Idle animations and one skin per name
		// in Prefabs.SkinNames.
		Spine.SkeletonData data = new Spine.SkeletonData();
		data.Animations.Add(new Spine.Animation("Walk", 1f));
		data.Animations.Add(new Spine.Animation("Idle", 1f));
		foreach (string skin in Prefabs.SkinNames) data.Skins.Add(new Spine.Skin(skin));
		manager.player.spine.skeletonDataAsset = new Spine.Unity.SkeletonDataAsset(data);
		manager.player.spine.loop = true;
		// Initialize must follow setting skeletonDataAsset, since it reads that asset.
		manager.player.spine.Initialize(true);
		marker.SetActive(true);

		CCWorldMapCamera follow = cam.AddComponent<CCWorldMapCamera>();
		follow.target = marker.transform;
		follow.spriteBounds = background;

		// World select: stone age counters and the episode buttons; the collected stars and diamonds.
		GameObject select = Child(root, "WorldSelect");
		select.SetActive(false);
		CCWorldSelectManager worldSelect = select.AddComponent<CCWorldSelectManager>();
		worldSelect.stoneAgeDiamonds = Child(select, "StoneAgeDiamonds").AddComponent<TextMeshPro>();
		worldSelect.stoneAgeMissions = Child(select, "StoneAgeMissions").AddComponent<TextMeshPro>();
		// Each button's name is also the method it calls on worldSelect; renaming a method means
		// changing the string here.
		foreach (string method in new[] { "SelectCustom", "SelectSkin", "SelectStory", "SelectStoneAge", "SelectPirates", "SelectFuture" })
			GuiButton(select, method, new EventDelegate(worldSelect, method));
		select.SetActive(true);
		GameObject stars = Child(root, "CollectedStars");
		stars.SetActive(false);
		// The counter and the TextMeshPro it writes to share one object.
		stars.AddComponent<CCCollectedStars>().label = stars.AddComponent<TextMeshPro>();
		stars.SetActive(true);
		GameObject diamonds = Child(root, "CollectedDiamonds");
		diamonds.SetActive(false);
		diamonds.AddComponent<CCCollectedDiamonds>().label = diamonds.AddComponent<TextMeshPro>();
		diamonds.SetActive(true);

		// Besides adding the button, this sets manager.buyButton.
		AddWorldMapBuyButton(root, manager);
		UIPanel[] tabs;
		GameObject buttons;
		manager.infoTabManager = GuiOverlay(root, "InfoOverlay", out tabs, out buttons, "Ad-Free");
		manager.removeAdsPanel = tabs[0];
		// The ad-free controller sits on the tab itself, and its buy button is made with GuiButton
		// rather than a bare UIButton.
		CCAdfreePanelController adFree = tabs[0].gameObject.AddComponent<CCAdfreePanelController>();
		adFree.buyPanel = Child(tabs[0].gameObject, "BuyPanel");
		GuiButton(adFree.buyPanel, "BuyAdfreeButton", new EventDelegate(adFree, "buyAdFree"));
		adFree.thankYouPanel = Child(tabs[0].gameObject, "ThankYouPanel");
		adFree.thankYouPanel.SetActive(false);
		managerGo.SetActive(true);
	}

	// One level node: its sprite, three stars, the diamond, the number, and the lock badge with the counts it needs.
	static void WorldMapNode(GameObject parent, int id, Vector3 position, Material lineOn, Material lineOff)
	{
		GameObject go = Child(parent, "Level" + id);
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>();
		CCWorldMapItem item = go.AddComponent<CCWorldMapItem>();
		item.id = id;
		// index counts from 1: id 101 gives 1, id 134 gives 34.
		item.index = id - 100;
		// Only left and right move along the path; up and down do nothing.
		item.pressLeft = CCWorldMapItem.Action.PREVIOUS;
		item.pressRight = CCWorldMapItem.Action.NEXT;
		item.pressUp = item.pressDown = CCWorldMapItem.Action.NONE;
		item.lineMaterialActivated = lineOn;
		item.lineMaterialDeactivated = lineOff;
		item.mapOpen = Prefabs.GuiSprite("MapOpen");
		item.mapActivated = Prefabs.GuiSprite("MapActivated");
		item.mapDeactivated = Prefabs.GuiSprite("MapDeactivated");
		item.mapLocked = Prefabs.GuiSprite("MapLocked");
		item.starActivated = Prefabs.GuiSprite("StarActivated");
		item.starDeactivated = Prefabs.GuiSprite("StarDeactivated");
		item.diamondActivated = Prefabs.GuiSprite("DiamondActivated");
		item.diamondDeactivated = Prefabs.GuiSprite("DiamondDeactivated");
		item.mapSpriteRenderer = go.AddComponent<SpriteRenderer>();
		// All three stars start with the deactivated sprite.
		item.starsSpriteRenderer = new SpriteRenderer[3];
		for (int i = 0; i < 3; i++)
		{
			item.starsSpriteRenderer[i] = Child(go, "Star" + (i + 1)).AddComponent<SpriteRenderer>();
			item.starsSpriteRenderer[i].sprite = item.starDeactivated;
		}
		item.diamondSpriteRenderer = Child(go, "Diamond").AddComponent<SpriteRenderer>();
		item.diamondSpriteRenderer.sprite = item.diamondDeactivated;
		item.number = Child(go, "Number").AddComponent<TextMeshPro>();
		item.locked = Child(go, "Locked");
		item.requiredMissions = Child(item.locked, "RequiredMissions").AddComponent<TextMeshPro>();
		item.requiredDiamonds = Child(item.locked, "RequiredDiamonds").AddComponent<TextMeshPro>();
		// The lock badge and its two counts start hidden.
		item.locked.SetActive(false);
		go.SetActive(true);
	}
}
