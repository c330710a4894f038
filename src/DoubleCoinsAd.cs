using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DoubleCoinsAd : MonoBehaviour, IUnityAdsListener
{
    private Button myButton;
    private string gameId = "GAME_ID_PLACEHOLDER";
    public string myPlacementId = "rewardedVideo";

    public MenuManager mm_;
    public GameObject double_coins_panel_;
    public GameObject ask_panel_;

    public bool test_mode_;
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
            if (placementId == myPlacementId && EarnCoinsAd.ad_type == 0) /* Double Coins*/
            {
                mm_.add_coin_bonif(15);
                double_coins_panel_.SetActive(true);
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
        double_coins_panel_.SetActive(false);
    }

    public void showAskPanel()
    {
        EarnCoinsAd.ad_type = 0;
        ask_panel_.SetActive(true);
    }

    public void hideAskPanel()
    {
        ask_panel_.SetActive(false);
    }
}
