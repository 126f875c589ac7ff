/*
 * A grave marker for a dead player in zombie mode, registered by player id in the zombie mode
 * controller's list, that shows a revive progress bar. A collider whose parent is tagged Player
 * starts a revive on the hub when it enters. Update then sends a continue call every half second
 * while it stays, and leaving sends an end call. The bar's height follows the dead player's
 * reviveTime measured against maxReviveTime, which SetDeadPlayerInfo sets. Hub calls identify the
 * marker by its GameObject name, which ShowInPossition sets to the id.
 */
using UnityEngine;

public class RIP : MonoBehaviour
{
	[HideInInspector] public int idOfPlayer;
    public GameObject progressFrame;
	public GameObject progress;
	public TextMesh tutHelp;
    public ZombiePlayer playerInfo;

    /// <summary>
    /// Seconds: the controller's value divided by 1000. It is left unchanged when there is no
    /// signalR connection.
    /// </summary>
    float maxReviveTime;
    float time = 0;
	int numberPlayerHelpping;
    public bool isPlayerInside = false;
    /// <summary>
    /// The y component holds the bar's current drawn height; x and z stay at 1.
    /// </summary>
    private Vector3 scale = new Vector3(1, 0, 1);
    private float scaleY;

    /// <summary>
    /// Counts Player and Friend colliders inside: incremented on enter, decremented on exit.
    /// </summary>
    private int playerInsideNumber;

    public void SetDeadPlayerInfo(ZombiePlayer deadPlayer)
    {
        playerInfo = deadPlayer;
        if(GameManager.Instance.signalR != null)
           maxReviveTime = GameManager.Instance.signalR.zombieHub.controller.maxReviveTime / 1000f;

        scale.y = 0;
        isPlayerInside = false;
        time=0;
        playerInsideNumber=0;
    }

    // Use this for initialization
    void Start()
    {
        tutHelp.text = ZombieGUILanguageMap.Instance.dataLanguage.help;
    }

    void OnEnable()
    {
        progress.transform.localScale=scale;
         isPlayerInside=false;
    }

    void OnDisable()
    {
        progressFrame.SetActive(false);
    }

    public void FirstCheck()
    {
        Collider2D[] colliders = new Collider2D[20];
        // Finds up to 20 colliders in a radius-0.5 circle half a unit above the marker and replays
        // each one through OnTriggerEnter2D.
        int n = Physics2D.OverlapCircleNonAlloc(transform.position + Vector3.up * 0.5f, 0.5f, colliders, GameController.Instance.explosionAffectLayer);
        for (int i = 0; i < n; i++)
        {
            OnTriggerEnter2D(colliders[i]);
        }
    }

    public void ShowInPossition(Vector3 position, int id, bool isAdded = false)
    {
        idOfPlayer = id;
        // The hub calls parse this name back to an int, so it must stay the plain id.
        name = id+"";
        transform.position = position;

        // Pass isAdded as true when moving an already registered marker, so the id is not added to
        // ripList a second time.
        if(!isAdded)
        {
            GameController.Instance.zombieModeController.ripList.Add(id, this);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.parent != null && other.transform.parent.CompareTag("Player"))
        {
            time = 0;
            GameManager.Instance.signalR.zombieHub.StartRevivePlayer(int.Parse(gameObject.name));
                isPlayerInside = true;
        }

        if(other.transform.parent!=null)
        {
            if (other.transform.parent.CompareTag("Player") || other.transform.parent.CompareTag("Friend"))
            {
                if (!progressFrame.gameObject.activeInHierarchy)
                {
                    progressFrame.SetActive(true);
                }
                playerInsideNumber++;
            }
        }

        if(other.CompareTag("Finish"))
        {
            if (GameController.Instance.zombieModeController.ripList.ContainsKey(idOfPlayer))
            {
                HeroController hero = GameController.Instance.GetHeroController(idOfPlayer);
                if (hero != null)
                {
                    // Moves the marker to the respawn node indexed by the hero's respawnPointId,
                    // without registering it again.
                    ShowInPossition(GameController.Instance.zombieModeController.PlayerSpawnPoint.nodeList[hero.zombiePlayerInfo.state.respawnPointId].position, idOfPlayer, true);
                    RespawnNow.Instance.SetPoint(transform.position,transform);
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.transform.parent != null && other.transform.parent.CompareTag("Player"))
        {
            GameManager.Instance.signalR.zombieHub.EndRevivePlayer(int.Parse(gameObject.name));
            isPlayerInside = false;
            time=0;
        }

        if(other.transform.parent!=null)
        {
            if (other.transform.parent.CompareTag("Player") || other.transform.parent.CompareTag("Friend"))
            {
                playerInsideNumber--;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isPlayerInside)
        {
            time += Time.deltaTime;
            // Throttles hub calls: at 60 fps roughly 30 frames pass between calls.
            if (time >= 0.5f)
            {
                GameManager.Instance.signalR.zombieHub.ContinueRevivePlayer(int.Parse(gameObject.name));
                time = 0;
            }
        }

        // Example: maxReviveTime 10 and reviveTime 7 give 0.3. The Lerp then eases the drawn
        // height toward it rather than jumping.
        scaleY = (maxReviveTime - playerInfo.reviveTime) / maxReviveTime;
        scale.y = Mathf.Lerp(scale.y, scaleY, Time.deltaTime);
        progress.transform.localScale = scale;

        // The frame hides once the bar is near zero. At exactly 0.001 neither branch runs.
        if (scaleY < 0.001 && progressFrame.activeInHierarchy)
        {
            progressFrame.SetActive(false);
        }
        else if (scaleY > 0.001 && !progressFrame.activeInHierarchy)
        {
            progressFrame.SetActive(true);
        }
    }
}
