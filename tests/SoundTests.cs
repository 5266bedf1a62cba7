// Music and sound (SndMgr, LevelSounds, RefRes) and the menu's music and sound switches (MeunManager), on blank clips.
using CommonCode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SoundTests : GameTest
{
    /// <summary>
    /// Finds the named child AudioSource of SndMgr: "Bgm" carries the music, "Snd" the one-shot
    /// sounds.
    /// </summary>
    static AudioSource Source(string name)
    {
        return Glb<SndMgr>.Inst.transform.Find(name).GetComponent<AudioSource>();
    }

    [Fact]
    public void MusicGroupsChangeWithFadesAndStop()
    {
        // Short frames let the fade be sampled partway, so volumes between 0 and 1 can be seen.
        Engine.FrameTime = 0.05f;
        Glb<SndMgr>.Inst.changeBgm("map", true, true);      // as the title does
        AudioSource bgm = Source("Bgm");
        Engine.Frame();
        Assert.True(bgm.isPlaying);
        Assert.StartsWith("map", bgm.clip.name);
        // One frame is enough for the first group to play at full volume.
        Assert.Equal(1f, bgm.volume);

        Glb<SndMgr>.Inst.changeBgm("game", true, true);     // as the level does
        Engine.Run(1.5f);
        Assert.StartsWith("map", bgm.clip.name);
        // After 1.5 seconds the old clip is still fading out, so its volume sits near half.
        Assert.InRange(bgm.volume, 0.3f, 0.7f);
        Engine.Run(2f);
        // By 3.5 seconds the new group's clip has taken over and is still fading in.
        Assert.StartsWith("game", bgm.clip.name);
        Assert.True(bgm.isPlaying);
        Assert.InRange(bgm.volume, 0.1f, 0.9f);
        Engine.Run(3f);
        Assert.Equal(1f, bgm.volume);

        Glb<SndMgr>.Inst.stopBgm(false);                    // as the loading screen does
        Engine.Run(3.2f);
        // Stopping ends the music within 3.2 seconds, and twelve more seconds show nothing
        // restarts it.
        Assert.False(bgm.isPlaying);
        Engine.Run(12f);
        Assert.False(bgm.isPlaying);
        // The volume is back at 1 once stopped, so the next music does not start quiet.
        Assert.Equal(1f, bgm.volume);
    }

    [Fact]
    public void MenuSwitchesTurnMusicAndSoundOffAndTheSaveKeepsThem()
    {
        M_GameData.setLastLevel(3);
        SceneManager.LoadScene("MapSence");
        Engine.Frame();
        // Two frames let the map scene load and start its music.
        Engine.Frame();
        AudioSource bgm = Source("Bgm");
        AudioSource snd = Source("Snd");
        Assert.True(bgm.isPlaying);
        Assert.StartsWith("map", bgm.clip.name);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Combo + 1);
        Engine.Frame();
        Assert.Equal(1, snd.oneShotsPlayed);

        Transform buttons = Object.FindObjectOfType<MeunManager>().transform.Find("Buttons");
        Press(buttons.Find("Music").gameObject);
        Assert.False(bgm.isPlaying);
        Assert.False(M_GameData.getIsMusicOpen());
        Assert.Equal(Color.white, buttons.Find("Music/Image").GetComponent<Image>().color);
        Press(buttons.Find("Audio").gameObject);
        // The sound switch mutes by zeroing the Snd source's volume.
        Assert.Equal(0f, snd.volume);
        Engine.Frame();
        int played = snd.oneShotsPlayed;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Combo + 1);
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        Engine.Frame();
        // No one-shot is counted from either LevelSounds or SndMgr.playSnd while sound is off.
        Assert.Equal(played, snd.oneShotsPlayed);

        // back on the map later: the switches stay off
        PlayerPrefs.Save();
        // Reloading the map after saving shows both switch states are read back from the save.
        SceneManager.LoadScene("MapSence");
        Engine.Run(1f);
        Assert.False(bgm.isPlaying);
        Assert.Equal(0f, snd.volume);
        buttons = Object.FindObjectOfType<MeunManager>().transform.Find("Buttons");
        Press(buttons.Find("Music").gameObject);
        Press(buttons.Find("Audio").gameObject);
        Engine.Frame();
        Assert.True(bgm.isPlaying);
        // Pressing both switches again restarts the music and restores full sound volume.
        Assert.Equal(1f, snd.volume);
    }
}
