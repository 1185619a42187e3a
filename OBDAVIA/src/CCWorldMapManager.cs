/*
 * Runs the level-select map. It collects every CCWorldMapItem below it, puts the marker on the
 * last selected level, draws the links, and hides the buy button once the store reports the
 * ad-free purchase. The marker only ever walks to a neighbouring level via iTween, and walkEnabled
 * blocks new moves while a tween runs. Keyboard and gamepad moves use GoToMap and GoToMapDone and
 * stop at the adjacent level. Mouse clicks use MoveToMap and GoToMapUntil, which keep stepping by
 * comparing ids until activeMap equals targetMap, then start that level.
 */
using System;
using UnityEngine;
using InControl;

public class CCWorldMapManager : MonoBehaviour {
    /// <summary>
    /// Static, so it is shared by all instances; Start wires its delegates and OnDestroy removes
    /// them.
    /// </summary>
    private static CCInAppPurchases inAppPurchases = new CCGooglePlayInAppPurchases();
    public CCInfoTabManager infoTabManager;
    /// <summary>
    /// Set in Start before the lines are drawn, because DrawLine and the items' mouse handlers
    /// reach the manager through it.
    /// </summary>
    public static CCWorldMapManager instance;
    CCWorldMapItem[] maps;
    /// <summary>
    /// Switched to the destination when a tween starts, not when it ends; targetMap holds the end
    /// of a multi-step walk.
    /// </summary>
    CCWorldMapItem activeMap;
    CCWorldMapItem targetMap;
    public CCWorldMapPlayer player;

    public AudioSource moveSFX;
    public AudioSource lockedSFX;
    public AudioSource startSFX;

    CCPlayerActions keyboardActions;
    CCPlayerActions gamepadActions;
	/// <summary>
	/// False while the marker tween runs; both move methods ignore calls until the arrival callback
	/// sets it again.
	/// </summary>
	bool walkEnabled = true;

    public UISprite buyButton;

    public UIPanel removeAdsPanel;

    void Start () 
    {
        InitActionSets();
		instance = this;
        maps = GetComponentsInChildren<CCWorldMapItem>();


		walkEnabled = true;

        // Falls back to the first child item when the last selected level has no node, so maps
        // must not be empty.
        CCWorldMapItem mapItem =  FindMapItem(CCLevelManagerData.GetLastSelectedLevel());
        if (mapItem != null)
        {
            activeMap = mapItem;
            targetMap = mapItem;
        }else{
            activeMap = maps[0];
            targetMap = maps[0];
        }

		activeMap.Load();
    	// Speed 1000 makes the first tween nearly instant. Since activeMap already equals the
    	// item, arrival activates it without walking further.
    	GoToMap(activeMap, 1000);
        
		for (int i = 0; i < maps.Length; i++)
        {
            maps[i].DrawLine();
        }

        inAppPurchases.InitDelegates();
        inAppPurchases.isAdFree(delegate(bool fullVersion) {
            if (fullVersion){
                buyButton.gameObject.SetActive(false);
            }
        });

    }


	void OnDestroy() {
		inAppPurchases.RemoveDelegates();
	}

    /// <summary>
    /// True only in the editor while H is held. It lets walking and starting skip the predecessor,
    /// lock and purchase checks.
    /// </summary>
    bool unlock;
    void Update ()
    {
        TranslateInput();

		// unlock
        if (Application.isEditor)
        {
			unlock = Input.GetKey(KeyCode.H);

            if (Input.GetKey(KeyCode.I))
            {
                unlockAllLevels();
            }
        }
    }

    /// <summary>
    /// Marks every level, its three missions and its diamond as achieved in saved data, by hash.
    /// Nodes already on screen keep their look, since they read data only in Start.
    /// </summary>
    public void unlockAllLevels()
    {
        foreach (CCWorldMapItem item in maps)
		{
			string hash = item.levelData.GetHash();
			CCDataManager.SaveMapComplete(hash);
			CCDataManager.SaveMissionComplete(hash, 0);
			CCDataManager.SaveMissionComplete(hash, 1);
			CCDataManager.SaveMissionComplete(hash, 2);
			CCDataManager.SaveDiamondCollected(hash);
		}
    }


    /// <summary>
    /// The active item's press fields map each direction to an action, so each node decides which
    /// direction leads forward.
    /// </summary>
    public void HandleAction(CCWorldMapItem.Action action){

        if (action == CCWorldMapItem.Action.NEXT){
            GoToMap(NextMapItem(), 10);
        }else if(action == CCWorldMapItem.Action.PREVIOUS){
            GoToMap(PreviousMapItem(), 10);
        }
        
        
    }

    
    CCLevelData NextMap()
    {
        CCLevelData current = CCLevelManagerData.GetLevelById(activeMap.id);
        return current.GetNextLevel();
    }

