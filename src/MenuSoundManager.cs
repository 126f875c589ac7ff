using UnityEngine;

/// <summary>
/// Sounds of the menu screens, played on the AudioSource set in the inspector at the volume of the
/// player's settings.
/// </summary>
public class MenuSoundManager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip buttonPress;

    private static MenuSoundManager instance;

    /// <summary>
    /// The scene's MenuSoundManager; a scene without one gets a silent one (no clips set).
    /// </summary>
    public static MenuSoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MenuSoundManager>();
                if (instance == null)
                {
                    GameObject owner = new GameObject("MenuSoundManager");
                    instance = owner.AddComponent<MenuSoundManager>();
                    instance.audioSource = owner.AddComponent<AudioSource>();
                }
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

    public void PlayButtonPress()
    {
        if (audioSource != null && buttonPress != null)
        {
            audioSource.PlayOneShot(buttonPress, GetVolume());
        }
    }

    static float GetVolume()
    {
        return ProfileManager.settingProfile != null ? (float)ProfileManager.settingProfile.soundVolume : 1f;
    }
}
