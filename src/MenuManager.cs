/*
 * Menu controller shared with the level scripts. It loads the shop's skybox and player-material
 * choices and holds static flags that LevelFinished reads and writes (CanPause, AutoRetry,
 * GamePaused). It counts the coin-bonus charges that LowerCoins uses to double pickups. Scene
 * changes go through its Load and Reload methods, which then show a "Level N" title that fades out
 * through a repeated invoke. Update mirrors the audio and auto-retry settings onto paired on/off
 * buttons every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public static bool AutoRetry;
    public static bool GamePaused;
    /// <summary>
    /// Chooses which canvas ReturnFromOptions reopens; it is set through SetWasPlayerOnMainMenu and
    /// is true until then.
    /// </summary>
    static bool wasPlayerOnMainMenu = true;

    // Shop variables
    public Material[] Materials;
    /// <summary>
    /// Shop selections stored as indices into Materials, which LevelFinished reads to set the
    /// skybox and the player material.
    /// </summary>
    public static int currentSkyboxIndex_;
    public static int currentPlayerIndex_;

    // Text items
    public GameObject LevelText;

    public GameObject OptionsMenuCanvas;
    public GameObject MainMenuCanvas;
    public GameObject PauseMenuCanvas;

    public GameObject MusicEnabledButton;
    public GameObject MusicDisabledButton;

    public GameObject SfxEnabledButton;
    public GameObject SfxDisabledButton;

    public GameObject RetryEnabledButton;
    public GameObject RetryDisabledButton;

    public AudioManager audioManager;

    public Text Coins;
    public Text SpecialCoins;
    public static bool CanPause = true;

    GameObject player;

    /// <summary>
    /// Coin-bonus charges: while this is above zero, each coin pickup adds 2 instead of 1. It drops
    /// by one per finished run and never goes below zero.
    /// </summary>
    int coin_bonif_;

    // Start is called before the first frame update
    void Start()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Only in the Windows editor, forces a 510x900 windowed resolution.
            Screen.SetResolution(510, 900, false);
        }
        GameObject.Find("Banner").GetComponent<BannerAdScript>().hideBanner();

        currentSkyboxIndex_ = PlayerPrefs.GetInt("skybox", 0);
        RenderSettings.skybox = Materials[currentSkyboxIndex_];

        // The default player material is index 9, so Materials needs at least ten entries on a
        // fresh install.
        currentPlayerIndex_ = PlayerPrefs.GetInt("playerMat", 9);

        // Reset
        Text temp;
        temp = LevelText.GetComponent<Text>();
        // The title starts fully transparent until StartLevelCanvas shows it.
        temp.color = new Color(temp.color.r, temp.color.g, temp.color.b, 0f);
    }

    public void add_coin_bonif(int value){
        // The value is added as given; a result of zero or below means no bonus in LowerCoins, and
        // decrease_coin_bonif leaves it unchanged.
        coin_bonif_ = coin_bonif_ + value;
    }

    public void decrease_coin_bonif(){
        if(coin_bonif_ > 0){
            coin_bonif_--;
        }
    }

    public int coin_bonif(){
        return coin_bonif_;
    }
    // Show level name after loading
    void StartLevelCanvas(int sceneIndex)
    {
        if (sceneIndex != 0) // Don't show name in main menu
        {
            // Cancelling first restarts the fade on every load. The title is set to full alpha,
            // reading "Level 3" for build index 3, and fading starts 2 s later, repeating at the
            // last frame's delta interval.
            CancelInvoke("UpdateLevelText");
            Text temp;
            temp = LevelText.GetComponent<Text>();
            temp.text = "Level " + sceneIndex;
            temp.color = new Color(temp.color.r, temp.color.g, temp.color.b, 1f);

            if (!IsInvoking("UpdateLevelText")) // If isn't fading
            {
                InvokeRepeating("UpdateLevelText", 2f, Time.deltaTime);
            }
        }
    }

    // Options menu functions
    public void ReturnFromOptions()
    {
        if (wasPlayerOnMainMenu)
        {
            MainMenuCanvas.SetActive(true);
        }
        else
        {
            PauseMenuCanvas.SetActive(true);
        }

        OptionsMenuCanvas.SetActive(false);
    }

    public void SetWasPlayerOnMainMenu(bool origin)
    {
        wasPlayerOnMainMenu = origin;
    }

    public void ChangeCoinText(int value){
        Coins.text = value.ToString();
    }

    public void ChangeSpecialCoinText(int value){
        SpecialCoins.text = value.ToString();
    }

    public void PauseGame()
    {
        player = GameObject.Find("Player");

        // When CanPause is false nothing happens, and GamePaused is not set either; otherwise the
        // player is frozen by stopping input, gravity and velocity.
        if (CanPause)
        {
            if (player)
            {
                player.GetComponent<PlayerController>().enabled = false;
                player.GetComponent<Rigidbody>().useGravity = false;
                player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
            MenuManager.GamePaused = true;
        }
    }

    public void ResumeGame()
    {
        player = GameObject.Find("Player");
        // Velocity was zeroed on pause and is not restored, so the player resumes from rest.
        if (player)
        {
            player.GetComponent<PlayerController>().enabled = true;
            player.GetComponent<Rigidbody>().useGravity = true;
        }
        MenuManager.GamePaused = false;
    }

    public void LoadLevel(int levelIndex)
    {
        // Flushes PlayerPrefs to disk before the scene changes.
        PlayerPrefs.Save();
        SceneManager.LoadScene(levelIndex);
        // SceneManager.LoadScene completes on a later frame, so this title call runs while the old
        // scene is still active; its invokes keep going only if this object survives the load.
        StartLevelCanvas(levelIndex);
    }

    public void LoadNextLevel()
    {
        PlayerPrefs.Save();
        // Neighbouring levels are the next and previous build indices, so the build order defines
        // the level order.
        int nextScene = SceneManager.GetActiveScene().buildIndex + 1;
        SceneManager.LoadScene(nextScene);
        StartLevelCanvas(nextScene);
    }

    public void LoadPreviousLevel()
    {
        PlayerPrefs.Save();
        int previousScene = SceneManager.GetActiveScene().buildIndex - 1;
        SceneManager.LoadScene(previousScene);
        StartLevelCanvas(previousScene);
    }

    public void ReloadLevel()
    {
        // Reload Level from deathmenu when autoretry enabled
        int scene = SceneManager.GetActiveScene().buildIndex;
        // Unlike ReloadLevelSaving, this does not call PlayerPrefs.Save first.
        SceneManager.LoadScene(scene);
        StartLevelCanvas(scene);
    }

    public void ReloadLevelSaving()
    {
        // Reload Level from deathmenu when autoretry disabled -> Save coins
        PlayerPrefs.Save();
        int scene = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(scene);
        StartLevelCanvas(scene);
    }

    public void EnableCanvas(GameObject Canvas)
    {
        Canvas.SetActive(true);
    }

    public void DisableCanvas(GameObject Canvas)
    {
        Canvas.SetActive(false);
    }

    public void EnableMusic()
    {
        audioManager.SetMusicEnabled(true);
        audioManager.PlayMusic();
    }

    public void DisableMusic()
    {
        audioManager.SetMusicEnabled(false);
        audioManager.StopMusic();
    }

    public void EnableSFX()
    {
        audioManager.SetSfxEnabled(true);
    }

    public void DisableSFX()
    {
        audioManager.SetSfxEnabled(false);
    }

    public void EnableAutoRetry()
    {
        MenuManager.AutoRetry = true;
    }

    public void DisableAutoRetry()
    {
        MenuManager.AutoRetry = false;
    }

    void UpdateLevelText()
    {
        // Alpha moves 3*deltaTime of the way to 0 on each call, easing toward zero; the fade keeps
        // running until the next StartLevelCanvas cancels it.
        Text temp;
        temp = LevelText.GetComponent<Text>();
        temp.color = new Color(temp.color.r, temp.color.g, temp.color.b, Mathf.Lerp(temp.color.a, 0f, Time.deltaTime * 3));
    }

    // Update is called once per frame
    void Update()
    {
        // Each pair is switched only when the enabled button's active state disagrees with the
        // setting; the disabled button is assumed to be its opposite.
        if (audioManager.MusicEnabled() && !MusicEnabledButton.activeSelf)
        {
            MusicEnabledButton.SetActive(true);
            MusicDisabledButton.SetActive(false);
        }
         if (audioManager.MusicEnabled() == false && MusicEnabledButton.activeSelf)
        {
            MusicDisabledButton.SetActive(true);
            MusicEnabledButton.SetActive(false);
        }

        if (audioManager.SfxEnabled() && !SfxEnabledButton.activeSelf)
        {
            SfxEnabledButton.SetActive(true);
            SfxDisabledButton.SetActive(false);
        }
         if (audioManager.SfxEnabled() == false && SfxEnabledButton.activeSelf)
        {
            SfxDisabledButton.SetActive(true);
            SfxEnabledButton.SetActive(false);
        }

        if (AutoRetry && !RetryEnabledButton.activeSelf)
        {
            RetryEnabledButton.SetActive(true);
            RetryDisabledButton.SetActive(false);
        }
         if (AutoRetry == false && RetryEnabledButton.activeSelf)
        {
            RetryDisabledButton.SetActive(true);
            RetryEnabledButton.SetActive(false);
        }
    }
}
