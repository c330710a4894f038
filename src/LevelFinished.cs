/*
 * Runs a level's setup and its win or death ending. Start resets the time scale, reloads the saved
 * coin total, applies the chosen skybox and player material, and finds the menus by their position
 * in the hierarchy. A trigger with a "Win" or "Block" tagged collider starts the win or death
 * sequence. Both sequences hide and stop the player, freeze the camera, spawn particles with
 * sound, and start a slow-motion ramp that Update applies. A win saves the coin and big-coin
 * records and fades in the coin icons through ShowCoins. A death saves coins and, after a short
 * delay, reloads the level or opens the game-over menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelFinished : MonoBehaviour
{
    int next_scene;
    int loadedLevel;

    /// <summary>
    /// Scaled seconds left for Update to keep pulling Time.timeScale toward 0.1; both ending
    /// sequences set it together with slowMo.
    /// </summary>
    float slowMoTime;
    bool slowMo;

    GameObject GameOverMenu;
    GameObject WinMenu;

    GameObject deathParticles;
    GameObject winParticles;

    MenuManager Mmanager;
    AudioManager audioManager;

    AudioClip DeathSound;
    AudioClip WinSound;

    /// <summary>
    /// Big coins shown on the win menu: the larger of this run's count and the saved best, read by
    /// ShowCoins.
    /// </summary>
    int coinNumber;
    bool newRecord;

    GameObject FirstCoin;
    GameObject SecondCoin;
    GameObject ThirdCoin;

    GameObject banner;

    // Start is called before the first frame update
    public void Start()
    {
        // Load menus and set to disabled
        MenuManager.CanPause = true;

        // GameObject.Find only returns active objects, so menus that are already hidden are
        // skipped; hiding the rest means a level never starts with them open.
        GameObject pauseMenu = GameObject.Find("PauseMenu");
        if (pauseMenu)
        {
            pauseMenu.SetActive(false);
        }

        GameObject optionsMenu = GameObject.Find("OptionsMenu");
        if (optionsMenu)
        {
            optionsMenu.SetActive(false);
        }

        newRecord = false;
        coinNumber = 0;
        // Time.timeScale is global and survives scene loads, so the slow motion from a previous
        // ending would otherwise carry into this level.
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1;
        }

        // The persisted total is reloaded for each level and clamped to the six-digit cap; big
        // coins are counted per run, so they start at zero.
        LowerCoins.normalCoins_ = PlayerPrefs.GetInt("NormalCoins", 0);
        if (LowerCoins.normalCoins_ > 999999) LowerCoins.normalCoins_ = 999999;
        BigCoins.bigCoins_ = 0;

        // Get buildindexes for levels, load unlocked levels
        next_scene = SceneManager.GetActiveScene().buildIndex + 1;
        loadedLevel = SceneManager.GetActiveScene().buildIndex;
        // UnlockedLevels only grows: with 4 stored, loading build index 2 keeps 4 and loading 5
        // stores 5; with nothing stored the floor is 1.
        PlayerPrefs.SetInt("UnlockedLevels", Mathf.Max(loadedLevel, PlayerPrefs.GetInt("UnlockedLevels", 1)));

        // Get managers
        Mmanager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        // Get canvases
        GameOverMenu = GameObject.Find("GameCanvas").transform.GetChild(8).gameObject;
        WinMenu = GameObject.Find("GameCanvas").transform.GetChild(9).gameObject;

        // These paths must exist under a Resources folder, or the loads return null.
        deathParticles = (GameObject)Resources.Load("Particles/DeathExplosion");

        winParticles = (GameObject)Resources.Load("Particles/Fireworks");

        DeathSound = (AudioClip)Resources.Load("Audio/Explosion");

        WinSound = (AudioClip)Resources.Load("Audio/FireworksSound");

        FirstCoin = WinMenu.transform.GetChild(6).gameObject;

        SecondCoin = WinMenu.transform.GetChild(7).gameObject;

        ThirdCoin = WinMenu.transform.GetChild(8).gameObject;
        
        // The indices are the static shop choices that MenuManager.Start loads, and they must lie
        // within Mmanager.Materials.
        RenderSettings.skybox = Mmanager.Materials[MenuManager.currentSkyboxIndex_];

        GameObject.Find("Player").GetComponent<Renderer>().material = Mmanager.Materials[MenuManager.currentPlayerIndex_];

        banner = GameObject.Find("Banner");
        // The banner stays hidden during play, and both ending sequences show it again.
        banner.GetComponent<BannerAdScript>().hideBanner();
    }
    
    // Checks if player has reached end                 
    void OnTriggerEnter(Collider other)
    {
        // Only the other collider's tag decides the outcome; any other tag is ignored.
        if (other.gameObject.CompareTag("Win"))
        {
            StartWinAnimation();
        }

        if (other.gameObject.CompareTag("Block"))
        {
            StartDeathAnimation();
        }
    }

    void winParticlesSpawn()
    {
        // StartWinAnimation calls this every 0.2 scaled seconds. Each call spawns fireworks at a
        // random point in front of the camera (x offset -1 to 1, y 0 to 2, z +3.5) and plays the
        // sound again.
        GameObject cameraObject = GameObject.Find("Main Camera");

        Instantiate(winParticles, cameraObject.transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(0f, 2f), 3.5f) , Quaternion.identity);

        if (audioManager)
        {
            audioManager.PlaySfx(WinSound, 1);
        }

    }

    public void StartWinAnimation()
    {
        // Clearing CanPause first keeps MenuManager.PauseGame from acting while the ending plays.
        MenuManager.CanPause = false;
        GameObject playerObject = GameObject.Find("Player");
        GameObject cameraObject = GameObject.Find("Main Camera");

        banner.GetComponent<BannerAdScript>().showBanner();
        banner.GetComponent<InterstitialAdsScript>().win();

        // Each finished run, won or lost, uses up one coin-bonus charge.
        Mmanager.decrease_coin_bonif();

        playerObject.GetComponent<Renderer>().enabled = false;
        playerObject.GetComponent<PlayerController>().enabled = false;

        // InvokeRepeating runs on scaled time, so the spawn rate slows along with the slow-motion
        // ramp.
        InvokeRepeating("winParticlesSpawn", 0f, 0.2f);

        if (cameraObject)
        {
            cameraObject.GetComponent<CameraMovement>().enabled = false;
        }

        // Update keeps lowering Time.timeScale for the next 0.15 scaled seconds.
        slowMoTime = 0.15f;
        slowMo = true;

        // Enable Win menu
        Mmanager.EnableCanvas(WinMenu);

        // Save if new record
        float previousRecord = PlayerPrefs.GetFloat("Level" + loadedLevel, 0);

        if (LowerCoins.normalCoins_ - LowerCoins.initCoins_ > previousRecord)
        {
            PlayerPrefs.SetFloat("Level" + loadedLevel, LowerCoins.normalCoins_ - LowerCoins.initCoins_);
            newRecord = true;
        }

        // Check if collected bonus coins
        GameObject winText = this.WinMenu.transform.GetChild(1).gameObject;
        if (winText)
        {
            if (newRecord)
            {
                winText.GetComponent<Text>().text = "You collected:\n" + (LowerCoins.normalCoins_ - LowerCoins.initCoins_).ToString() + " coins and beat\nyour record\nof " + previousRecord + " coins!";
                // The flag is cleared after use, so it does not carry into a later message.
                newRecord = false;
            }
            else
            {
                winText.GetComponent<Text>().text = "You collected: \n" + (LowerCoins.normalCoins_ - LowerCoins.initCoins_).ToString() + " coins!\n"; 
            }
        }

        // Reset all coin values
        Image temp;
        // The icons start fully transparent, so ShowCoins can fade them in from alpha 0.
        temp = FirstCoin.GetComponent<Image>();
        temp.color = new Color(1f, 1f, 1f, 0);

        temp = SecondCoin.GetComponent<Image>();
        temp.color = new Color(1f, 1f, 1f, 0);

        temp = ThirdCoin.GetComponent<Image>();
        temp.color = new Color(1f, 1f, 1f, 0);

        // Show how many special coins collected
        InvokeRepeating("ShowCoins", 0f, Time.deltaTime);

        // ShowCoins reads coinNumber on each repeat. With 2 saved and 1 collected the menu shows 2
        // and nothing is written; collecting 3 saves 3.
        coinNumber = BigCoins.bigCoins_;

        // Save if new record
        int bigCoinsPrevious = PlayerPrefs.GetInt("BigCoins" + loadedLevel, 0);
        if (bigCoinsPrevious > coinNumber)
        {
            coinNumber = bigCoinsPrevious;
        }
        else
        {
            PlayerPrefs.SetInt("BigCoins" + loadedLevel, coinNumber);
        }

        // Cap money at 999999
        if (LowerCoins.normalCoins_ > 999999) LowerCoins.normalCoins_ = 999999;

        // The total was capped at 999999 just above before it is persisted; big coins reset for
        // the next run.
        PlayerPrefs.SetInt("NormalCoins", LowerCoins.normalCoins_);
        BigCoins.bigCoins_ = 0;
    }

    void ShowCoins()
    {
        // Each call moves an icon's alpha 3*deltaTime of the way to 1 (about 5% of the remaining
        // gap at 0.016 s), so the icons ease in. Collected icons are white and missing ones dark
        // grey. With zero big coins on build index 3 or below the icons stay transparent, and
        // counts above 3 match no branch.
        if(coinNumber == 0 && SceneManager.GetActiveScene().buildIndex > 3) // lock special coins from level 0 - 3
        {
            Image temp = FirstCoin.GetComponent<Image>();
            temp.color = new Color(.2f, .2f, .2f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            temp = SecondCoin.GetComponent<Image>();
            temp.color = new Color(.2f, .2f, .2f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            temp = ThirdCoin.GetComponent<Image>();
            temp.color = new Color(.2f, .2f, .2f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            return;
        }

        if (coinNumber == 1)
        {
            Image temp = FirstCoin.GetComponent<Image>();
            temp.color = new Color(1f, 1f, 1f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            temp = SecondCoin.GetComponent<Image>();
            temp.color = new Color(.2f, .2f, .2f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            temp = ThirdCoin.GetComponent<Image>();
            temp.color = new Color(.2f, .2f, .2f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            return;
        }

        if (coinNumber == 2)
        {
            Image temp = FirstCoin.GetComponent<Image>();
            temp.color = new Color(1f, 1f, 1f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            temp = SecondCoin.GetComponent<Image>();
            temp.color = new Color(1f, 1f, 1f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            temp = ThirdCoin.GetComponent<Image>();
            temp.color = new Color(.2f, .2f, .2f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            return;
        }

        if (coinNumber == 3)
        {
            Image temp = FirstCoin.GetComponent<Image>();
            temp.color = new Color(1f, 1f, 1f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            temp = SecondCoin.GetComponent<Image>();
            temp.color = new Color(1f, 1f, 1f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            temp = ThirdCoin.GetComponent<Image>();
            temp.color = new Color(1f, 1f, 1f, Mathf.Lerp(temp.color.a, 1f, Time.deltaTime * 3));
            return;
        }
    }

    public void StartDeathAnimation()
    {
        MenuManager.CanPause = false;
        GameObject playerObject = GameObject.Find("Player");
        GameObject cameraObject = GameObject.Find("Main Camera");

        if (playerObject)
        {
            // Particles spawn just below and in front of the camera when it exists, otherwise just
            // behind the player. If no Player object is found, nothing spawns and the player is
            // not hidden.
            Vector3 particlesPosition = Vector3.zero;

            if (cameraObject)
            {
                particlesPosition = cameraObject.transform.position + new Vector3(0, -0.5f, 2f);
            }
            else
            {
                particlesPosition = playerObject.transform.position + new Vector3(0, 0, -0.5f);
            }
            
            playerObject.GetComponent<Renderer>().enabled = false;
            playerObject.GetComponent<PlayerController>().enabled = false;

            Instantiate(deathParticles, particlesPosition, Quaternion.identity);
        }

        if (audioManager)
        {
            audioManager.PlaySfx(DeathSound, 1);
        }

        if (cameraObject)
        {
            cameraObject.GetComponent<CameraMovement>().enabled = false;
        }

        slowMoTime = 0.15f;
        slowMo = true;
        
        // Save coin progress
        PlayerPrefs.SetInt("NormalCoins", LowerCoins.normalCoins_);

        // Without autoretry, show banner and collected coins on the game over menu
        if (!MenuManager.AutoRetry)
        {
            banner.GetComponent<BannerAdScript>().showBanner();
            // Show collected coins
            GameObject info_txt = this.GameOverMenu.transform.GetChild(2).gameObject;
            if (info_txt)
            {
                int coins = LowerCoins.normalCoins_ - LowerCoins.initCoins_;
                // coins is the amount earned this run. For example, 0 gives the short message
                // placed at y 190, and 12 gives the coin line placed at y 165.
                if (coins == 0)
                {
                    // Resize text
                    RectTransform textPos = info_txt.GetComponent<RectTransform>();
                    Vector3 position = textPos.anchoredPosition;
                    textPos.anchoredPosition = new Vector3(position.x, 190, position.z);
                    info_txt.GetComponent<Text>().text = "Without collecting\nany coins :(";
                }
                else
                {
                    // Resize text
                    RectTransform textPos = info_txt.GetComponent<RectTransform>();
                    Vector3 position = textPos.anchoredPosition;
                    textPos.anchoredPosition = new Vector3(position.x, 165, position.z);
                    info_txt.GetComponent<Text>().text = "But you collected:\n" + coins.ToString() + " coins! :)\n";
                }
            }

        }
        // Delay reload
        Invoke("FinishDeathAnimation", 0.3f);
    }

    /// <summary>
    /// Runs 0.3 scaled seconds after the death starts; because the slow-motion ramp is lowering the
    /// time scale, the real wait is longer. With AutoRetry the level is reloaded after prefs are
    /// saved. Otherwise the game-over menu is shown, the pause and options menus are hidden, and
    /// MenuManager is asked to pause.
    /// </summary>
    public void FinishDeathAnimation()
    {
        BigCoins.bigCoins_ = 0;
        banner.GetComponent<InterstitialAdsScript>().death();
        if (MenuManager.AutoRetry)
        {
            Mmanager.ReloadLevelSaving();
        }
        else
        {
            Mmanager.EnableCanvas(GameOverMenu);

            GameObject pauseMenu = GameObject.Find("PauseMenu");
            if (pauseMenu)
            {
                pauseMenu.SetActive(false);
            }

            GameObject optionsMenu = GameObject.Find("OptionsMenu");
            if (optionsMenu)
            {
                optionsMenu.SetActive(false);
            }

            Mmanager.PauseGame();
        }
        // This runs on both branches, so every death uses up one coin-bonus charge, as every win
        // does.
        Mmanager.decrease_coin_bonif();
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame moves timeScale 7*unscaledDeltaTime of the way to 0.1: from 1 at 0.016 s real
        // time, that gives 1 - 0.9*0.112, about 0.90. slowMoTime drops by scaled delta, so the
        // 0.15 s window stretches in real time as time slows.
        if (slowMo && slowMoTime > 0f)
        {
            Time.timeScale = Mathf.Lerp(Time.timeScale, 0.1f, Time.unscaledDeltaTime * 7);
            slowMoTime -= Time.deltaTime;
        }
    }
}
