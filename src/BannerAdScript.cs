/*
 * Initializes the ads service on Start and shows a banner on request unless an "AdsRemoved"
 * preference exists. Only the key's presence matters, not its value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class BannerAdScript : MonoBehaviour
{
    private bool ads_removed_;
    public string game_id_= "GAME_ID_PLACEHOLDER";
    public string placement_id_= "bannerPlacement";
    public bool test_mode_ = true;

    private void Start()
    {
        Advertisement.Initialize(game_id_, test_mode_);

        if (PlayerPrefs.HasKey("AdsRemoved"))
        {
            ads_removed_ = true;
        }
        else
        {
            ads_removed_ = false;
        }
    }

    public void showBanner()
    {
        if (!ads_removed_)
        {
            StartCoroutine(ShowBannerWhenReady());
        }
    }

    public void hideBanner()
    {
        Advertisement.Banner.Hide();
    }
    
    IEnumerator ShowBannerWhenReady()
    {
        // Polls every 0.2 seconds and stops waiting as soon as either the banner is loaded or the
        // placement reports ready.
        while (!Advertisement.Banner.isLoaded&&!Advertisement.IsReady(placement_id_))
        {
            yield return new WaitForSeconds(0.2f); 
        }
        Advertisement.Banner.Show(placement_id_);
    }
}
