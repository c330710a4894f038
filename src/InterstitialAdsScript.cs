/*
 * Counts deaths and wins and shows a video interstitial once a count passes its configured
 * frequency. Counting and ads are skipped entirely when an "AdsRemoved" preference exists.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class InterstitialAdsScript : MonoBehaviour
{
    public int win_ad_freq_;
    public int death_ad_freq_;
    private int death_count_, win_count_;

    private bool ads_removed_;
    public string game_id_ = "GAME_ID_PLACEHOLDER";
    public string placement_id_ = "video";
    public bool test_mode_ = true;

    // Start is called before the first frame update
    void Start()
    {
        Advertisement.Initialize(game_id_, test_mode_);
        win_count_ = 0;
        death_count_ = 0;
        if (PlayerPrefs.HasKey("AdsRemoved"))
        {
            ads_removed_ = true;
        }
        else
        {
            ads_removed_ = false;
        }
    }

    public void death()
    {
        if (!ads_removed_)
        {
            death_count_ = death_count_ + 1;
            // The check is strictly greater, so with death_ad_freq_ 3 the ad plays on the fourth
            // death, then the count starts over.
            if (death_count_ > death_ad_freq_)
            {
                Advertisement.Show(placement_id_);
                death_count_ = 0;
            }
        }
    }

    public void win()
    {
        if (!ads_removed_)
        {
            win_count_ = win_count_ + 1;
            // A win clears the death count, so deaths are only counted since the last win.
            death_count_ = 0;
            if (win_count_ > win_ad_freq_)
            {
                // Game time is slowed to 1% before the ad is shown.
                Time.timeScale = 0.01f;
                Advertisement.Show(placement_id_);
                win_count_ = 0;
            }
        }
    }
}
