/*
 * Drives the slide-down mission panel: one text, bar and success icon per sub-mission of the
 * current offline mission. Init fills parallel arrays of type, requirement, description, last
 * value and state. CheckCurrentState then asks GameController for live values and limit checks and
 * passes each result to ShowProgressBar. ShowProgressBar animates the bar only when the value or
 * state changes. While the panel is open Update refreshes every frame, and LastCheck sets the
 * final pass or fail using GameController's full sub-mission check.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionProgress : MonoBehaviour
{
    //currentValue = -1 when we init, after we compare the new value with current before Animate the bar
    public RectTransform rect;

    /// <summary>
    /// Set externally; a FAILED to DOING change resets colors only while this is true, and that
    /// change clears it again.
    /// </summary>
    public bool NewRound;

    bool isShow;

    public Text[] textProgress;
    public Image[] progressBar;
    public Image[] successImage;
    /// <summary>
    /// Shared by bar and text so a succeeded or failed row shows a single color.
    /// </summary>
    Color32 successColor = new Color32(248, 193, 0, 255);
    Color32 failedColor = new Color32(218, 20, 0, 255);

    public Image buttonImage;

    /// <summary>
    /// Entries are indexed like the sub-mission list; all start as DOING in Init.
    /// </summary>
    SubMissionState[] subMissionsState;

    Vector2 targetShow;
    Vector2 targetHide;

    MissionType[] subMissionsType;

    Requirement[] targetReq;

    int[] currentValue;

    string[] descSubMission;

    void Start()
    {
        // The rest position in the scene counts as hidden, and shown is one panel height lower. An
        // anchored y of 0 with a 200 high rect shows at -200.
        targetHide = rect.anchoredPosition;
        targetShow = rect.anchoredPosition - new Vector2(0, rect.rect.height);
    }

    /// <summary>
    /// Arrays are only allocated for offline non-tutorial play; elsewhere they stay null, and
    /// CheckCurrentState, LastCheck and an open panel's Update need them.
    /// </summary>
    public void Init()
    {
        //load data only for battle
        if (GameManager.offlineMode != OfflineMode.TUTORIAL && GameManager.playMode == PlayMode.OFFLINE)
        {
            int numberSubmission = MissionData.missionController.missionInfo.sub_mission.Count;

            subMissionsType = new MissionType[numberSubmission];
            targetReq = new Requirement[numberSubmission];
            descSubMission = new string[numberSubmission];
            currentValue = new int[numberSubmission];

            subMissionsState = new SubMissionState[numberSubmission];

            for (int i = 0; i < numberSubmission; i++)
            {
                subMissionsType[i] = (MissionType)MissionData.missionController.missionInfo.sub_mission[i].type;
                targetReq[i] = MissionData.missionController.GetMissionRequirements(i, MissionData.difficulty);
                // Starting at -1 means the first DOING update with value 0 still differs and draws
                // the text and bar.
                currentValue[i] = -1;

                descSubMission[i] = GetMiniDesc(i);
                subMissionsState[i] = SubMissionState.DOING;
            }
        }
    }

    public void CheckCurrentState()
    {
        // Limits are checked before the value, so a broken limit marks a row FAILED even when its
        // target is reached.
        for (int i = 0; i < subMissionsType.Length; i++)
        {
            int currentV = GameController.Instance.GetCurrentValueForType(subMissionsType[i]);
            if (GameController.Instance.CheckRequirementLimit(targetReq[i].limit) == false)
            {
                ShowProgressBar(currentV, i, SubMissionState.FAILED);
            }
            else if (currentV >= targetReq[i].value)
            {
                // A DEATH row that reaches its target has gone over the allowed deaths and turns
                // FAILED. Below the target it stays DOING, and only LastCheck can mark it SUCCESS.
                if (subMissionsType[i] == MissionType.DEATH)
                {
                    ShowProgressBar(currentV, i, SubMissionState.FAILED);
                }
                else
                {
                    ShowProgressBar(currentV, i, SubMissionState.SUCCESS);
                }
            }
            else
            {
                ShowProgressBar(currentV, i, SubMissionState.DOING);
            }
        }
    }

    private string GetMiniDesc(int indexSubmission)
    {
        string missionDescription = MissionDescription.GetDescription(MissionData.missionController.missionInfo.sub_mission[indexSubmission]);
        return missionDescription;
    }

    void ShowProgressBar(int value, int index, SubMissionState nextState)
    {
        // With an unchanged state only DOING redraws, and only when the value moved; SUCCESS and
        // FAILED rows are left as they are.
        if (nextState == subMissionsState[index])
        {
            if (nextState == SubMissionState.DOING)
            {
                if (value != currentValue[index])
                {
                    textProgress[index].text = descSubMission[index] + " : " + value.ToString() + "/" + targetReq[index].value.ToString();

                    // Bar width is value over target, clamped to 0..1; 3 of 10 scales to 0.3 over
                    // half a second.
                    LeanTween.scaleX(progressBar[index].gameObject, Mathf.Clamp((float)value / targetReq[index].value, 0, 1), 0.5f);
                }
            }
        }
        else
        {
            //when next state change
            if (nextState == SubMissionState.SUCCESS)
            {
                progressBar[index].color = successColor;
                textProgress[index].color = successColor;
                successImage[index].enabled = true;

                textProgress[index].text = descSubMission[index] + " : " + MapLanguageMapping.Instance.dataLanguage.missionSuccess;

                // Pending tweens on the bar are cancelled so an older partial fill cannot override
                // the full or empty end state.
                LeanTween.cancel(progressBar[index].gameObject);
                LeanTween.scaleX(progressBar[index].gameObject, 1, 1f);
            }
            else if (nextState == SubMissionState.FAILED)
            {
                progressBar[index].color = failedColor;
                textProgress[index].color = failedColor;

                textProgress[index].text = descSubMission[index] + " : " + MapLanguageMapping.Instance.dataLanguage.missionFailed;

                LeanTween.cancel(progressBar[index].gameObject);
                LeanTween.scaleX(progressBar[index].gameObject, 0, 1f);
            }
            else if (subMissionsState[index] == SubMissionState.FAILED)
            {
                // Leaving FAILED only recolors the row when the requirement has a TIME limit and a
                // new round has been flagged.
                foreach (var limit in targetReq[index].limit)
                {
                    if (limit.limit_type == (int)MissionLimit.TIME)
                    {
                        if (NewRound)
                        {
                            if (nextState == SubMissionState.DOING)
                            {
                                progressBar[index].color = Color.white;
                                textProgress[index].color = Color.white;
                            }
                            else
                            {
                                progressBar[index].color = successColor;
                                textProgress[index].color = successColor;
                            }
                        }
                    }
                }
                NewRound = false;
            }
        }

        // State and value are saved after every call, so the next call compares against this one.
        subMissionsState[index] = nextState;
        currentValue[index] = value;
    }

    public void DragMissionInfo()
    {
        // Each call flips the panel. The button image is mirrored vertically while shown, so its
        // arrow points the other way.
        isShow = !isShow;
        Vector3 newScale = Vector3.one;

        if(isShow)
        {
            newScale.y = -1;
        }

        buttonImage.transform.localScale = newScale;

        // Running moves on the rect are cancelled so a quick second tap reverses the slide instead
        // of fighting the first one.
        LeanTween.cancelAll(rect);

        if (isShow)
        {
            // Rows are refreshed before the slide starts, so the panel shows current values as it
            // appears.
            CheckCurrentState();

            // Timing ignores time scale so the panel can still slide while the game is paused.
            LeanTween.moveY(rect, targetShow.y, 2f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutQuart);
        }
        else
        {
            LeanTween.moveY(rect, targetHide.y, 2f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutQuart);
        }
    }

    /// <summary>
    /// Uses GameController's full sub-mission check, which counts a DEATH row as passed when it
    /// stays under its target. Passing 0 as the value only matters for DOING, so the final SUCCESS
    /// or FAILED look is not affected.
    /// </summary>
    public void LastCheck()
    {
        for (int i = 0; i < subMissionsType.Length; i++)
        {
            if (GameController.Instance.CheckSubMission(subMissionsType[i], i))
            {
                ShowProgressBar(0, i, SubMissionState.SUCCESS);
            }
            else
            {
                ShowProgressBar(0, i, SubMissionState.FAILED);
            }
        }
    }

    void Update()
    {
        // Rows are only recalculated while the panel is open; when hidden they are not updated.
        if(isShow)
            CheckCurrentState();
    }
}