    CCWorldMapItem NextMapItem()
    {
        return FindMapItem(NextMap());
    }
    
    

    CCLevelData PreviousMap()
    {
        CCLevelData current = CCLevelManagerData.GetLevelById(activeMap.id);
        return current.GetPreviousLevel();
    }
    CCWorldMapItem PreviousMapItem()
    {
        return FindMapItem(PreviousMap());
    }

    /// <summary>
    /// Returns null for null input or for a level without a node, and the move methods then do
    /// nothing.
    /// </summary>
    public CCWorldMapItem FindMapItem(CCLevelData levelData)
    {
        if (levelData == null)
        {
            return null;
        }
        for (int i = 0; i < maps.Length; i++)
        {
            if (maps[i].id == levelData.GetGlobalId())
            {
                return maps[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Example: from id 3 with target 5 it walks to the next level, because ids are assumed to rise
    /// along next-level order.
    /// </summary>
    void MoveOneStepToTarget()
    {
		// stopped
		if (activeMap.id == targetMap.id){
			return;
        }
        	
		if (activeMap.id < targetMap.id){
			MoveToMapItem(NextMapItem(), 10);
		}else{
			MoveToMapItem(PreviousMapItem(), 10);
		}
  	}

	public void GoToMap(CCWorldMapItem mapItem, float speed = 10){
		// A direction with no level keeps the walk's target.
		if (mapItem != null) {
			targetMap = mapItem;
		}

		MoveToMapItem(mapItem, speed);
	}


	/// <summary>
	/// Moves only when the destination's predecessor is completed, or unlock is held, and no walk
	/// is running. The origin is deactivated at once, and the destination is activated in
	/// GoToMapDone.
	/// </summary>
	void MoveToMapItem(CCWorldMapItem mapItem, float speed = 10){
        if (mapItem != null && mapItem.levelData != null) {
			if (mapItem.levelData.IsPreviousLevelCompleted() || unlock){

				if (walkEnabled)
				{
					walkEnabled = false;
					activeMap.Deactive();
					activeMap = mapItem;

					
					moveSFX.Play();
					
					// iTween calls GoToMapDone on this object by name when the linear tween ends,
					// so renaming that method silently stops the callback.
					iTween.MoveTo(player.gameObject, iTween.Hash(
						"position", mapItem.transform.position,
						"speed", speed,
						"easetype", "linear",
				
						"onCompleteTarget", gameObject,
						"onComplete", "GoToMapDone")
					);

				}
				
			}
        }
    }

	/// <summary>
	/// walkEnabled is still false during MoveOneStepToTarget, so that call cannot start another
	/// tween.
	/// </summary>
	public void GoToMapDone()
	{
		activeMap.Active();
      	MoveOneStepToTarget();
		walkEnabled = true;
	}


	/// <summary>
	/// Same guards as MoveToMapItem, but arrival calls GoToMapUntil, which keeps stepping and then
	/// starts the level.
	/// </summary>
	void MoveToMapItemUntil(CCWorldMapItem mapItem, float speed = 10){
        if (mapItem != null && mapItem.levelData != null) {
			if (mapItem.levelData.IsPreviousLevelCompleted() || unlock){

				if (walkEnabled)
				{
					walkEnabled = false;
					activeMap.Deactive();
					activeMap = mapItem;

					
					moveSFX.Play();
					
					iTween.MoveTo(player.gameObject, iTween.Hash(
						"position", mapItem.transform.position,
						"speed", speed,
						"easetype", "linear",
				
						"onCompleteTarget", gameObject,
						"onComplete", "GoToMapUntil")
					);

				}
				
			}
        }
    }

    

	void StartActiveMap(){
		StartMap(activeMap);
	}

    public void buyGame()
    {
       inAppPurchases.buyAdFree();
    }


    /// <summary>
    /// A missing panel also returns false, which blocks clicks and level starts.
    /// </summary>
    public bool playerIsAllowedToMove(){
        if (removeAdsPanel != null && !removeAdsPanel.gameObject.activeInHierarchy){
            return true;
        }else {
           return false;
        }
    }

    /// <summary>
    /// With unlock held the level loads at once. Otherwise an unreached level plays the locked
    /// sound. A locked level plays it too, and opens the info overlay's first tab if it needs
    /// buying. An open level is stored in the state machine before the game scene loads.
    /// </summary>
    public void StartMap(CCWorldMapItem mapItem){
        if (playerIsAllowedToMove()){

    		CCLevelData map = CCLevelManagerData.GetLevelById(mapItem.id);

			if (map != null)
			{
				if (unlock){
					startSFX.Play();
					CCStateMachine.getInstance().map = map;
					TransitionManager.GetInstance().LoadGame();
				}else {
					if (map.IsPreviousLevelCompleted())
						{
							map.Locked(delegate(bool locked) {
								if (locked)
								{
									map.NeedsToBeBought(delegate(bool result) {
										lockedSFX.Play();
										if (result) {
                                            infoTabManager.OpenOverlayWithFirstTab();
										}
									});
								}else{
									startSFX.Play();
									CCStateMachine.getInstance().map = map;
									TransitionManager.GetInstance().LoadGame();
								}
							});	
						}else {
							lockedSFX.Play();
						}
				}
				
			}else{
				Debug.Log("MAP NOT FOUND:" + activeMap.id);
				
			}

        }else {
			Debug.Log("Remove ADS has focus");
        }

    }

    /// <summary>
    /// Clicking the node under the marker starts that level; clicking another node makes it the
    /// target and begins the stepwise walk.
    /// </summary>
    public void MoveToMap(CCWorldMapItem mapItem){
        if (activeMap.id == mapItem.id) {
            StartActiveMap();
        }else{
            targetMap = mapItem;
            MoveOneStepToTargetUntil();
        }
    }


	void MoveOneStepToTargetUntil()
    {
       // active
		if (activeMap.id == targetMap.id){
			StartActiveMap();
			return;
		}
        	
		if (activeMap.id < targetMap.id){
			MoveToMapItemUntil(NextMapItem(), 10);
		}else{
			MoveToMapItemUntil(PreviousMapItem(), 10);
		}
    }

	/// <summary>
	/// Re-enables walking before stepping, so the next MoveToMapItemUntil can run.
	/// </summary>
	public void GoToMapUntil(){
		walkEnabled = true;
		activeMap.Active();
      	MoveOneStepToTargetUntil();
	}
    

    void InitActionSets()
	{
		keyboardActions = new CCPlayerActions( null, true  );
		gamepadActions = new CCPlayerActions( null, false );

		LoadCurrentBindings();
    }


    void LoadCurrentBindings()
	{
		keyboardActions.LoadBindingsFromPlayerPrefs();
		gamepadActions.LoadBindingsFromPlayerPrefs();
	}

    /// <summary>
    /// Bindings are reloaded from PlayerPrefs every frame, so changes saved there apply here
    /// without a restart.
    /// </summary>
    void TranslateInput(){

        // load current bindings
        LoadCurrentBindings();

        // handle common inputs with mouse and game pad
        if (keyboardActions.menu.WasPressed || keyboardActions.back.WasPressed  || gamepadActions.menu.WasPressed || gamepadActions.back.WasPressed
        )
        {
            TransitionManager.GetInstance().LoadStartMenu();
        }

        if (!keyboardActions.tabLeft.WasPressed && gamepadActions.tabLeft.WasPressed)
        {
        }

        if (!keyboardActions.tabRight.WasPressed && gamepadActions.tabRight.WasPressed)
        {
        }

        // Jump, fire and Return all start the level under the marker.
        if (keyboardActions.jump.WasPressed  || keyboardActions.fire.WasPressed  || gamepadActions.jump.WasPressed  || gamepadActions.fire.WasPressed )
        {
			StartActiveMap();
        }

		if (keyboardActions.move)
		{
			MoveTwoAxis(keyboardActions.move);
		}
		

		if (gamepadActions.move)
		{
			MoveTwoAxis(gamepadActions.move);
		}

		if ( Input.GetKeyDown(KeyCode.Return) )
		{
				StartActiveMap();
		}
    }


	/// <summary>
	/// A direction counts only if one axis exceeds 0.5 while the other stays below it. For example,
	/// X 0.8 with Y 0.2 uses pressRight, while X 0.7 with Y 0.7 does nothing. A held stick is
	/// checked every frame, but walkEnabled blocks a new move until the current one arrives.
	/// </summary>
	void MoveTwoAxis(InControl.PlayerTwoAxisAction move)
	{
			float absX = Math.Abs(move.X );			
			float absY = Math.Abs(move.Y);

			if (absX < 0.5f && absY > 0.5f)
			{
				if (move.Y > 0)
				{
					HandleAction(activeMap.pressUp);
				}

				if (move.Y < 0)
				{
					HandleAction(activeMap.pressDown);
				}

			}

			if (absY < 0.5f && absX > 0.5f)
			{
				if (move.X > 0)
				{
					HandleAction(activeMap.pressRight);
				}
				if (move.X < 0)
				{
					HandleAction(activeMap.pressLeft);
				}
			}

		}

}
