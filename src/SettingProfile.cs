/*
 * Gathers ten player settings, each a ProfileData with its own name and starting value, and hands
 * one profile key and one encryption to all of them. Load and Save only pass these two arguments
 * to every field in turn, so a profile's settings are read or written together. The caller picks
 * which stored profile they belong to through the key.
 */
using com.dev.util;
using UnityEngine;

/// <summary>
/// The player's settings: sound, on-screen control style and the positions of the battle buttons.
/// The default positions are those of the control layout's reset.
/// </summary>
public class SettingProfile
{
    /// <summary>
    /// Volume and transparency start at 1 and the joystick at false. The first argument names the
    /// setting inside ProfileData and is separate from the profile key passed in later.
    /// </summary>
    public ProfileData<float> soundVolume = new ProfileData<float>("soundVolume", 1f);
    public ProfileData<float> buttonTransparency = new ProfileData<float>("buttonTransparency", 1f);
    public ProfileData<bool> isDynamicJoystick = new ProfileData<bool>("isDynamicJoystick", false);
    public ProfileData<Vector2> dragBtnNadePos = new ProfileData<Vector2>("dragBtnNadePos", new Vector2(1151, 232));
    public ProfileData<Vector2> dragBtnChangeGunPos = new ProfileData<Vector2>("dragBtnChangeGunPos", new Vector2(1240.48f, 206));
    public ProfileData<Vector2> dragBtnSkillPos = new ProfileData<Vector2>("dragBtnSkillPos", new Vector2(1073, 181));
    public ProfileData<Vector2> dragBtnJumpPos = new ProfileData<Vector2>("dragBtnJumpPos", new Vector2(1032.1f, 75.086f));
    public ProfileData<Vector2> dragBtnReloadPos = new ProfileData<Vector2>("dragBtnReloadPos", new Vector2(911, 63.163f));
    public ProfileData<Vector2> dragBtnDropC4Pos = new ProfileData<Vector2>("dragBtnDropC4Pos", new Vector2(815, 47.7031f));
    public ProfileData<Vector2> dragBtnShootPos = new ProfileData<Vector2>("dragBtnShootPos", new Vector2(1193.5f, 90));

    /// <summary>
    /// Each field must be listed here and in Save. A setting left out of this list keeps its
    /// starting value after loading.
    /// </summary>
    public void Load(string profileKey, SecurityHelper.DataEncryption encryption)
    {
        soundVolume.Load(profileKey, encryption);
        buttonTransparency.Load(profileKey, encryption);
        isDynamicJoystick.Load(profileKey, encryption);
        dragBtnNadePos.Load(profileKey, encryption);
        dragBtnChangeGunPos.Load(profileKey, encryption);
        dragBtnSkillPos.Load(profileKey, encryption);
        dragBtnJumpPos.Load(profileKey, encryption);
        dragBtnReloadPos.Load(profileKey, encryption);
        dragBtnDropC4Pos.Load(profileKey, encryption);
        dragBtnShootPos.Load(profileKey, encryption);
    }

    /// <summary>
    /// Writes the same ten fields that Load reads, each with the same key and encryption.
    /// </summary>
    public void Save(string profileKey, SecurityHelper.DataEncryption encryption)
    {
        soundVolume.Save(profileKey, encryption);
        buttonTransparency.Save(profileKey, encryption);
        isDynamicJoystick.Save(profileKey, encryption);
        dragBtnNadePos.Save(profileKey, encryption);
        dragBtnChangeGunPos.Save(profileKey, encryption);
        dragBtnSkillPos.Save(profileKey, encryption);
        dragBtnJumpPos.Save(profileKey, encryption);
        dragBtnReloadPos.Save(profileKey, encryption);
        dragBtnDropC4Pos.Save(profileKey, encryption);
        dragBtnShootPos.Save(profileKey, encryption);
    }
}
