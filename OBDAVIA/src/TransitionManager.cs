/*
 * Moves between scenes behind a fade. A Load method names a scene, and TransitionToScene stops
 * sound effects, attaches a callback to the fade-out tween and activates it. When the tween
 * finishes, the matching private GoTo method loads the scene, and OnLevelWasLoaded then activates
 * the fade-in object. Level select, world select and world map all lead to the same scene.
 */
using UnityEngine;
using InControl;

public class TransitionManager : MonoBehaviour
{
    //scenes
    private const string START_MENU = "StartMenu";
    /// <summary>
    /// These three names share one scene value.
    /// </summary>
    private const string LEVEL_SELECT = "WorldMap";
    private const string WORLD_SELECT = "WorldMap";
    private const string WORLD_MAP = "WorldMap";
    private const string GAME = "Game";
    private const string CUSTOM_MAPS = "CustomMaps";
    private const string STORY = "Story";
    private const string SKIN_SELECT = "SkinSelect";
    public GameObject fadeInTweenObject;
    public GameObject fadeOutTweenObject;

    public static TransitionManager instance;

    public static TransitionManager GetInstance()
    {
        if (instance == null)
        {
            // Found lazily by the object name "_TRANSITION_MANAGER". If no such object exists,
            // Find returns null and GetComponent throws.
            instance = GameObject.Find("_TRANSITION_MANAGER").GetComponent<TransitionManager>();
        }
        return instance;
    }

    void Start()
    {
        // Caps rendering at 60 frames per second.
        Application.targetFrameRate = 60;
    }

    void OnLevelWasLoaded(int level)
    {
        FadeIn();
    }

    void FadeIn()
    {
        fadeInTweenObject.SetActive(true);
    }

    void FadeOut()
    {
        fadeOutTweenObject.SetActive(true);
    }

    private void TransitionToScene(string sceneName)
    {
        SoundManager.StopSFX();

        // The callback name is "GoTo" plus the scene string, so every scene value needs a private
        // method with that exact name; for example "WorldMap" maps to GoToWorldMap.
        string functionName = "GoTo" + sceneName;
        EventDelegate e = new EventDelegate(this, functionName);
        // The delegate is attached before activation so it is in place when the tween finishes.
        fadeOutTweenObject.GetComponent<TweenAlpha>().AddOnFinished(e);
        fadeOutTweenObject.SetActive(true);
    }

    public void LoadStartMenu()
    {
        TransitionToScene(START_MENU);
    }

    public void LoadLevelSelect()
    {
        TransitionToScene(WORLD_MAP);
    }

    public void LoadWorldSelect()
    {
        TransitionToScene(WORLD_MAP);
    }

    public void LoadWorldMap()
    {
        TransitionToScene(WORLD_MAP);
    }

    public void LoadGame()
    {
        TransitionToScene(GAME);
    }

    public void LoadStory()
    {
        TransitionToScene(STORY);
    }

    public void LoadSkinSelect()
    {
        TransitionToScene(SKIN_SELECT);
    }

    public void LoadCustomMaps() {
        TransitionToScene(CUSTOM_MAPS);
    }

    public void StopFadeIn()
    {
        // Disables only the tween component and leaves the fade-in object active.
        fadeInTweenObject.GetComponent<TweenAlpha>().enabled = false;
    }

    private void GoToStartMenu()
    {
        Application.LoadLevel(START_MENU);
    }

    private void GoToLevelSelect()
    {
        Application.LoadLevel(WORLD_MAP);
    }

    private void GoToWorldSelect()
    {
        Application.LoadLevel(WORLD_MAP);
    }

    private void GoToGame()
    {
        Application.LoadLevel(GAME);
    }

    private void GoToCustomMaps() {
        Application.LoadLevel (CUSTOM_MAPS);
    }

    private void GoToStory()
    {
        Application.LoadLevel(STORY);
    }

    private void GoToSkinSelect()
    {
        Application.LoadLevel(SKIN_SELECT);
    }

    private void GoToWorldMap()
    {
        Application.LoadLevel(WORLD_MAP);
    }
}
