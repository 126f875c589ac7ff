/*
 * Draws a health bar by scaling the sprite's width in proportion to HP / MaxHP and tinting it by
 * thirds. Awake records the starting x scale as the full length. MaxHP should be set before SetHp
 * or SetZombieHp is called.
 */
using UnityEngine;

public class HpDisplay : ExtendBehaviour2D
{

    public Color goodHealth;
    public Color mediumHealth;
    public Color badHealth;

    private float originalLength;
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Starts at 1 so that a ratio computed before MaxHP is set does not divide by zero.
    /// </summary>
    private int maxHp = 1;
    public int MaxHP
    {
        get { return maxHp; }
        set { maxHp = value; }
    }

    public override void Awake()
    {
        base.Awake();
        originalLength = transform.localScale.x;
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetHp(int newHp, bool isOtherPlayer = false)
    {
        // Calls for another player leave the bar unchanged; SetZombieHp has no such check.
        if (isOtherPlayer)
        {
            return;
        }
        float calculateHp = (float)newHp / (float)maxHp;
        // Change the length via the transform's scale
        Vector3 scale = transform.localScale;
        // The width is clamped to 0..1.5: with an original length of 1, MaxHP 200 and HP 100 it
        // becomes 0.5, which also gets the medium colour because 0.5 lies between 0.3333 and
        // 0.6666.
        scale.x = Mathf.Clamp(originalLength * calculateHp, 0, 1.5f);
        transform.localScale = scale;
        if (calculateHp > 0.6666f)
        {
            spriteRenderer.color = goodHealth;
        }
        else if (calculateHp > 0.3333f)
        {
            spriteRenderer.color = mediumHealth;
        }
        else
        {
            spriteRenderer.color = badHealth;
        }
    }

    public void SetZombieHp(int newHp)
    {
        float calculateHp = (float)newHp / (float)maxHp;
        // Change the length via the transform's scale
        Vector3 scale = transform.localScale;
        scale.x = Mathf.Clamp(originalLength * calculateHp, 0, 1.5f);
        transform.localScale = scale;
        if (calculateHp > 0.6666f)
        {
            spriteRenderer.color = goodHealth;
        }
        else if (calculateHp > 0.3333f)
        {
            spriteRenderer.color = mediumHealth;
        }
        else
        {
            spriteRenderer.color = badHealth;
        }
    }
}
