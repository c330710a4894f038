/*
 * Runs the tutorial by slowing the game when this object enters one of four named trigger zones
 * and restoring normal speed when it leaves. On entry, the time scale is multiplied by 0.06 and
 * music pitch drops to 0.75; zones 1, 3 and 4 also show a swipe hint. On exit, time scale and
 * pitch return to 1 and the hint is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour
{
    PlayerController player;
    AudioManager sound;

    public GameObject swipe;
    public GameObject swipe_up;
    public GameObject swipe_down;

    public bool tutorial_one;

    void Start()
    {
        tutorial_one = false;

        player = GameObject.Find("Player").GetComponent<PlayerController>();
        sound = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        // The hints are the first three children of the Swipes object, in that order.
        swipe = GameObject.Find("Swipes").transform.GetChild(0).gameObject;
        swipe_up = GameObject.Find("Swipes").transform.GetChild(1).gameObject;
        swipe_down = GameObject.Find("Swipes").transform.GetChild(2).gameObject;
    }

    void OnTriggerEnter(Collider other)
    {
        // Zone 1 slows the game only while the player is on the middle rail, yet leaving it resets
        // speed either way.
        if(player.rail() == 0 && other.gameObject.name == "SlideTutorial_1")
        {
            swipe.SetActive(true);
            // Multiplying instead of setting compounds across overlapping zones: two at once give
            // 0.0036, and leaving either one restores 1.
            Time.timeScale *= 0.06f;
            sound.SetMusicPitch(0.75f);
        }
        if(other.gameObject.name == "SlideTutorial_2")
        {
            Time.timeScale *= 0.06f;
            sound.SetMusicPitch(0.75f);
        }
        if(other.gameObject.name == "SlideTutorial_3")
        {
            swipe_up.SetActive(true);
            Time.timeScale *= 0.06f;
            sound.SetMusicPitch(0.75f);
        }
        if(other.gameObject.name == "SlideTutorial_4")
        {
            swipe_down.SetActive(true);
            Time.timeScale *= 0.06f;
            sound.SetMusicPitch(0.75f);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.gameObject.name == "SlideTutorial_1")
        {
            Time.timeScale = 1.0f;
            sound.SetMusicPitch(1.0f);
            swipe.SetActive(false);
        }
        if(other.gameObject.name == "SlideTutorial_2")
        {
            Time.timeScale = 1.0f;
            sound.SetMusicPitch(1.0f);
        }
        if(other.gameObject.name == "SlideTutorial_3")
        {
            Time.timeScale = 1.0f;
            sound.SetMusicPitch(1.0f);
            swipe_up.SetActive(false);
        }
        if(other.gameObject.name == "SlideTutorial_4")
        {
            Time.timeScale = 1.0f;
            sound.SetMusicPitch(1.0f);
            swipe_down.SetActive(false);
        }
    }
}
