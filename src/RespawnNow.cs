using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "respawn now" button of zombie mode, shown over the local player's grave marker. The player
/// comes back at the point given by SetPoint once the server has taken the gold
/// (BuyRespawnSuccess).
/// </summary>
public class RespawnNow : MonoBehaviour
{
    public static RespawnNow Instance { get; set; }

    public GameObject respawn;
    public Text respawnText;
    /// <summary>
    /// Where the button sits above the marker.
    /// </summary>
    public Vector3 offset = new Vector3(0f, 1.5f, 0f);

    private Transform ripTransform;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        respawnText.text = ZombieGUILanguageMap.Instance.dataLanguage.respawnNow;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        if (respawn.activeSelf && ripTransform != null)
        {
            respawn.transform.position = ripTransform.position + offset;
        }
    }

    /// <summary>
    /// Only the local player's marker counts; a respawn bought now happens at point.
    /// </summary>
    public void SetPoint(Vector3 point, Transform rip)
    {
        RIP ripMarker = rip.GetComponent<RIP>();
        if (ripMarker != null && ripMarker.idOfPlayer != GameManager.Instance.zombiePlayerInfo.playerID)
        {
            return;
        }
        ripTransform = rip;
        GameManager.Instance.zombiePlayerInfo.state.SetRespawnPosition(point);
        respawn.transform.position = rip.position + offset;
        respawn.SetActive(true);
    }

    /// <summary>
    /// The button's click: asks the server to respawn the player for gold.
    /// </summary>
    public void RespawnOnClick()
    {
        GameManager.Instance.signalR.zombieHub.BuyRespawn();
    }

    public void BuyRespawnSuccess()
    {
        respawn.SetActive(false);
        ripTransform = null;
    }
}
