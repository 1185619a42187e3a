/*
 * Builds the level in the scene. LoadMap clears old children, reads the state machine's chosen map
 * XML asynchronously, and applies the map's settings to the game manager. It then loads tilesets,
 * waits for their textures, and only then builds layers, objects and level edges before starting
 * the map. InitializeObject turns each map object into a prefab instance. With refreshMapOnChange
 * set, the scene reloads when the map file changes.
 */
using UnityEngine;

public class CCTileMap : MonoBehaviour
{
	public bool refreshMapOnChange = false;
	public Texture2D[] tilesets;
	public GameObject objectLayer;
	public Material baseTileMaterial;
	public CCMap map;

	CCStateMachine stateMachine { get { return CCStateMachine.getInstance(); } }
	
	/// <summary>
	/// Drops the references to tileset textures and materials; the list counts stay the same and
	/// the entries become null.
	/// </summary>
	void OnDisable()
	{
		if (this.map != null)
		{
			if (this.map.tilesets != null)
			{
				if (this.map.tilesets.Count > 0)
				{
					for (int i = 0; i < this.map.tilesets.Count; i++)
					{
						this.map.tilesets[i].texture = null;
					}
				}
			}
			
			if (this.map.materials != null)
			{
				if (this.map.materials.Count > 0)
				{
					for (int i = 0; i < this.map.materials.Count; i++)
					{
						this.map.materials[i] = null;
					}
				}
			}
		}
	}
	
	public void Start()
	{
		LoadMap();
		// The IsInvoking check keeps a repeated Start call from adding a second once-per-second
		// poll.
		if (refreshMapOnChange && !IsInvoking("CheckRefreshMap"))
		{
			InvokeRepeating("CheckRefreshMap", 0, 1);
		}
	}
	public void Clear()
	{
		int len = transform.childCount;
		// Walks backwards because DestroyImmediate removes the child at once, which shifts the
		// indices of later children.
		for (int i = len - 1; i >= 0; i--)
		{
			GameObject o = transform.GetChild(i).gameObject;
			DestroyImmediate(o);
		}
	}

	public void LoadMap()
	{
		CCGameManager.GetInstance().ccInputManager.CustomDisable();
		// Detached first so that Clear, which destroys every child of this object, cannot take the
		// player with it.
		if (CCGameManager.GetInstance().GetFirstPlayer())
		{
			CCGameManager.GetInstance().GetFirstPlayer().transform.parent = null;
		}
		Clear();
		CCGameManager.GetInstance().LoadingMap();
		CCPoolManager poolManager = CCGameManager.GetInstance().poolManager;

		StartCoroutine(CCMap.CreateFromXML(this.stateMachine.map.GetFile(), this.stateMachine.map.getXmlPath(), delegate(CCMap map)
		{
			// A map that cannot be had leads back to the level select.
			if (map == null)
			{
				TransitionManager.GetInstance().LoadLevelSelect();
				return;
			}
			this.map = map;
			this.map.parent = transform;
			this.map.baseTileMaterial = this.baseTileMaterial;
			this.map.Load();
			this.map.LoadMeta();
			
			// set custom map
			this.map.customMap = this.stateMachine.map.customMap;
			
			// set ambience
			CCAmbienceManager.Instance.SetAmbience(this.map.ambience);
			
			// set start delay
			CCGameManager.GetInstance().SetStartDelay(this.map.startDelay);
			
			// set skip menu mode
			CCGameManager.GetInstance().SetSkipMenu(this.map.skipMenu);
			
			// set game mode
			CCGameManager.GetInstance().SetGameMode(this.map.gameMode);
			
			// set player respawn mode
			CCGameManager.GetInstance().restartOnDeath = this.map.restartOnDeath;
			
			// set parallax
			CCGameManager.GetInstance().SetParallax(this.map.background);

			this.map.LoadTilesets(this.map.getXmlPath());

			//Waits until our tilemap texture has been created before proceeding.
			StartCoroutine(this.map.LoadTilesetTextures(
				delegate
				{
					// Layer meshes read tileset texture sizes to compute UVs, so layers can only
					// be built inside this callback, after the textures have loaded.
					this.map.LoadLayers();
					
					this.map.LoadObjectsGroups(InitializeObject, poolManager);

					this.map.LoadLevelEdges();

					objectLayer = GameObject.FindGameObjectWithTag("ObjectLayer");

					CCGameManager.GetInstance().StartMap();
				}, this));
		}));
	}

	public void InitializeObject(CCMapObject mapObject, CCPoolManager poolManager)
	{
		// Objects with an empty type are skipped, and a missing prefab logs a warning and is
		// skipped too.
		if (mapObject.type != string.Empty)
		{
			GameObject prefab = CCResources.Load(mapObject.type) as GameObject;
			if (prefab == null)
			{
				Debug.LogWarning("!ERROR! TileMap cannot find:" + mapObject.name + " [" + mapObject.type + "]");
				return;
			}
			GameObject copy = Instantiate(prefab);
			copy.transform.parent = poolManager.getDefaultPoolObjectParent();
			if (mapObject.name == string.Empty)
			{
				copy.name = mapObject.type;
			}
			else
			{
				copy.name = mapObject.name;
			}
			// Setup receives the map data before Ready is called; prefabs without a CCObject are
			// left as instantiated.
			CCObject objectComponent = copy.GetComponent<CCObject>();
			if (objectComponent != null)
			{
				objectComponent.Setup(mapObject);
				objectComponent.Ready();
			}
		}
	}
	
	public void CheckRefreshMap()
	{
		if (map != null && map.FileChanged())
		{
			// Reloads the whole current scene, so Start runs LoadMap again with the changed file.
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
