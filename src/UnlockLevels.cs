/*
 * Makes this level's button interactable once the saved unlock count, 1 by default, is at least
 * id_.
 */
using UnityEngine;

public class UnlockLevels : MonoBehaviour
{
    public int id_;
    public static int unlockedLevels_;

    // Use this for initialization
    void Start()
    {
        unlockedLevels_ = PlayerPrefs.GetInt("UnlockedLevels", 1);
        if(unlockedLevels_ >= id_)
        {
            GetComponent<UnityEngine.UI.Button>().interactable = true;
        }
    }
}
