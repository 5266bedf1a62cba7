// The start: Unity is the host that loads the game's scripts from its first scene and calls them.
// Here this program does Unity's part and no more: it loads scene 0 into the stand-in, runs the
// player loop for a bounded stretch of game time (seconds: the first argument, 30 by default),
// printing the game's log as it goes, and keeps PlayerPrefs in player.prefs.
// Nobody touches the screen here, so the program does what a new user does on the title: it accepts
// the privacy notice when it has opened and presses Guest when it shows (the game's own buttons,
// pressed through the event system stand-in, each once, a second after it appears). Pass --no-input
// to only watch the game until it waits for a press. Lines from the host itself start with "[host]".
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        bool input = Array.IndexOf(args, "--no-input") < 0;
        float seconds = 30f;
        foreach (string a in args)
        {
            if (a != "--no-input")
                seconds = float.Parse(a, CultureInfo.InvariantCulture);
        }
        PlayerPrefs.FilePath = "player.prefs";
        Scenes.Install();
        SceneManager.sceneLoaded += (scene, mode) => Debug.Log("[host] scene " + scene.name + " loaded");
        SceneManager.LoadScene(0);
        User user = new User("Button_Accept", "Button_Guest");
        while (Time.unscaledTime < seconds - 1e-4f && !Engine.HasQuit)
        {
            Engine.Frame();
            if (input)
                user.Act();
        }
        PlayerPrefs.Save();
        return 0;
    }

    // Presses each of the named buttons once, a second after it has shown.
    sealed class User
    {
        readonly List<string> waiting;
        readonly Dictionary<string, float> seen = new Dictionary<string, float>();

        public User(params string[] buttons)
        {
            waiting = new List<string>(buttons);
        }

        public void Act()
        {
            foreach (string name in waiting.ToArray())
            {
                GameObject button = GameObject.Find(name);
                if (button == null)
                {
                    seen.Remove(name);
                    continue;
                }
                if (!seen.ContainsKey(name))
                    seen[name] = Time.unscaledTime;
                if (Time.unscaledTime - seen[name] < 1f)
                    continue;
                Debug.Log("[host] the user presses " + name);
                waiting.Remove(name);
                ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            }
        }
    }
}
