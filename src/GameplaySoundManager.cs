using UnityEngine;

/// <summary>
/// Sounds of the battle scenes. One-shots go to effectSource; the looping bomb sounds go to
/// bombSource so StopBomb can silence them. Clip arrays are indexed by the enum they are named
/// after (WeaponType, SoldierClass, BOMB_PHASE_SOUND). Every volume is scaled by the player's
/// sound setting.
/// </summary>
public class GameplaySoundManager : MonoBehaviour
{
    public AudioSource effectSource;
    public AudioSource bombSource;

    public AudioClip buttonPress;
    public AudioClip reload;
    public AudioClip throwGrenade;
    public AudioClip explosion;
    public AudioClip maleDie;
    public AudioClip femaleDie;
    public AudioClip swatWin;
    public AudioClip terroristWin;
    /// <summary>
    /// By WeaponType.
    /// </summary>
    public AudioClip[] shootClips;
    /// <summary>
    /// By SoldierClass.
    /// </summary>
    public AudioClip[] skillClips;
    /// <summary>
    /// By BOMB_PHASE_SOUND; the signal beep loops until StopBomb.
    /// </summary>
    public AudioClip[] bombClips;

    private static GameplaySoundManager instance;

    /// <summary>
    /// The scene's GameplaySoundManager; a scene without one gets a silent one (no clips set).
    /// </summary>
    public static GameplaySoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameplaySoundManager>();
                if (instance == null)
                {
                    GameObject owner = new GameObject("GameplaySoundManager");
                    instance = owner.AddComponent<GameplaySoundManager>();
                    instance.effectSource = owner.AddComponent<AudioSource>();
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
        PlayOneShot(buttonPress, 1f);
    }

    public void PlayReload()
    {
        PlayOneShot(reload, 1f);
    }

    public void PlayThrowGrenade()
    {
        PlayOneShot(throwGrenade, 1f);
    }

    public void PlayExplosion(float volume = 1f)
    {
        PlayOneShot(explosion, volume);
    }

    /// <summary>
    /// Death cry: the male voice, or the female one (medics).
    /// </summary>
    public void PlayDie(bool isMale, float volume)
    {
        PlayOneShot(isMale ? maleDie : femaleDie, volume);
    }

    public void PlayShoot(WeaponType type, float volume)
    {
        PlayOneShot(GetClip(shootClips, (int)type), volume);
    }

    public void PlaySkill(SoldierClass soldierClass, float volume)
    {
        PlayOneShot(GetClip(skillClips, (int)soldierClass), volume);
    }

    public void PlayWin(SoldierTeam team)
    {
        PlayOneShot(team == SoldierTeam.SWAT ? swatWin : terroristWin, 1f);
    }

    /// <summary>
    /// The bomb's sounds: planting and the notice play once, the signal beep loops, and the
    /// explosion ends the beeping.
    /// </summary>
    public void PlayBomb(BOMB_PHASE_SOUND phase)
    {
        AudioClip clip = GetClip(bombClips, (int)phase);
        if (bombSource == null || clip == null)
        {
            return;
        }
        if (phase == BOMB_PHASE_SOUND.BOMB_SIGNAL_BEEP)
        {
            bombSource.clip = clip;
            bombSource.loop = true;
            bombSource.volume = GetVolume(1f);
            bombSource.Play();
        }
        else
        {
            if (phase == BOMB_PHASE_SOUND.EXPLODED)
            {
                StopBomb();
            }
            bombSource.PlayOneShot(clip, GetVolume(1f));
        }
    }

    public void StopBomb()
    {
        if (bombSource != null)
        {
            bombSource.Stop();
            bombSource.loop = false;
        }
    }

    void PlayOneShot(AudioClip clip, float volume)
    {
        if (effectSource != null && clip != null)
        {
            effectSource.PlayOneShot(clip, GetVolume(volume));
        }
    }

    static AudioClip GetClip(AudioClip[] clips, int index)
    {
        if (clips == null || index < 0 || index >= clips.Length)
        {
            return null;
        }
        return clips[index];
    }

    static float GetVolume(float volume)
    {
        return ProfileManager.settingProfile != null ? volume * (float)ProfileManager.settingProfile.soundVolume : volume;
    }
}
