/*
 * Runs the end-of-level panel as an info-overlay listener. Before the overlay opens, it resets the
 * stars, diamond and labels and reads the level's stats; after it opens, it counts all five labels
 * up. Each counter reports back through CounterReady. Once all five are done, the Animator is
 * triggered once per stored completed mission, once for the diamond if it is stored, and once for
 * confetti. Closing the overlay starts the next map.
 */
using UnityEngine;

public class CCFinishPanelController : MonoBehaviour, CCCounterListener, CCInfoOverlayListener
{
    public CCInfoOverlay infoOverlayProvider;
    public CCInfoTabManager infoTabManager;
    public UIPanel particlePanel;

    /// <summary>
    /// Counts finished count-ups since the panel was last prepared; PrepareFinishPanel resets it so
    /// a reopened panel waits for all five again.
    /// </summary>
    private int labelCountUpDoneCount = 0;

	public UISprite diamond;
	public string diamondSFX;
	public string victorySFX;
    public CCLabelCounter killCounter;
    public CCLabelCounter deathCounter;
    public CCLabelCounter coinCounter;
    public CCLabelCounter currentTimeCounter;
    public CCLabelCounter bestTimeCounter;
    public Sprite starOn;
	public Sprite starOff;
    public Sprite diamondOn;
    public Sprite diamondOff;
    /// <summary>
    /// Matched by index with providerValues in the order kills, deaths, coins, current time, best
    /// time; both arrays must keep this order.
    /// </summary>
    private CCLabelCounter[] labelCounterProviders = new CCLabelCounter[5];
    private int[] providerValues = new int[5];



    public UISprite[] star = new UISprite[3];
    public string[] starSFX = new string[3];

    private void Start()
    {
        infoOverlayProvider.RegisterListener(this);
        labelCounterProviders[0] = killCounter;
        labelCounterProviders[1] = deathCounter;
        labelCounterProviders[2] = coinCounter;
        labelCounterProviders[3] = currentTimeCounter;
        labelCounterProviders[4] = bestTimeCounter;
        foreach (CCLabelCounter lc in labelCounterProviders)
            lc.RegisterListener(this);
    }

    private void InitProviderValues()
    {
        CCStatsManager stats = CCGameManager.GetInstance().GetStatsManager();
        providerValues[0] = stats.GetPlayerKillCount();
        providerValues[1] = stats.GetPlayerDeathCount();
		providerValues[2] = stats.GetPlayerCollectedCoins();
        // Seconds are scaled to hundredths and truncated, so 12.345 s becomes 1234 for the
        // counter.
        providerValues[3] = (int)(stats.GetTimeElapsed() * 100.0f);
        // The best time is the stored minimum required time for the current map's hash, scaled the
        // same way.
        providerValues[4] = (int)(CCDataManager.LoadMinRequiredTime(CCStateMachine.getInstance().map.GetHash()) * 100.0f);
    }

    private void CountUpAllLabels()
    {
        // Loops over providerValues but indexes labelCounterProviders, so both arrays must keep
        // length five and Start must have filled every slot.
        for (int i = 0; i < providerValues.Length; i++)
            labelCounterProviders[i].CountUpLabel(providerValues[i]);
    }

    public void ActivateStar1()
    {
		star[0].spriteName = starOn.name;
        SoundManager.PlaySFX(starSFX[0]);
    }

    public void ActivateStar2()
    {
		star[1].spriteName = starOn.name;
        SoundManager.PlaySFX(starSFX[1]);
    }

    public void ActivateStar3()
    {
		star[2].spriteName = starOn.name;
        SoundManager.PlaySFX(starSFX[2]);
    }
    public void ActivateDiamond()
    {
		diamond.spriteName = diamondOn.name;
        SoundManager.PlaySFX(diamondSFX);
    }
	public void ActivateConfetti() {
		infoTabManager.EnableTabs();
	}

    private void DeactivateSprites()
    {
        for(int i = 0; i < 3; i++)
			star[i].spriteName = starOff.name;
		diamond.spriteName = diamondOff.name;
    }

    private void SetDefaultLabels()
    {
        foreach (CCLabelCounter lc in labelCounterProviders)
            lc.SetDefault();
    }

    private void PrepareFinishPanel()
    {
        DeactivateSprites();
        SetDefaultLabels();

        labelCountUpDoneCount = 0;
    }

    /// <summary>
    /// Runs before the overlay is shown, so the panel appears already reset and its values are
    /// loaded before any count-up starts.
    /// </summary>
    public void BeforeOpeningOverlay()
    {
        SoundManager.PlaySFX(victorySFX);
        PrepareFinishPanel();
        InitProviderValues();
    }
    public void AfterOpeningOverlay()
    {
		infoTabManager.DisableTabs();
        CountUpAllLabels();
        CCGameManager.GetInstance().unityAdsManager.LevelFinished();
    }

    public void BeforeClosingOverlay()
    {

    }

    public void AfterClosingOverlay()
    {
        CCGameManager.GetInstance().StartNextMap();
    }
    public void CounterReady()
    {
        labelCountUpDoneCount++;
        // Reached once all five counters have reported.
        if (labelCountUpDoneCount >= providerValues.Length)
        {

            // Triggers are named Star1 up to StarN and are counted rather than matched to
            // missions: if missions 0 and 2 are done, Star1 and Star2 fire.
            for (int i = 1; i <= NumberOfCompletedMissions(); i++)
            {
                gameObject.GetComponent<Animator>().SetTrigger("Star" + i);
            }
            if (CCDataManager.LoadDiamondCollected(CurrentMapHash()))
            {
                gameObject.GetComponent<Animator>().SetTrigger("Diamond");
            }
			gameObject.GetComponent<Animator>().SetTrigger("Confetti");


        }
    }

    private int NumberOfCompletedMissions()
    {
        int numberOfCompletedMissions = 0;
        // Checks mission ids 0 to 2 in the stored data for the current map.
        for (int i = 0; i < 3; i++)
        {
            if (IsMissionFinishedInDB(i))
                numberOfCompletedMissions++;
        }
        return numberOfCompletedMissions;
    }
    private string CurrentMapHash()
    {
        return CCStateMachine.getInstance().map.GetHash();
    }
    private bool IsMissionFinishedInDB(int missionID)
    {
        return CCDataManager.LoadMissionCompleted(CurrentMapHash(), missionID);
    }


}
