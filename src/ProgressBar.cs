/*
 * Fills a slider with how far CurrentPoint has come toward FinalPoint, with the bar's maximum set
 * to the straight start-to-end distance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ProgressBar : MonoBehaviour
{
    GameObject StartingPoint;
    GameObject CurrentPoint;
    GameObject FinalPoint;
    Slider LevelProgressBar;

    float LevelDistance;
    float DistanceToEnd;

	// Use this for initialization
	void Start ()
    {
        StartingPoint = GameObject.Find("StartingPoint");
        CurrentPoint = GameObject.Find("CurrentPoint");
        FinalPoint = GameObject.Find("FinalPoint");
        LevelProgressBar = GameObject.Find("LevelProggressBar").GetComponent<Slider>();

        LevelDistance = Vector3.Distance(StartingPoint.transform.position, FinalPoint.transform.position);

        LevelProgressBar.maxValue = LevelDistance;
    }
	
	// Update is called once per frame
	void Update ()
    {
        DistanceToEnd = Vector3.Distance(CurrentPoint.transform.position, FinalPoint.transform.position);

        // Progress is total length minus the remaining straight distance: a 100-unit level with 30
        // left sets 70.
        LevelProgressBar.value = LevelDistance - DistanceToEnd;
    }
}
