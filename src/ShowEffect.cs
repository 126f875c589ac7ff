/*
 * Plays the crit particle effect for one second per ShowCrit call, reusing one WaitForSeconds
 * built in Awake. With overlapping calls, an earlier call's Stop can end a later Play early.
 */
using UnityEngine;
using System.Collections;

public class ShowEffect : MonoBehaviour
{
    public ParticleSystem critEffect;

    private WaitForSeconds timeCrit;

    void Awake()
    {
        timeCrit = new WaitForSeconds(1);
    }

    public void ShowCrit()
    {
        StartCoroutine(WaitShowCrit());
    }

    private IEnumerator WaitShowCrit()
    {
        critEffect.Play();

        yield return timeCrit;

        critEffect.Stop();
    }
}
