/*
 * Backs the start menu. Start clears the stored controller-per-player assignments, registers this
 * class as the listener of every info overlay, applies the saved sound and music volumes, hides
 * the exit button on consoles and tells the ads manager the app has started. The remaining methods
 * open external pages or social UIs, quit, or open and close the settings, workshop and
 * multiplayer panels. Through the listener callbacks, the main menu is hidden once an overlay has
 * opened and shown again when one closes.
 */
using UnityEngine;
using Vectrosity;

public class CCStartMenuManager : MonoBehaviour, CCInfoOverlayListener
{
    
	
	public CCInfoOverlay[] infoOverlayProviders;
	public CCUnityAdsManager unityAdsManager;
	public GameObject mainMenu;
	public GameObject exitButton;
	public CCInfoTabManager optionPanel;
	public CCInfoTabManager multiplayerPanel;
	public CCInfoTabManager workshopPanel;
    public CCResolutionSettings resolutionSettings;
	
	void Awake(){
		
	}
	
	void Start ()
	{
		CCDataManager.ClearControllerForPlayer();
		foreach (CCInfoOverlay c in infoOverlayProviders)
		{
			c.RegisterListener (this);	
		}
		
		// Saved volumes are pushed to SoundManager here, before any menu music or effects play.
		float soundVolume = CCDataManager.LoadSoundVolumeSettings();
		float musicVolume = CCDataManager.LoadMusicVolumeSettings();
		
		SoundManager.SetVolumeSFX(soundVolume);
		SoundManager.SetVolumeMusic(musicVolume);
		
		if(Application.isConsolePlatform){
			exitButton.SetActive(false);
		}
		
		unityAdsManager.AppStarted();
	}
	
	public void OpenFacebook(){
		Application.OpenURL("https://www.facebook.com/ExampleGameApp");
	}
	
	public void OpenTwitter(){
		Application.OpenURL("https://twitter.com/examplegameapp");
	}
	
	public void OpenGreenlight(){
		Application.OpenURL("http://steamcommunity.com/sharedfiles/filedetails/?id=000000000");
	}
	
	public void OpenWorkshopHelp(){
		Application.OpenURL("http://workshop.game.example/");
	}
	
	/// <summary>
	/// The achievements and leaderboards UIs come from whatever SocialManager.socialFeatures
	/// provides.
	/// </summary>
	public void ShowAchievementUi()
	{
		SocialManager.socialFeatures.getAchievements().OpenAchievementsUi();
	}
	
	public void ShowLeaderboardstUi()
	{
		SocialManager.socialFeatures.getLeaderBoard().OpenLeaderboardUi();
	}
    
	public void ExitGame()
	{
		Application.Quit ();
    }

	public void ExitGameWorkaround()
	{
		Application.Quit ();
	}
	
	public void OpenMultiplayer ()
	{
		multiplayerPanel.OpenOverlayWithFirstTab ();
	}

	public void CloseMultiplayer()
	{
		multiplayerPanel.CloseOverlay ();
	}
	
	public void OpenWorkshop(){
		workshopPanel.OpenOverlayWithFirstTab ();
	}
	
	public void CloseWorkshop(){
		workshopPanel.CloseOverlay ();
	}
	
	public void OpenSettings(){
		optionPanel.OpenOverlayWithFirstTab ();
	}
	
	/// <summary>
	/// The chosen resolution is saved and submitted only after the settings panel has closed.
	/// </summary>
	public void CloseSettings(){
		optionPanel.CloseOverlay ();
        resolutionSettings.SaveAndSubmitResolution();
	}
	
	public void BeforeOpeningOverlay ()
	{
	}
	
	public void AfterOpeningOverlay ()
	{
		// Sends "SubmitMasking" to the multiplayer panel and all its children; objects without
		// that method are ignored.
		multiplayerPanel.BroadcastMessage("SubmitMasking", SendMessageOptions.DontRequireReceiver);
		mainMenu.SetActive(false);
	}
	
	/// <summary>
	/// The main menu is shown both before and after an overlay closes.
	/// </summary>
	public void BeforeClosingOverlay ()
	{
		mainMenu.SetActive(true);
	}
	
	public void AfterClosingOverlay ()
	{
		mainMenu.SetActive(true);
	}
}
