/*
 * Drives the in-game HUD and routes requests to open and close the mission, skin, finish and
 * multiplayer overlays. Every frame, Update reads the first player's health, the collected coins
 * and the elapsed time, or the remaining time in deathmatch, and redraws only the parts that
 * changed. The overlays themselves belong to CCMissionGuiManager and CCMultiplayerGuiManager
 * components on the same object. As the registered listener of the info overlays, this class
 * pauses the game and hides the main HUD before an overlay opens, and resumes both after it
 * closes.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class CCGuiManager : MonoBehaviour, CCInfoOverlayListener {

	public UIPanel loadingOverlay;
	public UIPanel mainOverlay;
	public UIPanel hitOverlay;
	public UIPanel multiplayerHUD;
	public UISprite healthBar;
	public TextMeshPro time;
	public TextMeshPro coins;
	public TextMeshPro coinsMax;
	public CCItemGrid itemGrid;
	public UISprite pauseButton;
	public UISprite restartButton;
	
	private int collectedCoins;
	private float targetWidth;
	/// <summary>
	/// The instance is looked up lazily through GetInstance and then cached; while no tagged object
	/// exists, it stays null and the lookup is repeated on the next call.
	/// </summary>
	private static CCGuiManager instance;
	private CCGameManager gameManager;
	private CCStatsManager statsManager;
	private CCMissionGuiManager missionManager;
	public CCInfoOverlay[] infoOverlayProviders = new CCInfoOverlay[2];
	private CCMultiplayerGuiManager multiplayerManager;

	public CCGuiManager ()
	{
	}

	/// <summary>
	/// Finds the GameObject tagged "_GUI_MANAGER" and returns its CCGuiManager component. It
	/// returns null when no such object exists yet.
	/// </summary>
	public static CCGuiManager GetInstance ()
	{
		if (instance == null) {
			GameObject control = GameObject.FindGameObjectWithTag ("_GUI_MANAGER");
			if (control != null) {
				instance = control.GetComponent<CCGuiManager> ();
			} else {
				instance = null;
			}
		}
		return instance;
	}

	/// <summary>
	/// Subscribes to every overlay provider before anything else, so the Before/After callbacks
	/// reach this class. Every provider slot must be filled in the inspector, because each one is
	/// dereferenced.
	/// </summary>
	void Start ()
	{
		foreach (CCInfoOverlay c in infoOverlayProviders) {
			c.RegisterListener (this);	
		}
		gameManager = CCGameManager.GetInstance();
		statsManager = gameManager.GetStatsManager();
		missionManager = gameObject.GetComponent<CCMissionGuiManager>();
		multiplayerManager = gameObject.GetComponent<CCMultiplayerGuiManager>();

		// Mobile builds hide the multiplayer HUD. Other builds hide the pause and restart buttons
		// instead.
		if (Application.isMobilePlatform) {
            multiplayerHUD.gameObject.SetActive(false);
        }
        else {
           pauseButton.gameObject.SetActive(false);
		   restartButton.gameObject.SetActive(false);
        }

		coins.text = "0";
	}

	public void ShowMaxCoinsCount (CCMissionCoinMin coinMission)
	{
		coinsMax.text = "/" + coinMission.GetCoinCount ();
	}

	public void Reset ()
	{
		mainOverlay.gameObject.SetActive(true);	
		GetItemGrid().ClearGrid();
	}

	public CCItemGrid GetItemGrid()
	{
		return itemGrid;
	}

	/// <summary>
	/// Tweens the health bar only when its target width changes, so a new 0.5 s tween is not
	/// restarted on every frame.
	/// </summary>
	public void Update ()
	{
		CCPlayer player = gameManager.GetFirstPlayer ();
		if (player) {
			healthBar.enabled = player.health > 0;
			// Health is scaled to a width from 0 to 218. A health of 0.5 gives 109, and anything
			// above 1 caps at 218; at zero health the sprite is also disabled.
			float t = Mathf.Clamp(player.health * 218, 0, 218);
			if(t != targetWidth){
				targetWidth = t;
				TweenWidth.Begin (healthBar, 0.5f, (int)this.targetWidth);
			}
		}
		// The coin label is rebuilt only when the stats count differs from the cached value.
		if (collectedCoins != statsManager.GetPlayerCollectedCoins ()) {
			collectedCoins = statsManager.GetPlayerCollectedCoins ();
			coins.text = collectedCoins.ToString ();
		}

		float timeElapsed = statsManager.GetTimeElapsed();
		if(CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.DEATHMATCH){
			timeElapsed = CCGameManager.GetInstance().deathmatchTimeRemain;
		}
		
		
		// Formats the time as minutes:seconds with two-digit seconds, so 125.7 s shows as "2:05".
		// At 100 minutes or more the label is no longer updated and keeps its last text.
		if(((int)(timeElapsed/60)) < 100){
			time.text = ((int)(timeElapsed/60)) + ":" + ((((int)timeElapsed%60) < 10) ? "0" +((int)timeElapsed%60) : ((int)timeElapsed%60).ToString());
		}
	}
	
	/// <summary>
	/// Adds a fresh TweenAlpha that fades from 0 to 1 over 0.3 s. When it finishes, that tween is
	/// removed and a second one fades back to 0, then removes itself, so repeated hits never leave
	/// tweens behind.
	/// </summary>
	public void FadeInAndOutHitOverlay ()
	{
		TweenAlpha fadeIn = hitOverlay.gameObject.AddComponent<TweenAlpha> ();
		fadeIn.from = 0;
		fadeIn.to = 1;
		fadeIn.duration = 0.3f;
		fadeIn.AddOnFinished (() => {
			Destroy (fadeIn);
			TweenAlpha fadeOut = hitOverlay.gameObject.AddComponent<TweenAlpha> ();
			fadeOut.from = 1;
			fadeOut.to = 0;
			fadeOut.duration = 0.3f;
			fadeOut.AddOnFinished(()=> {
				Destroy (fadeOut);
			});
		});
	}
	
	public void ShowLoadingOverlay ()
	{
		this.loadingOverlay.gameObject.SetActive(true);	
	}
	
	public void HideLoadingOverlay ()
	{
		this.loadingOverlay.gameObject.SetActive(false);	
	}
	
	/// <summary>
	/// Pauses directly and hides the HUD before opening the finish tabs, then sets the title to the
	/// leaderboard name.
	/// </summary>
	public void OpenFinishOverlay ()
	{
		StopTime ();
		this.missionManager.finishAndMissionsInfoTabManager.OpenOverlayWithFirstTab ();
		UpdateFinishInfoOverlayTitle ();
	}
	
	public void SelectAdFreeTabOnFinish ()
	{
		this.missionManager.finishAndMissionsInfoTabManager.SelectTab(3);
	}

	void UpdateFinishInfoOverlayTitle ()
	{
		this.missionManager.finishInfoOverlayTitle.text = CCGameManager.GetInstance().GetLeadboardName();
	}
	
	public void CloseFinishOverlay ()
	{
		this.missionManager.finishAndMissionsInfoTabManager.CloseOverlay ();
	}
	
	/// <summary>
	/// When the game manager or the first three missions are not ready yet, this retries every 0.4
	/// s through a coroutine until they are.
	/// </summary>
	public void OpenMissionOverlay ()
	{
		if (gameManager != null && MissionsNotNull ()) {
			this.missionManager.missionsAndSkinsInfoTabManager.OpenOverlayWithFirstTab ();
			UpdateMissionInfoOverlayTitle ();
		} else {
			StartCoroutine (WaitForGameManagerAndMissionsAndTryAgain ());
		}
	}

	public void OpenSkinOverlay ()
	{
		if (gameManager != null && MissionsNotNull ()) {
			this.missionManager.missionsAndSkinsInfoTabManager.OpenOverlayWithSecondTab ();
			UpdateMissionInfoOverlayTitle ();
		} else {
			StartCoroutine (WaitForGameManagerAndMissionsAndTryAgainSkins ());
		}
	}
	
	public void OpenAdsFreeOverlay() {
		missionManager.missionsAndSkinsInfoTabManager.OpenOverlayWithTab(5);
		UpdateMissionInfoOverlayTitle ();	
	}
	
	public void OpenMultiplayerOverlay ()
	{
			this.multiplayerManager.multiplayerSkinInfoTabManager.OpenOverlayWithFirstTab ();
	}
	
	public void CloseMultiplayerOverlay ()
	{
		this.multiplayerManager.multiplayerSkinInfoTabManager.CloseOverlay ();
	}

	public void OpenMultiplayerFinishOverlay ()
	{
		this.multiplayerManager.multiplayerFinishInfoTabManager.OpenOverlayWithFirstTab ();
	}
	
	public void CloseMultiplayerFinishOverlay ()
	{
		this.multiplayerManager.multiplayerFinishInfoTabManager.CloseOverlay ();
	}
	
	public void CloseMissionOverlay ()
	{
		this.missionManager.missionsAndSkinsInfoTabManager.CloseOverlay ();
	}

	IEnumerator WaitForGameManagerAndMissionsAndTryAgain ()
	{
		yield return new WaitForSeconds (0.4f);
		OpenMissionOverlay ();
	}

	IEnumerator WaitForGameManagerAndMissionsAndTryAgainSkins ()
	{
		yield return new WaitForSeconds (0.4f);
		OpenSkinOverlay ();
	}
	
	void UpdateMissionInfoOverlayTitle ()
	{
		this.missionManager.missionInfoOverlayTitle.text = CCGameManager.GetInstance().GetLeadboardName();
	}
	
	/// <summary>
	/// Returns true only when the mission list holds entries 0, 1 and 2 and all are set.
	/// </summary>
	bool MissionsNotNull ()
	{
		if (gameManager.missions.Count < 3) {
			return false;
		}
		return (gameManager.missions [0] != null && gameManager.missions [1] != null && gameManager.missions [2] != null);
	}
	
	/// <summary>
	/// Pauses the game manager and hides the main HUD. ResumeTime undoes both.
	/// </summary>
	void StopTime ()
	{
		CCGameManager.GetInstance ().Pause ();	
		this.mainOverlay.gameObject.SetActive(false);
	}
	
	void ResumeTime ()
	{
		CCGameManager.GetInstance ().Resume ();	
		this.mainOverlay.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Opening any registered overlay pauses the game. AfterClosingOverlay resumes it, and the
	/// other two callbacks do nothing.
	/// </summary>
	public void BeforeOpeningOverlay ()
	{
		StopTime ();
	}
	
	public void AfterOpeningOverlay ()
	{
	}
	
	public void BeforeClosingOverlay ()
	{
	}
	
	public void AfterClosingOverlay ()
	{
		ResumeTime ();	
	}
}
