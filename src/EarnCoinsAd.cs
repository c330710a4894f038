using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class EarnCoinsAd : MonoBehaviour, IUnityAdsListener
{
    private Button myButton;
    private string gameId = "GAME_ID_PLACEHOLDER";
    public string myPlacementId = "rewardedVideo";

    public MenuManager mm_;
    public Text coinNumber_;
    public GameObject earn_coins_panel_;
    public GameObject ask_panel_;

    public bool test_mode_;

    public static int ad_type = 1;
    void Start()
    {
        // Set interactivity to be dependent on the Placement’s status:
        myButton = GetComponent<Button>();
        myButton.interactable = Advertisement.IsReady(myPlacementId);

        // Map the ShowRewardedVideo function to the button’s click listener:
        if (myButton) myButton.onClick.AddListener(ShowRewardedVideo);
        // Initialize the Ads listener and service:
        Advertisement.AddListener(this);
        Advertisement.Initialize(gameId, test_mode_);
    }

    void OnDestroy()
    {
        Advertisement.RemoveListener(this);
    }

    void ShowRewardedVideo()
    {
        // Show the ad:
        Advertisement.Show(myPlacementId);
    }

    // Implement IUnityAdsListener interface methods:
    public void OnUnityAdsReady(string placementId)
    {
        // If the ready Placement is rewarded, activate the button: 
        if (placementId == myPlacementId)
        {
            myButton.interactable = true;
        }
    }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        // Define conditional logic for each ad completion status:
        if (showResult == ShowResult.Finished)
        {
            // Reward the user for watching the ad to completion.
            if (placementId == myPlacementId && ad_type == 1) /* Earn 500 coins */
            {
                LowerCoins.normalCoins_ = PlayerPrefs.GetInt("NormalCoins",0);
                LowerCoins.normalCoins_ += 500;
                coinNumber_.text = LowerCoins.normalCoins_.ToString();
                PlayerPrefs.SetInt("NormalCoins", LowerCoins.normalCoins_);
                PlayerPrefs.Save();

                earn_coins_panel_.SetActive(true);
            }
        }
        else if (showResult == ShowResult.Skipped)
        {
            // Do not reward the user for skipping the ad.
        }
        else if (showResult == ShowResult.Failed)
        {
            Debug.LogWarning("The ad did not finish due to an error.");
        }
    }

    public void OnUnityAdsDidError(string message)
    {
        // Log the error.
        Debug.Log(message);
    }

    public void OnUnityAdsDidStart(string placementId)
    {
        // Optional actions to take when the end-users triggers an ad.
    }

    public void hidePanel()
    {
        earn_coins_panel_.SetActive(false);
    }

    public void showAskPanel()
    {
        ad_type = 1;
        ask_panel_.SetActive(true);
    }

    public void hideAskPanel()
    {
        ask_panel_.SetActive(false);
    }
}
