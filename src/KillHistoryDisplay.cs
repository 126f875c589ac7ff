using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The kill feed: the newest kill on the first row, each kept for showTime seconds. When all rows
/// are taken, the oldest kill makes room.
/// </summary>
public class KillHistoryDisplay : MonoBehaviour
{
    public static KillHistoryDisplay Instance { get; set; }

    /// <summary>
    /// One icon for each KillMethod, in the enum's order.
    /// </summary>
    public Sprite[] killMethod;
    public KillHistoryRow[] rows;
    public float showTime = 5f;

    private KillHistoryPool killHistoryPool;
    private List<KillHistoryMessage> messages;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Init();
        UpdateRows();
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
        Init();
        bool isChanged = false;
        // The oldest messages are at the end of the list.
        for (int i = messages.Count - 1; i >= 0; i--)
        {
            if (Time.time - messages[i].lastUpdate >= showTime)
            {
                killHistoryPool.Add(messages[i]);
                messages.RemoveAt(i);
                isChanged = true;
            }
        }
        if (isChanged)
        {
            UpdateRows();
        }
    }

    public void AddKill(string killName, string deathName, SoldierTeam killSide, SoldierTeam deadSide, KillMethod method)
    {
        Init();
        KillHistoryMessage message = killHistoryPool.Get();
        if (message == null)
        {
            if (messages.Count == 0)
            {
                return;
            }
            message = messages[messages.Count - 1];
            messages.RemoveAt(messages.Count - 1);
        }

        message.killName = killName;
        message.deathName = deathName;
        message.killSide = killSide;
        message.deadSide = deadSide;
        message.killMethod = method;
        message.lastUpdate = Time.time;
        messages.Insert(0, message);
        UpdateRows();
    }

    /// <summary>
    /// One message for each row.
    /// </summary>
    private void Init()
    {
        if (killHistoryPool == null)
        {
            killHistoryPool = new KillHistoryPool(rows.Length);
            messages = new List<KillHistoryMessage>(rows.Length);
        }
    }

    private void UpdateRows()
    {
        for (int i = 0; i < rows.Length; i++)
        {
            if (i < messages.Count)
            {
                rows[i].UpdateMessage(messages[i]);
            }
            else
            {
                rows[i].Clear();
            }
        }
    }
}
