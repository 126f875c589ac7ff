using UnityEngine;

/// <summary>
/// Sounds of the zombie mode. Clip arrays are indexed by ZombieType. Hounds come in packs, so only
/// the first MAX_DOG_BREATH hound spawns of a wave breathe; countDogSpawn counts them and the mode
/// resets it at every new wave.
/// </summary>
public class ZombieSoundManager : MonoBehaviour
{
    public const int MAX_DOG_BREATH = 2;

    public AudioSource audioSource;
    public AudioClip step;
    public AudioClip jump;
    public AudioClip[] breathClips;
    public AudioClip[] attackClips;
    public AudioClip[] dieClips;

    public int countDogSpawn = 0;

    private static ZombieSoundManager instance;

    /// <summary>
    /// The zombie scene's sound manager; null in other scenes.
    /// </summary>
    public static ZombieSoundManager Instance
    {
        get { return instance; }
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

    public void PlaySoundBreath(int zombieType)
    {
        if (zombieType == (int)ZombieType.HOUND_1 || zombieType == (int)ZombieType.HOUND_2)
        {
            if (countDogSpawn >= MAX_DOG_BREATH)
            {
                return;
            }
            countDogSpawn++;
        }
        PlayOneShot(GetClip(breathClips, zombieType));
    }

    public void PlaySoundAttack(int zombieType)
    {
        PlayOneShot(GetClip(attackClips, zombieType));
    }

    public void PlaySoundDie(int zombieType)
    {
        PlayOneShot(GetClip(dieClips, zombieType));
    }

    public void PlaySoundStep()
    {
        PlayOneShot(step);
    }

    public void PlaySoundJump()
    {
        PlayOneShot(jump);
    }

    public void StopAllSound()
    {
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }

    void PlayOneShot(AudioClip clip)
    {
        if (audioSource != null && clip != null)
        {
            float volume = ProfileManager.settingProfile != null ? (float)ProfileManager.settingProfile.soundVolume : 1f;
            audioSource.PlayOneShot(clip, volume);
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
}
