// The start: Unity is the host that loads the game's scripts from its first scene and calls them.
// Here this program does Unity's part and no more: it loads scene 0 into the stand-in, runs the
// player loop for a bounded stretch of game time (seconds: the first argument, 30 by default),
// printing the game's log as it goes, and keeps PlayerPrefs in player.prefs.
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 30f;
        PlayerPrefs.FilePath = "player.prefs";
        Scenes.Install();
        SceneManager.LoadScene(0);
        Engine.Run(seconds);
        PlayerPrefs.Save();
        return 0;
    }
}
