/*
 * Runs a particle system on a repeating cycle: it starts 35 seconds in, then at 42 seconds it
 * stops and the count restarts.
 */
using UnityEngine;

public class Lavar : MonoBehaviour
{
    public ParticleSystem lavar;
    private float timer = 0;

    private void Update()
    {
        timer += Time.deltaTime;

        if(timer >= 35 && !lavar.isPlaying)
        {
            lavar.Play(true);
        }
        else if(timer >= 42 && lavar.isPlaying)
        {
            timer = 0;
            lavar.Stop(true);
        }
    }
}
