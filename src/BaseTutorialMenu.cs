using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Base of the tutorial screens: one step object shown at a time, the step's description typed
/// out letter by letter, and a glow colour that the screen pulses with a tween.
/// </summary>
public abstract class BaseTutorialMenu : MonoBehaviour
{
    /// <summary>
    /// First scene of the tutorial; StartTutorial loads it.
    /// </summary>
    public const string FIRST_TUTORIAL_SCENE = "MainMenu Tutorial";

    public GameObject[] tutorialStepObject;

    public Text description;
    public Image[] glowImages;

    /// <summary>
    /// Seconds between two typed letters.
    /// </summary>
    public float typingDelay = 0.03f;

    /// <summary>
    /// Text of each step, filled by the screen in Start.
    /// </summary>
    protected string[] desc;

    /// <summary>
    /// Letters of the current step's text shown so far; a step change sets it back to 0.
    /// </summary>
    protected int descIndex = 0;

    protected int localTutorialStep = 0;

    protected Color glowColor = Color.white;

    /// <summary>
    /// Starts the tutorial from its first screen, as an offline tutorial session.
    /// </summary>
    public static void StartTutorial()
    {
        GameManager.playMode = PlayMode.OFFLINE;
        GameManager.offlineMode = OfflineMode.TUTORIAL;
        SceneManager.LoadScene(FIRST_TUTORIAL_SCENE);
    }

    /// <summary>
    /// Runs for the life of the screen: each tick shows one more letter of the current step's
    /// text until it is complete.
    /// </summary>
    protected IEnumerator UpdateDescription()
    {
        while (true)
        {
            if (desc != null && localTutorialStep >= 0 && localTutorialStep < desc.Length && desc[localTutorialStep] != null)
            {
                string text = desc[localTutorialStep];
                if (descIndex < text.Length)
                {
                    descIndex++;
                }
                else
                {
                    descIndex = text.Length;
                }
                description.text = text.Substring(0, descIndex);
            }
            yield return new WaitForSeconds(typingDelay);
        }
    }

    /// <summary>
    /// Tween callback: the value is the glow's alpha.
    /// </summary>
    protected void UpdateGlow(float alpha)
    {
        glowColor.a = alpha;
        for (int i = 0; i < glowImages.Length; i++)
        {
            glowImages[i].color = glowColor;
        }
    }
}
