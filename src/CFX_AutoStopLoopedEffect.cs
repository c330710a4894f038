/*
 * Counts down effectDuration seconds from each enable, then stops the particle system with its
 * children and disables a CFX_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{

    private float currentDuration = 0f;
    public float effectDuration = 2.5f;

    void OnEnable()
    {
        currentDuration = effectDuration;
    }

    void Update()
    {
        // Skipped once the timer reaches zero, so the stop runs once per enable.
        if (currentDuration > 0)
        {
            currentDuration -= Time.deltaTime;
            if (currentDuration <= 0)
            {
                GetComponent<ParticleSystem>().Stop(true);

                CFX_Demo_Translate obj = gameObject.GetComponent<CFX_Demo_Translate>();
                if (obj != null)
                    obj.enabled = false;
            }
        }
    }
}
