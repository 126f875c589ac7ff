using UnityEngine;

/// <summary>
/// Screen of the Mission scene: the mission rows on the map, the map previews they show and the
/// notice dialog.
/// </summary>
public class MissionMenu : MonoBehaviour
{
    public BaseNoticeDialog missionDialog;

    /// <summary>
    /// Map pictures indexed by MissionInfo.map.
    /// </summary>
    public Sprite[] mapPreview;

    public MissionRow[] missionRows;

    [HideInInspector]
    public int selectedMissionID = -1;

    private static MissionMenu instance;

    public static MissionMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MissionMenu>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Called by the row the player picked (which has already lit itself and set
    /// MissionData.missionID); every other row is dimmed.
    /// </summary>
    public void OnSelectMissionRow(int id)
    {
        selectedMissionID = id;
        for (int i = 0; i < missionRows.Length; i++)
        {
            if (missionRows[i].id != id)
            {
                missionRows[i].OnMissionRowSelected(false);
            }
        }
    }
}
