// The popups of the map and the menus (rating, comment, update, redeem message), the menu's music and
// sound switches, the effect clips that LevelSounds loads and the debug console, blank (no art), as their
// prefabs hold them: the scripts, the objects their serialized fields and Finds name, and the buttons'
// On Click entries. (The title's privacy, sync, exit and toast popups are in TitleScene.cs.)
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void PopupPrefabs()
    {
        SoundClips();
        DebugConsolePrefab();
    }

    // MapsManager.m_Popup_Fabulous: the rating popup (five stars to tap, the rate button) and its comment popup.
    public static GameObject FabulousPopup()
    {
        GameObject go = Prefab("Prefabs/Popup_Fabulous", typeof(Canvas));
        Transform inner = Object("Scaler", Object("Scaler", go.transform).transform).transform;
        Transform background = Object("Background", inner).transform;
        Object("Button_Close", background, typeof(Image)).SetActive(false);
        Object("Fabulous", background, typeof(Image)).SetActive(false);
        PopupManager_Fabulous fabulous = go.AddComponent<PopupManager_Fabulous>();
        Image[] stars = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject star = Object("Star" + (i + 1), background, typeof(Image));
            OnClick(star, fabulous, "SetStars", (i + 1).ToString());
            stars[i] = star.GetComponent<Image>();
        }
        Set(fabulous, "Stars", stars);
        Set(fabulous, "Spr_Star", new[] { Resources.Load<Sprite>("LevelRes/UI/Star_Off"), Resources.Load<Sprite>("LevelRes/UI/Star_On") });
        Set(fabulous, "popup_comment", CommentPopup());
        return go;
    }

    // PopupManager_Fabulous.popup_comment: the text box, the send and close buttons.
    public static GameObject CommentPopup()
    {
        GameObject go = Prefab("Prefabs/Popup_Comment", typeof(Canvas));
        Transform scaler = Object("Scaler", go.transform).transform;
        InputField input = Object("InputField", scaler, typeof(Image), typeof(InputField)).GetComponent<InputField>();
        Add<Text>("Text", input.transform);
        GameObject send = Object("Button_Comment", scaler, typeof(Image));
        GameObject close = Object("Button_Close", scaler, typeof(Image));
        PopupManager_Comment comment = go.AddComponent<PopupManager_Comment>();
        OnClick(send, comment, "OnCommentButtonClick");
        OnClick(close, comment, "OnCloseButtonClick");
        close.SetActive(false);
        Set(comment, "_TextInput", input);
        Set(comment, "Button_Close", close);
        return go;
    }

    // The menu of the map and level scenes (MeunManager): the main button turning the button row, the
    // music, sound and quit switches (each an Image with an "Image" child: the off mark) and the FPS text
    // (FPS2, shown in test mode). The level scene adds its "Tools" row (Tool1..Tool5 with ToolManager)
    // and ExitLevelCanvas and _activeGifts (only the level reads them); the map adds nothing.
    public static MeunManager Menu(Transform parent)
    {
        GameObject go = Object("Menu", parent);
        Transform buttons = Object("Buttons", go.transform).transform;
        foreach (string name in new[] { "Music", "Audio", "Quit" })
        {
            GameObject b = Object(name, buttons, typeof(Image));
            Object("Image", b.transform, typeof(Image));
        }
        GameObject main = Object("MainMenu", go.transform, typeof(Image));
        Object("FPS", go.transform, typeof(Text), typeof(FPS2)).SetActive(false);
        MeunManager menu = go.AddComponent<MeunManager>();
        Set(menu, "mainMenu", main);
        return menu;
    }

    // LevelSounds loads its effects untyped ("LevelRes/Sounds/Audios/<name>" as AudioClip), so the stand-in
    // can't tell them for art: the blank clips of the names in M_AudioName, numbered 0..9 where the game
    // adds a number (combo1, judge3...).
    static void SoundClips()
    {
        string[] numbered = { "Combo", "LightStar", "Voice_Judge", "Voice_Lose", "Voice_Skill_Launch", "Voice_Skill_Show", "Voice_VictoryTag" };
        foreach (FieldInfo f in typeof(M_Functions.M_AudioName).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            string name = f.GetValue(null) as string;
            if (name == null)
            {
                continue;
            }
            Engine.RegisterResource("LevelRes/Sounds/Audios/" + name, new AudioClip { name = name });
            if (Array.IndexOf(numbered, f.Name) >= 0)
            {
                for (int i = 0; i < 10; i++)
                {
                    Engine.RegisterResource("LevelRes/Sounds/Audios/" + name + i, new AudioClip { name = name + i });
                }
            }
        }
    }

    // DebugConsole.log loads "LevelRes/DebugConsole": switched on, it shows the last lines logged.
    static void DebugConsolePrefab()
    {
        GameObject go = Prefab("LevelRes/DebugConsole", typeof(Canvas));
        Text log = Add<Text>("Log", go.transform);
        DebugConsole console = go.AddComponent<DebugConsole>();
        Set(console, "_isOn", true);
        Set(console, "_log", log);
    }
}
