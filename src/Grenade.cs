/*
 * Turns a grenade object into a timed explosion. Enabling it schedules DeActive after 1.25
 * seconds; DeActive plays sound and camera shake, damages tagged targets with colliders within 2
 * units, splashes water, then disables the object. The disable runs OnDisable, which emits the
 * shared explosion particles, returns the grenade to GameController's grenadePool and parks it. An
 * isStart instance skips the fuse and explosion: Start disables it at once so it only goes to the
 * pool, and OnDisable clears the flag so later enables arm normally.
 */
using UnityEngine;

public class Grenade : ExtendBehaviour2D
{
    [HideInInspector]
    public int throwerId;

    public bool isStart;

    /// <summary>
    /// Reused buffer for the overlap query; it holds at most 12 results, so further colliders in
    /// the blast radius are not reported.
    /// </summary>
    Collider2D[] colls = new Collider2D[12];
    public override void Awake()
    {
        base.Awake();
    }
    void OnEnable()
    {
        if (!isStart)
        {
            // The fuse is started by method name, so renaming DeActive silently stops the grenade
            // from exploding.
            Invoke("DeActive", 1.25f);
        }
    }

    void Start()
    {
        if (isStart)
        {
            gameObject.SetActive(false);
        }
    }
    void OnDisable()
    {
        // Cancels any pending fuse, so a grenade disabled before exploding cannot go off later
        // after being reused.
        CancelInvoke();
        // Without GameController or its explosion system or pool, the grenade is neither pooled
        // nor moved, and isStart keeps its value.
        if (GameController.Instance == null || GameController.Instance.explosionS == null || GameController.Instance.grenadePool == null)
            return;
        if (!isStart)
        {
            GameController.Instance.explosionS.transform.position = transform.position;
            GameController.Instance.explosionS.Emit();
        }
        // Runs after every disable, whether the grenade exploded or was an isStart instance; y 500
        // is a fixed parking position.
        GameController.Instance.grenadePool.Store(this);
        transform.position = Vector3.up * 500;
        isStart = false;
    }
    void DeActive()
    {
        if (GameController.Instance.InRangeSound(transform.position))
        {
            GameplaySoundManager.Instance.PlayExplosion(1);
        }
        // Squared distance, so 64 means 8 units. Shake is 0.22 - dist/300: at dist 0 it is 0.22,
        // at 30 it is 0.12, and at 64 about 0.0067.
        float dist = (transform.position - GameController.Instance.playerTrans.position).sqrMagnitude;
        if (dist <= 64)
            GameController.Instance.cameraController.AddShake(0.22f - dist / 100 / 3);
        int colliderCount = Physics2D.OverlapCircleNonAlloc(transform.position, 2f, colls, (int)GameController.Instance.explosionAffectLayer);

        for (int i = 0; i < colliderCount; i++)
        {
            // Targets are identified by the collider's parent. Colliders with no parent are
            // skipped, including a parentless Water collider.
            if (colls[i].transform.parent == null) continue;
            Transform target = colls[i].transform.parent;
            if (target.CompareTag("Player"))
            {
                GameController.Instance.PlayerController.GetDamage(100, throwerId, WeaponType.GRENADE, BodyPart.BODY, transform.position, false);
            }
            else if (target.CompareTag("Enemy"))
            {
                HeroController hero;
                // Enemy parent names must be integer ids, since int.Parse throws FormatException
                // otherwise. A hero with that id takes precedence; otherwise an online AI is
                // damaged only while its Hp is above zero.
                hero = GameController.Instance.GetHeroController(int.Parse(target.name));
                if (hero)
                {
                    hero.GetDamage(100, throwerId, WeaponType.GRENADE, BodyPart.BODY, transform.position, false);
                }
                else
                {
                    AIController aiController = GameController.Instance.GetAIController(int.Parse(target.name));
                    if (aiController && aiController.onlineBotInfo.stateData.Hp > 0)
                    {
                        aiController.GetDamage(100, throwerId, WeaponType.GRENADE, BodyPart.BODY, transform.position, false, null);
                    }
                }
            }
            else if (target.CompareTag("Bot"))
            {
                // Offline bots are found by object name and receive their own shooterTag as the
                // last argument.
                AIController bot = GameController.Instance.offlineController.GetAiControlByGameobjectName(target.name);
                if (bot)
                {
                    bot.GetDamage(100, throwerId, WeaponType.GRENADE, BodyPart.BODY, transform.position, false, bot.shooterTag);
                }
            }
            else if (target.CompareTag("Friend"))
            {
                // Friend targets resolve like Bot in offline play and like Enemy in any other
                // mode.
                if (GameManager.playMode == PlayMode.OFFLINE)
                {
                    AIController bot = GameController.Instance.offlineController.GetAiControlByGameobjectName(target.name);
                    if (bot)
                    {
                        bot.GetDamage(100, throwerId, WeaponType.GRENADE, BodyPart.BODY, transform.position, false, bot.shooterTag);
                    }
                }
                else
                {
                    HeroController hero = GameController.Instance.GetHeroController(int.Parse(target.name));
                    if (hero)
                    {
                        hero.GetDamage(100, throwerId, WeaponType.GRENADE, BodyPart.BODY, transform.position, false);
                    }
                    else
                    {
                        AIController bot = GameController.Instance.GetAIController(int.Parse(target.name));
                        if (bot && bot.onlineBotInfo.stateData.Hp > 0)
                        {
                            bot.GetDamage(100, throwerId, WeaponType.GRENADE, BodyPart.BODY, transform.position, false, null);
                        }
                    }
                }

            }
            else if (target.CompareTag("Zombie"))
            {
                ZombieController zombie = GameController.Instance.zombieModeController.GetZombieControllerById(int.Parse(target.name));
                if (zombie != null)
                {
                    zombie.GetDamage(100, throwerId, WeaponType.GRENADE, BodyPart.BODY, transform.position, false);
                }
            }
            else if (colls[i].transform.CompareTag("Water"))
            {
                // The water surface height comes from the water collider's y. Ripples, plus
                // splashes 0.2 above them, are emitted at x, then x-0.3, then x+0.3 (the -0.3 and
                // +0.6 steps), reusing the same two particle systems.
                Vector3 pos = transform.position;
                pos.y = colls[i].transform.position.y;
                GameController.Instance.bulletWaterImpactRipple.transform.position = pos;
                GameController.Instance.bulletWaterImpactRipple.Emit();
                GameController.Instance.bulletWaterImpact.transform.position = pos + Vector3.up * 0.2f;
                GameController.Instance.bulletWaterImpact.Emit();
                pos.x -= 0.3f;
                GameController.Instance.bulletWaterImpactRipple.transform.position = pos;
                GameController.Instance.bulletWaterImpactRipple.Emit();
                GameController.Instance.bulletWaterImpact.transform.position = pos + Vector3.up * 0.2f;
                GameController.Instance.bulletWaterImpact.Emit();
                pos.x += 0.6f;
                GameController.Instance.bulletWaterImpactRipple.transform.position = pos;
                GameController.Instance.bulletWaterImpactRipple.Emit();
                GameController.Instance.bulletWaterImpact.transform.position = pos + Vector3.up * 0.2f;
                GameController.Instance.bulletWaterImpact.Emit();
            }
        }
        // Disabling triggers OnDisable, which emits the explosion and returns the grenade to the
        // pool.
        gameObject.SetActive(false);
    }
}
