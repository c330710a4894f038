/*
 * Keeps the assigned menu manager, canvas, event system, audio manager and banner, plus this
 * script's own object, alive across scene loads through DontDestroy, and DestroyAll destroys that
 * same set. DontDestroyOnLoad acts on root objects, so the assigned objects should be scene roots.
 */
using UnityEngine;

public class DontDestroyScript : MonoBehaviour
{
    public GameObject MenuManager;
    public GameObject MenuCanvas;
    public GameObject EventSystem;
    public GameObject audioManager;
    public GameObject banner;

    public void DontDestroy()
    {
        GameObject.DontDestroyOnLoad(this.MenuManager);
        GameObject.DontDestroyOnLoad(MenuCanvas);
        GameObject.DontDestroyOnLoad(EventSystem);
        GameObject.DontDestroyOnLoad(audioManager);
        GameObject.DontDestroyOnLoad(banner);
        GameObject.DontDestroyOnLoad(gameObject);
    }

    public void DestroyAll()
    {
        Destroy(MenuManager);
        Destroy(MenuCanvas);
        Destroy(EventSystem);
        Destroy(audioManager);
        Destroy(this.gameObject);
        Destroy(banner);
    }
}
