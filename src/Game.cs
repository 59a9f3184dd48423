/*
 * Runs the level loop, the score and coin display, and the save file. Start loads or creates the
 * save, then InitLevel sets the box count from the level number, lays out the progress icons and
 * spawns the level. During play UpdateScore counts each box hit and CheckWinCondition ends the
 * level once every box is hit. PlayerDied shows the death screen instead. Every transition goes
 * through StartInitStage, which fades out, applies the chosen outcome and rebuilds the level.
 * Coins picked up in an attempt wait in tempCurrency and join the saved balance only on a win.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.Purchasing;
using MoreMountains.NiceVibrations;
using Firebase.Analytics;

/// <summary>
/// Awake stores this instance in the static gameInstance, so a second Game in the scene would
/// replace that reference.
/// </summary>
public class Game : MonoBehaviour
{   
    
    public Text nextLevelText;
    public Text scoreText;
    public Text levelText;
    public Text winScoreText;
    public Text winScoreBestText;
    public Text deathScoreText;
    public Text deathScoreBestText;
    public Text winLevelText;
    public Text deathLevelText;
    public Text currencyText;
    public Text juiceCurrencyText;
    /// <summary>
    /// Ten slots, one per possible box; boxCount never exceeds ten, because after level 10 it
    /// cycles through 1 to 10.
    /// </summary>
    public RawImage[] boxIcons = new RawImage[10];
    /// <summary>
    /// Up to five coin slots; CreateCoinIcons places as many as the level reports coins and parks
    /// the rest off-screen.
    /// </summary>
    public RawImage[] coinIcons = new RawImage[5];
    public Image[] finishStars = new Image[3];
    public Image levelBar;
    public Image tutorialHand;
    public RectTransform levelProgressPanel;
    public RectTransform animatedBoxIcon;
    public GameObject gameUI;
    public GameObject deathUI;
    public GameObject winUI;
    public GameObject mainMenuUI;
    public GameObject continueButton;
    public GameObject noAdsButton;
    public GameObject noAdsConfirmationWindow;
    public GameObject homeButtonAlt;
    public GameObject lava;
    public GameObject continueWithCoinUI;
    public GameObject continueWithAdUI;
    public SettingsButton settingsButton;
    public GameObject rateMenu;
    public GameObject noCoinsLine;
    public Material backGroundMat;
    public Color levelColor;
    public float fallLimit;
    public static Game gameInstance;
    public LevelCreationManager levelCreationManager;
    public Player player;
    public AudioClip[] gameSounds;
    /// <summary>
    /// Saved to disk; it sets the box count and the background tint, and level 1 shows the tutorial
    /// hand.
    /// </summary>
    public int currentLevel;
    public bool isReady;
    public bool noAdsMode;
    /// <summary>
    /// Starts at 1 for each level and rises by 0.05 per box hit, so the fourth hit leaves it at
    /// 1.2.
    /// </summary>
    public float audioPitch = 1;
    /// <summary>
    /// Carries over between levels and is saved; only a restart sets it back to zero.
    /// </summary>
    private int currentScore;
    private int levelScore;
    private int bestScore;
    /// <summary>
    /// Boxes hit in the current attempt; the icon lit last is boxIcons[boxesHit - 1].
    /// </summary>
    [SerializeField] private int boxesHit;
    [SerializeField] private int boxCount;
    private int deathCount;
    private int continueCount;
    private bool playerActive = false;
    /// <summary>
    /// Becomes true on the first box hit of an attempt, so the starting solid platform is removed
    /// only once.
    /// </summary>
    private bool leftStart = false;
    [SerializeField] private int currency = 0;
    /// <summary>
    /// Coins collected in the current attempt; PlayerWon adds them to currency, while a restart or
    /// InitLevel discards them.
    /// </summary>
    private int tempCurrency;
    private int currentLevelMaxScore;
    private int juiceCurrency;
    private int tempJuiceCurrency;
    private int hasRated;

    void Awake()
    {
        gameInstance = this;
        isReady = true;
        // No fall limit applies until something else sets one.
        fallLimit = Mathf.Infinity;
        // Polls every 0.1 s until the store finishes initializing; CheckValidAdButton then cancels
        // the polling.
        InvokeRepeating("CheckValidAdButton", 0f, 0.1f);
    }

    void Start()
    {   
        // On first launch this writes a save from the inspector defaults, so SaveCurrencyDataOnly,
        // which opens an existing file, has one to read.
        if (!File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            SaveData();
        }
        else
        {
            LoadData();
        }

        if (currentLevel == 1)
        {
            tutorialHand.gameObject.SetActive(true);
        }
        
        // Pools are initialized before InitLevel spawns the level.
        PoolManager.poolManagerInstance.Init();
        InitLevel();
        settingsButton.Init();
        player.Init();
        CustomizationManager.instance.CheckForUnlocks(currentLevel, false);
        FirebaseAnalytics.LogEvent("level_start", "level", currentLevel);
    }

    public void CheckWinCondition()
    {
        // boxesHit comes from UpdateScore and boxCount from InitLevel; a dead player cannot win.
        if (this.boxesHit == this.boxCount && !player.isDead)
        {
            PlayerWon();
        }
    }

    public void UpdateScore(int multiplier)
    {
        // The first hit of an attempt removes the solid starting platform, if one is present.
        if (!leftStart)
        {  
            if (levelCreationManager.currentSolidObject != null)
            {
                levelCreationManager.currentSolidObject.DeactivateSolidPlatform();
            }
            leftStart = true;
        }
        
        boxesHit++;
        this.audioPitch += 0.05f;
        // Each hit is worth 10 points times the multiplier, so a multiplier of 3 adds 30 to both
        // scores.
        levelScore += 10 * multiplier;
        currentScore += 10 * multiplier;
        scoreText.text = currentScore.ToString();
        // Each hit advances the bar by one segment and lights that box's icon.
        StartCoroutine(IncrementLevelBar());
    }

    private void CheckValidAdButton()
    {
        // Once the store is ready, a receipt on the product turns on noAdsMode and moves the
        // button away.
        if (CodelessIAPStoreListener.initializationComplete)
        {
            Product product = CodelessIAPStoreListener.Instance.GetProduct("box_hop_remove_ads");

            if (product != null)
            {
                if (product.hasReceipt)
                {
                    noAdsMode = true;
                    DisableNoAdButton();
                }
            }
            
            // CancelInvoke with no argument stops every Invoke on this behaviour, which here is
            // just this poll.
            CancelInvoke();   
        }
    }

    public void UpdateTempCurrency()
    {   
        tempCurrency++;
    }

    /// <summary>
    /// With countUpText the label counts up one coin at a time from the old balance; otherwise it
    /// jumps straight to the new total. Either way, the balance itself is updated and saved at
    /// once.
    /// </summary>
    public void UpdateCurrency(int num, bool countUpText)
    {   
        if (countUpText)
        {
            StartCoroutine(CountUpCurrency(currency, num));
        }

        currency += num;

        if (!countUpText)
        {
            currencyText.text = currency.ToString();
        }

        SaveCurrencyDataOnly();   
    }

    /// <summary>
    /// Each step grows the label scale by 0.05 and then restores it, taking 0.2 s per coin, so 5
    /// coins take one second. The first step runs inside StartCoroutine, before currency is
    /// increased.
    /// </summary>
    IEnumerator CountUpCurrency(int startingCurrency, int count)
    {
        int countedCurrency = startingCurrency;
        int currentCount = 0;

        while (currentCount < count)
        {
            currencyText.rectTransform.localScale = currencyText.rectTransform.localScale + Vector3.one * 0.05f;
            countedCurrency++;
            currencyText.text = countedCurrency.ToString();
            AudioManager.audioManagerInstance.PlaySound(6);
            yield return new WaitForSeconds(0.1f);
            currencyText.rectTransform.localScale = currencyText.rectTransform.localScale - Vector3.one * 0.05f;
            yield return new WaitForSeconds(0.1f);

            currentCount++;
        }
    }

    public void PlayerWon()
    {   
        // Must run before tempCurrency is added and zeroed below, because it lights one icon per
        // coin collected in this attempt.
        CreateCoinIcons(tempCurrency);

        if (levelCreationManager.GetCurrentLevelCoinCount() <= 0)
        {
            noCoinsLine.SetActive(true);
        }
        else
        {
            noCoinsLine.SetActive(false);
        }

        winUI.SetActive(true);
        gameUI.SetActive(false);
        StartCoroutine(DelayedHaptic(HapticTypes.Success));

        if (currentScore > bestScore)
        {
            bestScore = currentScore;
        }

        winScoreBestText.text = $"Best: " + bestScore.ToString();
        winScoreBestText.text = bestScore.ToString();
        winScoreText.text = currentScore.ToString();
        winLevelText.text = $"Level {currentLevel} Completed!";

        levelProgressPanel.gameObject.SetActive(false);

        // Marking the player dead and freezing physics stops further play and keeps
        // CheckWinCondition from firing again.
        player.isDead = true;
        player.FreezePhysics();
        player.CancelLineDrag();
        
        AudioManager.audioManagerInstance.PlaySound(1);

        Debug.Log("Player Won, finalizing data");
        // Coins collected in this attempt become permanent only here.
        currency += tempCurrency;
        tempCurrency = 0;
        // The rate prompt appears once, after finishing level 11; the PlayerPrefs key stops it
        // from appearing again.
        if (currentLevel == 11 && !PlayerPrefs.HasKey("Rate Menu Shown"))
        {
            rateMenu.SetActive(true);
            PlayerPrefs.SetInt("Rate Menu Shown", 1);
        }
        CustomizationManager.instance.CheckForUnlocks(currentLevel, true);
        // The level advances before SaveData, so a reload starts on the next level, and the
        // analytics event reports that new level.
        currentLevel++;
        playerActive = true;
        boxCount++;
        SaveData();
        FirebaseAnalytics.LogEvent("level_start", "level", currentLevel);
    }

    public void PlayerDied()
    {   
        FirebaseAnalytics.LogEvent("player_death", "level", currentLevel);
        Debug.Log("Player Died Called");
        gameUI.SetActive(false);
        deathUI.SetActive(true);
        // Shrinks and moves the progress panel for the death screen; InitLevel and continue
        // restore scale 1 and position (0, -301).
        levelProgressPanel.localScale = new Vector3(0.7847275f, 0.7847275f, 0.7847275f);
        levelProgressPanel.anchoredPosition = new Vector3(-4f, -465.1993f, 0f);
        // The last lit box icon is swapped for animatedBoxIcon at the same spot; continue or
        // InitLevel shows the icon again.
        if (boxesHit > 0)
        {
            animatedBoxIcon.position = boxIcons[boxesHit - 1].rectTransform.position;
            boxIcons[boxesHit - 1].gameObject.SetActive(false);
        }

        if (currentScore > bestScore)
        {
            bestScore = currentScore;
        }
        deathScoreBestText.text = $"Best: " + bestScore.ToString();
        deathScoreText.text = currentScore.ToString();
        deathLevelText.text = $"Level {currentLevel} Failed!";
        // With no coins only the ad continue is offered, so a rewarded ad starts loading.
        if (currency == 0)
        {
            AdManagerMoPub.adManagerMoPubInstance.StartRewardLoadingAttempts();
        }
        CheckCoinButtonCurrency();
    }

    IEnumerator DelayedHaptic(HapticTypes hapticType)
    {
        yield return new WaitForSeconds(0.1f);
        MMVibrationManager.Haptic(hapticType);
    }

    private void CreateBoxIcons()
    {
        float startPos = -251f; 
        float endPos = 252.8f; 
        // Spreads boxCount icons evenly across the 503.8-unit row. For 3 boxes the step is 503.8 /
        // 4 = 125.95, giving x of about -125.05, 0.9 and 126.85. Unused icons are parked at y
        // 1000.
        float incrementValue = Mathf.Abs(startPos - endPos) / (boxCount + 1);
        for (int i = 0; i < boxIcons.Length; i++)
        {
            float newPos = startPos + ((i + 1) * incrementValue);
            if (i < boxCount)
            {
                boxIcons[i].color = new Color(0.5f, 0.5f, 0.5f);
                boxIcons[i].rectTransform.localPosition = new Vector3(newPos, 254.1f, 0f);
            }
            else
            {
                boxIcons[i].rectTransform.localPosition = new Vector3(0f, 1000f, 0f);
            }
        }
        ResetProgressBar();
        // Starts the bar one segment in, before any box is hit.
        StartCoroutine(IncrementLevelBar());
    }

    private void CreateCoinIcons(int tempCoins)
    {   
        float posY = -89.69999f; 
        float startPos = -71.49996f; 
        // Uses the same layout over a 145.5-unit row; with 2 coins the step is about 48.5, which
        // places them near x -23.0 and 25.5.
        float incrementValue = Mathf.Abs(startPos - 73.99984f) / (levelCreationManager.GetCurrentLevelCoinCount() + 1);
        for (int i = 0; i < coinIcons.Length; i++)
        {
            float newPos = startPos + ((i + 1) * incrementValue);
            if (i < levelCreationManager.GetCurrentLevelCoinCount())
            {
                coinIcons[i].color = new Color(0.5f, 0.5f, 0.5f);
                coinIcons[i].rectTransform.localPosition = new Vector3(newPos, posY, 0f);
            }
            else
            {
                coinIcons[i].rectTransform.localPosition = new Vector3(0f, 336f, 0f);
            }
        }
        
        StartCoroutine(LightCoinIcons(tempCoins));
    }

    private IEnumerator LightCoinIcons(int tempCoins)
    {   
        // This is read before the first yield, while currency still holds the pre-win balance;
        // with 12 coins and 3 collected, the label shows 13, 14 and 15. Expects tempCoins to be at
        // most the five coin icons.
        int coins = currency;
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < tempCoins; i++)
        {
            AudioManager.audioManagerInstance.PlaySound(6);
            coinIcons[i].color = Color.white;
            currencyText.text = (coins + i + 1).ToString();
            currencyText.rectTransform.localScale = currencyText.rectTransform.localScale + Vector3.one * 0.05f;
            yield return new WaitForSeconds(0.1f);
            currencyText.rectTransform.localScale = currencyText.rectTransform.localScale - Vector3.one * 0.05f;
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(0.3f);
        }
    }

    private void ResetProgressBar()
    {
        levelBar.fillAmount = 0f;
    }

    IEnumerator IncrementLevelBar()
    {
        float distance = Mathf.Abs(-148.2f - 164.6f);
        // distance cancels out, leaving 1 / (boxCount + 1); with 3 boxes each call adds 0.25, so
        // the initial call plus three hits reach exactly 1.
        float incrementValue = (1/distance) * (distance/(boxCount + 1));
        float nextMaxFill = levelBar.fillAmount + incrementValue;
        if (boxesHit > 0)
        {
            boxIcons[boxesHit - 1].color = Color.white;
        }
        if (nextMaxFill > 1)
        {
            nextMaxFill = 1;
        }
        // Fills in 20 steps of 5% of the segment, one every 0.01 s.
        while (levelBar.fillAmount < nextMaxFill)
        {
            levelBar.fillAmount = levelBar.fillAmount + incrementValue * 0.05f;
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void StartInitStage(int finishState)
    {   
        // Stops the bar and coin animations so they do not keep writing to the UI while the stage
        // is rebuilt.
        StopAllCoroutines();
        StartCoroutine(InitializeStage(finishState));
    }
    /// <summary>
    /// finishState 0 hides the customization banner, 1 restarts to the main menu, 2 continues the
    /// current attempt and 4 returns to the main menu. Every value except 2 ends by rebuilding the
    /// level through InitLevel. isReady stays false until the fade back finishes.
    /// </summary>
    IEnumerator InitializeStage(int finishState)
    {
        yield return FadeScreen.instance.FadeToBlack();
        Debug.Log("Initialize Stage Called");
        isReady = false;
        currencyText.text = currency.ToString();
        currencyText.rectTransform.localScale = Vector3.one * 0.1894084f;
        

        if (finishState == 0)
        {
            CustomizationManager.instance.customisationBanner.HideBanner();
        }
        else if (finishState == 1 || finishState == 2)
        {
            // Both a restart and a continue count as a death.
            this.deathCount += 1;
            if (finishState == 1) // Player Restarted
            {   
                FirebaseAnalytics.LogEvent("player_restarted", "level", currentLevel);
                currentScore = 0;
                tempCurrency = 0;
                // Saves the zeroed score together with the unchanged level.
                SaveData();

                deathUI.SetActive(false);
                gameUI.SetActive(false);
                mainMenuUI.SetActive(true);
                playerActive = false;
            }
            else if (finishState == 2) // Continue
            {   
                Debug.Log("Game is continuing");
                deathUI.SetActive(false);
                gameUI.SetActive(true);
                levelProgressPanel.localScale = new Vector3(1f, 1f, 1f);
                levelProgressPanel.anchoredPosition = new Vector3(0f, -301f, 0f);

                if (boxesHit > 0)
                {
                    boxIcons[boxesHit - 1].gameObject.SetActive(true);
                }
                animatedBoxIcon.position = new Vector3(0f, 10000f, 0f);
                
                // Continue keeps boxesHit and the scores and clears only the start-platform flag,
                // so the next hit removes the solid platform again.
                leftStart = false;
                player.ResetPlayer(true);
                Debug.Log("Reset player complete");
                // If the last platform stood on is not solid, a solid one is spawned at its
                // position to restart from.
                if (!levelCreationManager.GetActivePlatform(player.lastPlatformId).isSolid)
                {
                    levelCreationManager.SpawnSolidPlatform(player.GetLastPlatformPos());
                }
                yield return FadeScreen.instance.FadeToClear();
                isReady = true;
                Debug.Log("Continue isrEADY Set");
                // Skips the InitLevel rebuild below, so the attempt carries on.
                yield break;
            }
        }
        else if (finishState == 4)
        {
            playerActive = false;
            mainMenuUI.SetActive(true);
            CustomizationManager.instance.customisationBanner.HideBanner();
        }
        

        yield return new WaitForSeconds(0.15f);

        InitLevel();

        yield return FadeScreen.instance.FadeToClear();
        isReady = true;
    }

    private void InitLevel()
    {   
        // The box count follows the level up to 10, then uses the last digit, with 0 meaning 10:
        // level 23 has 3 boxes and level 30 has 10.
        if (currentLevel > 10)
        {   
            int lastLevelCount = currentLevel % 10;

            if (lastLevelCount == 0)
            {
                boxCount = 10;
            }
            else
            {
                boxCount = lastLevelCount;
            }
        }
        else
        {
            boxCount = currentLevel;
        }
        levelProgressPanel.localScale = new Vector3(1f, 1f, 1f);
        levelProgressPanel.anchoredPosition = new Vector3(0f, -301f, 0f);
        levelProgressPanel.gameObject.SetActive(true);
        // Shows the icon hidden by PlayerDied again, before boxesHit is cleared below.
        if (boxesHit > 0)
        {
            boxIcons[boxesHit - 1].gameObject.SetActive(true);
        }
        animatedBoxIcon.position = new Vector3(0f, 10000f, 0f);
        
        leftStart = false;
        levelScore = 0;
        boxesHit = 0;
        audioPitch = 1;
        
        tempCurrency = 0;
        // 20 points per box, for example 60 for 3 boxes.
        currentLevelMaxScore = 20 * boxCount;
        
        winUI.SetActive(false);
        deathUI.SetActive(false);
        gameUI.SetActive(true);
        levelText.text = $"{currentLevel}";
        scoreText.text = $"{currentScore}";
        nextLevelText.text = $"{currentLevel + 1}";
        currencyText.text = $"{currency}";
        
        levelColor = new Color(1, 1, 1, 1);
        // The background loses 0.01 of green and blue per level, so level 30 gives the color (1,
        // 0.7, 0.7).
        var colorValue = 1f - (0.01f * currentLevel);
        levelColor.g = colorValue;
        levelColor.b = colorValue;
        backGroundMat.SetColor("_Color", levelColor);
        CreateBoxIcons();
        
        if (currentLevel == 1)
        {
            tutorialHand.gameObject.SetActive(true);
        }

       
        levelCreationManager.Spawn();
        player.ResetPlayer(false);
    }

    /// <summary>
    /// Reads the binary save; customization data is applied only when the record has it.
    /// </summary>
    private void LoadData()
    {   
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
            Debug.Log("Trying to deserialize");
            PlayerData data = (PlayerData)bf.Deserialize(file);
            file.Close();

            currentLevel = data.currentLevel;
            currency = data.coins;
            currentScore = data.score;
            
            Debug.Log("Trying to load custData");
            if (data.customizationData != null)
            {   
                Debug.Log("CustData availiable, loading....");
                CustomizationManager.instance.UnpackCustomizationData(data.customizationData);
            }
        }
    }

    /// <summary>
    /// Overwrites the whole save with the current level, score, coins and customization data.
    /// </summary>
    private void SaveData()
    {   
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/playerInfo.dat");
        PlayerData data = new PlayerData();
        data.currentLevel = currentLevel;
        data.score = currentScore;
        data.coins = currency;
        data.customizationData = CustomizationManager.instance.customizationData;
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Reads the existing record, replaces only the coins and rewrites it, so level and score stay
    /// as last saved even if the in-memory values have changed. Requires the save file to exist.
    /// </summary>
    private void SaveCurrencyDataOnly()
    {   
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
        PlayerData data = (PlayerData)bf.Deserialize(file);
        data.coins = currency;
        file.Close();

        file = File.Create(Application.persistentDataPath + "/playerInfo.dat");
        bf.Serialize(file, data);
        file.Close();
    }

    public int GetBoxCount()
    {
        return boxCount;
    }
    

    /// <summary>
    /// BinaryFormatter stores field names with the data, so renaming or retyping these fields can
    /// stop existing saves from loading.
    /// </summary>
    [Serializable]
    private class PlayerData
    {   
        public int currentLevel;
        public int score;
        public int coins;
        public CustomizationManager.CustomizationData[] customizationData;
    }

    public int GetCurrencyCount()
    {
        return currency;
    }

    public int GetJuiceCount()
    {
        return juiceCurrency;
    }

     /// <summary>
     /// Switches from the menu to the game UI and hides the tutorial hand.
     /// </summary>
     public void SetPlayerActive(bool active)
    {   
        playerActive = active;
        gameUI.SetActive(true);
        mainMenuUI.SetActive(false);
        tutorialHand.gameObject.SetActive(false);
    }

    public bool GetPlayerActive()
    {
        return playerActive;
    }

     public void SetNoAdMode(bool _noAdsMode)
     {
        noAdsMode = _noAdsMode;
        DisableNoAdButton();
     }

         public void Purchase10Coins()
    {
        currency += 10;
        currencyText.text = currency.ToString();
        SaveCurrencyDataOnly();
    }
    private void DisableNoAdButton()
    {   
        // Hides these by moving them far off-screen rather than deactivating them;
        // ShowAdButtonConfirmation moves the window back to (0, 0).
        noAdsConfirmationWindow.GetComponent<RectTransform>().anchoredPosition = new Vector3(-79f, -5752f, -9f);
        noAdsButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-79f, -5752f, -9f);
    }

    public void ShowAdButtonConfirmation()
    {
        noAdsConfirmationWindow.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f, -9f);
    }

    public void HideAdButtonConfirmation()
    {
        noAdsConfirmationWindow.GetComponent<RectTransform>().anchoredPosition = new Vector3(-79f, -5752f, -9f);
    }
    // For Rate Me page
    public void RateMeButton()
    {   
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.PrivaNor.BoxHop");
    }

    /// <summary>
    /// Offers exactly one continue option: the ad button when there are zero coins, the coin
    /// continue otherwise.
    /// </summary>
    public void CheckCoinButtonCurrency()
    {
        if (currency == 0)
        {
            continueWithCoinUI.SetActive(false);
            continueWithAdUI.GetComponent<ContinueWithAdButton>().button.gameObject.SetActive(true);
        }
        else
        {
            continueWithAdUI.GetComponent<ContinueWithAdButton>().button.gameObject.SetActive(false);
            continueWithCoinUI.SetActive(true);
        }
        Debug.Log("Finished Checking coin button currency");
    }
}
