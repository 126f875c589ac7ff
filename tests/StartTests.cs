/*
 * Runs the real start-up from a cleared state. The profile and soldier data are cleared, and
 * DataLoader's private isLoaded flag is reset through reflection. A Splash is then added and the
 * engine stepped until the Login scene is active, within a limit of 120. Finally the test checks
 * the profile, data and frame rate that loading left.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SplashLoadsProfileAndDataThenTheLoginScene()
    {
        ProfileManager.userProfile = null;
        DataLoader.soldierData.Clear();
        typeof(DataLoader).GetField("isLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        new GameObject("Splash").AddComponent<Splash>();

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Login", 120));

        Assert.NotNull(ProfileManager.userProfile);
        Assert.NotEmpty(DataLoader.soldierData);
        Assert.NotEmpty(DataLoader.pistolGunList);
        Assert.Equal(60, Application.targetFrameRate);
        // The Splash object belongs to the first scene and is gone with it.
        Assert.Null(Object.FindObjectOfType<Splash>());
    }
}
