// The start: does the engine host's part for the first scene and no more. It points Resources and the data folder
// at the program's folder, creates the Splash object with its Splash script, and runs frames until Application.Quit
// or the frame count given as the first argument, printing each scene load, the game's log and, at the end, what the
// host was asked to set and what the game loaded.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        EngineHost.DataPath = AppContext.BaseDirectory;
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[scene loaded] " + scene.name);

        new GameObject("Splash").AddComponent<Splash>();
        for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
        {
            EngineHost.Frame();
        }
        Console.WriteLine("[stopped] after " + Time.frameCount + " frames in scene " + SceneManager.GetActiveScene().name);
        Console.WriteLine("[host] frame rate " + Application.targetFrameRate + ", screen " + Screen.width + "x" + Screen.height
            + (Screen.fullScreen ? " full screen" : "") + ", tracking key " + AppsFlyer.devKey);
        Console.WriteLine("[game] profile " + (ProfileManager.userProfile != null ? "loaded" : "not loaded") + ", "
            + DataLoader.soldierData.Count + " soldier classes, " + DataLoader.pistolGunList.Count + " pistols, "
            + DataLoader.knifeList.Count + " knives, " + DataLoader.missionInfoList.Count + " missions");
        return 0;
    }
}
