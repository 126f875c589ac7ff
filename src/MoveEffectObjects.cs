/*
 * Scrolls each listed transform along x every frame. Any that passes endPoint is moved back to
 * startPoint's x, which makes the motion loop.
 */
using UnityEngine;

public class MoveEffectObjects : MonoBehaviour
{
    public float speed = -10;
    public Transform startPoint;
    public Transform endPoint;
    public Transform[] effectObjects;

    private void Update()
    {
        for (int k = 0; k < effectObjects.Length; k++)
        {
            // Translate with three floats moves along the object's own axes, so the default speed
            // of -10 moves it left only when it is unrotated.
            effectObjects[k].Translate(speed * Time.deltaTime, 0, 0);

            // The wrap check uses world x and only tests the left side, so it assumes leftward
            // motion.
            if (effectObjects[k].position.x < endPoint.position.x)
            {
                Vector3 p = effectObjects[k].position;
                p.x = startPoint.position.x;
                effectObjects[k].position = p;
            }
        }
    }
}
