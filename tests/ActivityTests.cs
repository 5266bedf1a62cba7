// The timed activities from the map scene as the game starts it: the map's Start schedules them
// (MapsManager.UpdateActivity / UpdateActivityEnergy call ActivityManage.RefreshActivity /
// RefreshActivityEnergy) and its popup chain opens their popups; the player presses the activity
// buttons the map shows and the popups' own buttons. What a level of an activity leaves in the save is
// set as the level leaves it, then the map is opened again; an activity's end (time passing) is its saved
// end time put in the past. The levels they lead to are played on the level scene (LevelTest): the energy
// gifts fly into the next level, and a won ice level goes back through the victory popup's Next to the map.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ActivityTests : LevelTest
{
    static ActivityManage Manage
    {
        get { return ActivityManage.Instance; }
    }

    static long Now
    {
        get { return M_Functions.GetTimeStampToInt64(); }
    }

    // Only this activity can be scheduled (the others' unlock levels, the energy activities' too, out of
    // reach); the player is at its unlock level and the map's start schedules it.
    static void OpenMapWith(ActivityName name)
    {
        Activity[] all = Activity_Configuration.Inst.activity;
        for (int i = 0; i < all.Length; i++)
        {
            // The configuration array is indexed by ActivityName, so index i is the activity with
            // that value.
            if (i != (int)name)
                all[i].unlockLevel = 1000;
        }
        foreach (ActivityEnergy energy in Activity_Configuration.Inst._activityEnergy)
            energy.unlockLevel = 1000;
        M_GameData.setLastLevel(all[(int)name].unlockLevel);
        MapTest.OpenMap();
        // With every other unlock level at 1000, the scheduler has only this activity to pick.
        Assert.Equal((int)name, M_GameData.GetActivityIndex());
    }

    // Only this energy activity is open, the player at its unlock level: the map's start schedules it and
    // its popup chain opens its popup the first time; the player closes it.
    static void OpenMapWith(ActivityEnergyName name)
    {
        ActivityEnergy[] all = Activity_Configuration.Inst._activityEnergy;
        // Locks the other energy activity of the pair, for names valued 1 and 2: 3 - 1 = 2 and 3 -
        // 2 = 1.
        all[3 - (int)name].unlockLevel = 1000;
        M_GameData.setLastLevel(all[(int)name].unlockLevel);
        MapTest.OpenMap();
        Assert.Equal((int)name, M_GameData.GetActivityEnergyIndex());
        Assert.True(Part(Manage, "ActivityEnergyButton").activeSelf);
        Assert.True(M_GameData.GetIsInActivityEnergy());
        // Only one of the two popups is open. The cast gives both sides of ?? a common type.
        Click(Part((Component)Popup<ActivityEnergyOneWin>() ?? Popup<ActivityEnergyTotalWin>(), "Scaler/Button_Close"));
        Engine.Run(1.5f);
        Assert.Null(Popup<ActivityEnergyOneWin>());
        Assert.Null(Popup<ActivityEnergyTotalWin>());
    }

    // Back from a level: the level allows the daily bonus, already taken today.
    static void TodaysBonusTaken()
    {
        // Saves today's day number, Now divided by the day length, which the map reads as the
        // bonus already taken.
        PlayerPrefs.SetInt("TurnRewardTime", (int)(Now / M_Functions.DayOnSeconds));
    }

    [Fact]
    public void Scheduler_picks_an_unlocked_activity_counts_down_and_replaces_it_once_ended()
    {
        M_GameData.setLastLevel(16);   // ice (12) and pearl (15) are open, rich man (18) and challenge (21) not
        MapTest.OpenMap();
        int first = M_GameData.GetActivityIndex();
        Assert.True(first == (int)ActivityName.Ice || first == (int)ActivityName.Pearl);
        // A fresh activity runs for more than a day from now.
        Assert.True(M_GameData.GetActivityEndTimeStamp() > Now + 24 * 3600);
        GameObject button = Part(Manage, "ActivityButton");
        Assert.True(button.activeSelf);
        Text time = Part(button.transform, "Text_Time").GetComponent<Text>();
        // The countdown reads as hours, minutes and seconds, two digits each.
        Assert.Matches(@"^\d\d:\d\d:\d\d$", time.text);

        // past its end the button stops counting, and the map's next start puts the other activity in its place
        M_GameData.SetActivityEndTimeStamp(Now - 1);
        // A little over one second, so at least one countdown tick falls after the end time.
        Engine.Run(1.1f);
        Assert.False(time.gameObject.activeSelf);
        MapTest.OpenMap();
        // Ice and Pearl are 0 and 1 here, so 1 - first is the other of the two.
        Assert.Equal(1 - first, M_GameData.GetActivityIndex());
        Assert.False(M_GameData.GetActivityIsEnd());
        Assert.True(M_GameData.GetActivityEndTimeStamp() > Now);
        Click(Part(Manage, "ActivityButton"));
        // The popup opened is the activity that replaced the first. The cast gives both branches
        // of ?: a common type.
        Assert.NotNull(first == (int)ActivityName.Ice ? (MonoBehaviour)Popup<ActivityPearl>() : Popup<ActivityIce>());
        Assert.Empty(errors);
    }

    [Fact]
    public void Ice_last_level_won_brings_the_player_back_to_its_popup_which_gives_the_prize_once_and_ends_it()
    {
        OpenMapWith(ActivityName.Ice);
        TodaysBonusTaken();
        int gold = M_GameData.GetPlayerGold();
        int hammers = M_GameData.getToolCount(M_Tool_Type.Hammer);
        // four levels won: the popup's Play starts the fifth, the last (the activity's copy of level 1), which is won
        M_GameData.SetActivityLevel(5);
        Click(Part(Manage, "ActivityButton"));
        Engine.Run(0.5f);
        Press(Part(Popup<ActivityIce>(), "Scaler/Button_Play"));
        Engine.Run(7f);
        Assert.Equal(110005, M_GameData.getMapLevel());
        WinLevelOne(M_GamePlay.Instance);
        Engine.Run(30f);
        // One past the five levels: the activity is done and its prize is still due.
        Assert.Equal(6, M_GameData.GetActivityLevel());
        Assert.True(M_GameData.GetActivityTakePrize());
        // 12 is the ice unlock level that OpenMapWith set as the last level.
        Assert.Equal(12, M_GameData.getLastLevel());   // an activity level leaves the map's levels alone

        // Next: the map's start and its popup chain open the ice popup, whose prize is given
        Click(Part(Popup<PopupManager_Victory>(), "Scaler/Scaler/Button_Next"));
        Engine.Run(2f);
        Assert.Equal("MapSence", Scene());
        Assert.NotNull(Popup<ActivityIce>());
        Engine.Run(5f);
        // The ice prize is 200 gold and one hammer, given exactly once.
        Assert.Equal(gold + 200, M_GameData.GetPlayerGold());
        Assert.Equal(hammers + 1, M_GameData.getToolCount(M_Tool_Type.Hammer));
        Assert.True(M_GameData.GetActivityIsEnd());
        Assert.False(M_GameData.GetActivityTakePrize());
        Assert.Null(Popup<ActivityIce>());
        Assert.False(Part(Manage, "ActivityButton").activeSelf);

        // the ended activity does not open again nor give its prize twice: the map's next start hides its button
        MapTest.OpenMap(3f);
        Assert.False(Part(Manage, "ActivityButton").activeSelf);
        Assert.Null(Popup<ActivityIce>());
        Assert.Equal(gold + 200, M_GameData.GetPlayerGold());
        Assert.Empty(errors);
    }

    [Fact]
    public void Ice_fail_sends_the_player_back_to_the_first_level()
    {
        OpenMapWith(ActivityName.Ice);
        int hearts = M_GameData.getHeart();
        // the third level lost, as it leaves the save: its heart is spent when the map counts the hearts
        M_GameData.SetIsInActivity(true);
        M_GameData.SetActivityLevel(3);
        M_GameData.setHeartUse(true);
        MapTest.OpenMap(0.2f);
        // A loss sends the activity back to level 1 and spends the heart.
        Assert.Equal(1, M_GameData.GetActivityLevel());
        Assert.Equal(hearts - 1, M_GameData.getHeart());
        // The map keeps the failed level 3 alongside the reset one.
        Assert.Equal(3, MapsManager._inst.lastActivityLevel);
        Assert.True(Manage.activityIsFail);
        ActivityIce ice = Popup<ActivityIce>();
        GameObject play = Part(ice, "Scaler/Button_Play");
        // Play stays hidden while activityIsFail holds, and is shown again once it clears.
        Assert.False(play.activeSelf);
        Engine.Run(8f);
        Assert.False(Manage.activityIsFail);
        Assert.True(play.activeSelf);
        // The step marker sits under Level0, the first level.
        Assert.Equal("Level0", Part(ice, "Scaler/Levels/Level0/Step").transform.parent.name);
        Assert.Empty(errors);
    }

    [Fact]
    public void Pearl_prize_midway_is_claimed_once_then_the_next_activity_level_starts()
    {
        OpenMapWith(ActivityName.Pearl);
        int gold = M_GameData.GetPlayerGold();
        // the third level won, as it leaves the save: the first of three prizes is due
        M_GameData.SetIsInActivity(true);
        // Level 4 is next after three won; TakePrize and Win mark the won level's prize as due.
        M_GameData.SetActivityLevel(4);
        M_GameData.SetActivityTakePrize(true);
        M_GameData.SetActivityWin(true);
        MapTest.OpenMap(0.5f);
        ActivityPearl pearl = Popup<ActivityPearl>();
        Engine.Run(0.6f);
        Press(Popup<RewardClaimPopup>()._claimButton.gameObject);
        Engine.Run(3f);   // the popup's own claim after its delay finds it claimed
        // The first pearl prize is 50 gold.
        Assert.Equal(gold + 50, M_GameData.GetPlayerGold());
        // Index 1 means the second of the three prizes is next.
        Assert.Equal(1, M_GameData.GetActivityNextRewardIndex());
        Assert.False(M_GameData.GetActivityIsEnd());
        // Claiming leaves the player outside the activity until Play is pressed again.
        Assert.False(M_GameData.GetIsInActivity());

        Press(Part(pearl, "Scaler/Button_Play"));
        Assert.True(M_GameData.GetIsInActivity());
        Assert.Equal(210004, M_GameData.getMapLevel());
        Assert.NotNull(Popup<LoadingManager>());
        Engine.Run(3f);
        Assert.Equal("LevelScene", Scene());
    }

    [Fact]
    public void Pearl_level_lost_after_a_won_one_brings_its_popup_back_to_level_one()
    {
        OpenMapWith(ActivityName.Pearl);
        TodaysBonusTaken();
        Click(Part(Manage, "ActivityButton"));
        Engine.Run(0.5f);
        Press(Part(Popup<ActivityPearl>(), "Scaler/Button_Play"));
        Engine.Run(7f);
        WinLevelOne(M_GamePlay.Instance);   // the activity's level 1
        Engine.Run(30f);
        Click(Part(Popup<PopupManager_Victory>(), "Scaler/Scaler/Button_Next"));
        Engine.Run(4f);
        // After level 1 is won, the popup offers level 2.
        Assert.Equal("2", Part(Popup<ActivityPearl>(), "Scaler/Text_Level").GetComponent<Text>().text);

        // level 2 left through the menu after a move: Yes on the activity's warning spends a heart
        Press(Part(Popup<ActivityPearl>(), "Scaler/Button_Play"));
        Engine.Run(7f);
        // A move is made first, because leaving after a move is what spends the heart.
        Assert.True(LevelBoard.FindSwap(M_GamePlay.Instance, true, out Cell a, out Cell b));
        LevelBoard.Swap(M_GamePlay.Instance, a, b);
        Engine.Run(4f);
        Click(GameObject.Find("MeunCanvas/Menu/Buttons/Quit"));
        Click(Part(Popup<ExitLevelManager>(), "Scaler/Button_OK"));
        Click(Part(Popup<ActivityTips>(), "Scaler/Button_Yes"));
        Engine.Run(6f);
        ActivityPearl pearl = Popup<ActivityPearl>();
        Assert.Equal(1, M_GameData.GetActivityLevel());
        Engine.Run(2f);
        Assert.Equal("1", Part(pearl, "Scaler/Text_Level").GetComponent<Text>().text);
        Assert.False(Manage.activityIsFail);
        Assert.True(Part(pearl, "Scaler/Button_Play").activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void RichMan_dice_moves_the_pawn_opens_the_prize_box_on_its_way_and_the_close_waits()
    {
        OpenMapWith(ActivityName.RichMan);
        // A fresh save starts the pawn on point 0.
        Assert.Equal(0, PlayerPrefs.GetInt(M_Functions.LastPoint_RichMan));
        PlayerPrefs.SetInt(M_Functions.LastPoint_RichMan, 6);   // one point before the first prize box
        int gold = M_GameData.GetPlayerGold();
        Click(Part(Manage, "ActivityButton"));
        ActivityRichMan rich = Popup<ActivityRichMan>();
        Engine.Run(0.1f);
        Transform points = rich.transform.Find("Scaler/LevelPoints");
        Transform pawn = rich.transform.Find("Scaler/SmallPerson");
        // The popup places the pawn on the saved point.
        Assert.Equal(points.GetChild(6).position, pawn.position);
        Press(Part(rich, "Scaler/Button_Dice"));
        Engine.Run(0.7f);
        int point = PlayerPrefs.GetInt(M_Functions.LastPoint_RichMan);
        // 6 plus a die of 1 to 6 gives 7 to 12. The point is saved as soon as the roll is made.
        Assert.InRange(point, 7, 12);
        Press(Part(rich, "Scaler/Button_Close"));   // still moving: the close waits
        Engine.Run(3f);
        Assert.NotNull(Popup<ActivityRichMan>());
        // The prize box on point 7 gives 50 gold while the pawn passes it.
        Assert.Equal(gold + 50, M_GameData.GetPlayerGold());
        Assert.Equal(1, M_GameData.GetActivityNextRewardIndex());
        Assert.True(points.GetChild(7).GetChild(1).gameObject.activeSelf);
        Engine.Run(3f);
        // A roll above 7 carries the pawn on past the box and starts the activity level one below
        // the point. For example, point 9 starts level 8.
        if (point > 7)
        {
            // the rest of the roll, then its level starts
            Assert.True(M_GameData.GetIsInActivity());
            Assert.Equal(point - 1, M_GameData.GetActivityLevel());
        }
        else
        {
            Assert.Equal(points.GetChild(7).position, pawn.position);
        }
        Assert.Empty(errors);
    }

    [Fact]
    public void RichMan_a_roll_past_the_last_point_stops_on_it_and_the_popup_opens_there_again()
    {
        OpenMapWith(ActivityName.RichMan);
        PlayerPrefs.SetInt(M_Functions.LastPoint_RichMan, 26);   // the last point, every prize box taken
        // Every prize point is marked taken, so no box opens on this roll.
        foreach (int prize in new[] { 7, 15, 22, 26 })
            PlayerPrefs.SetInt(M_Functions.PrizeLevelPoint_RichMan + prize, 1);
        Click(Part(Manage, "ActivityButton"));
        Press(Part(Popup<ActivityRichMan>(), "Scaler/Button_Dice"));
        Engine.Run(2f);
        // The roll is capped at the last point.
        Assert.Equal(26, PlayerPrefs.GetInt(M_Functions.LastPoint_RichMan));

        Press(Part(Popup<ActivityRichMan>(), "Scaler/Button_Close"));
        Engine.Run(1.5f);
        Click(Part(Manage, "ActivityButton"));
        ActivityRichMan rich = Popup<ActivityRichMan>();
        Assert.Equal(rich.transform.Find("Scaler/LevelPoints").GetChild(26).position, rich.transform.Find("Scaler/SmallPerson").position);
        Assert.Empty(errors);
    }

    // The challenge scheduled: the map's popup chain opens its start, whose OK starts the race.
    static void StartTheChallenge()
    {
        OpenMapWith(ActivityName.Challenge);
        Click(Part(Popup<ActivityChallenge>(), "Scaler/Start/Button_Ok"));
        Assert.True(M_GameData.GetActivityIsInChallenge());
        Assert.False(Part(Manage, "ActivityButton").activeSelf);
    }

    [Fact]
    public void Challenge_race_against_two_simulated_players_and_the_winners_reward_is_claimed_once()
    {
        StartTheChallenge();
        // The first simulated player starts at 21, the challenge unlock level.
        Assert.Equal(21, M_GameData.getActivityChallengeNpc1Level());
        Assert.NotNull(Popup<ActivityChallengeRank>());

        // the simulated players pass levels as minutes go by
        Engine.FrameTime = 1f;
        Engine.Run(9 * 60f);
        Assert.True(M_GameData.getActivityChallengeNpc1Level() > 21);
        Assert.True(M_GameData.getActivityChallengeNpc2Level() > 21);

        // the player got ahead of both; the challenge ends and its reward is claimed, a second press gives nothing more
        Engine.FrameTime = 1f / 20f;
        // Level 59 puts the player well past both simulated players after 9 minutes.
        M_GameData.setLastLevel(59);
        M_GameData.SetActivityEndTimeStamp(Now - 1);
        int gold = M_GameData.GetPlayerGold();
        Engine.Run(1.5f);
        ActivityChallenge challenge = Popup<ActivityChallenge>();
        Assert.True(Part(challenge, "Scaler/Win").activeSelf);
        Assert.Null(Popup<ActivityChallengeRank>());
        Press(Part(challenge, "Scaler/Win/Button_Claim"));
        Engine.Run(5f);
        // Index 3 is the challenge. Its reward is picked by the player's reward number.
        int won = Activity_Configuration.Inst.activity[3].activityReward[M_GameData.getActivityChallengeRewardNum()].activityReward[0].number;
        Assert.Equal(gold + won, M_GameData.GetPlayerGold());
        Assert.False(M_GameData.GetActivityIsInChallenge());
        Assert.Null(Popup<ActivityChallenge>());

        // back on the map, the ended challenge gives nothing more
        MapTest.OpenMap(3f);
        Assert.Null(Popup<ActivityChallenge>());
        Assert.Equal(gold + won, M_GameData.GetPlayerGold());
        Assert.Empty(errors);
    }

    [Fact]
    public void Challenge_lost_behind_the_simulated_players_gives_nothing_and_the_next_activity_takes_its_place()
    {
        StartTheChallenge();
        Engine.Run(2f);
        Assert.Null(Popup<ActivityChallenge>());

        // one simulated player got ahead of the player; the challenge ends, the ice is open to follow it
        M_GameData.setActivityChallengeNpc1Level(25);
        // OpenMapWith had locked ice at 1000. Back at 12, it can be scheduled after the challenge.
        Activity_Configuration.Inst.activity[(int)ActivityName.Ice].unlockLevel = 12;
        M_GameData.SetActivityEndTimeStamp(Now - 1);
        int gold = M_GameData.GetPlayerGold();
        Engine.Run(1.5f);
        ActivityChallenge challenge = Popup<ActivityChallenge>();
        Assert.True(Part(challenge, "Scaler/Fail").activeSelf);
        Assert.False(Part(challenge, "Scaler/Win").activeSelf);
        Press(Part(challenge, "Scaler/Fail/Button_Ok"));
        Engine.Run(2f);
        Assert.Null(Popup<ActivityChallenge>());
        Assert.Equal(gold, M_GameData.GetPlayerGold());
        Assert.False(M_GameData.GetActivityIsInChallenge());
        Assert.Equal((int)ActivityName.Ice, M_GameData.GetActivityIndex());
        Assert.True(Part(Manage, "ActivityButton").activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void Energy_total_wins_milestone_gives_unlimited_lives_once()
    {
        OpenMapWith(ActivityEnergyName.TotalWin);
        // two levels won, as the level leaves it: the milestone at 2 is due
        M_GameData.SetIsOpenActvivtyEnergyPopup(true);
        M_GameData.SetActivityEnergyTotalWinBefLv(1);
        M_GameData.SetActivityEnergyTotalWinCurLv(2);
        M_GameData.SetActivityEnergyTakePrize(true);
        MapTest.OpenMap(0.5f);
        Assert.NotNull(Popup<ActivityEnergyTotalWin>());
        Assert.False(M_GameData.IsLifeUnlimited());
        Engine.Run(6f);
        Assert.True(M_GameData.IsLifeUnlimited());
        // Thirty minutes of unlimited lives, with 10 seconds of slack for the 6 seconds just run.
        Assert.InRange(M_GameData.GetLifeUnlimitedTimeLeft(), 30 * 60 - 10, 30 * 60);
        Assert.False(M_GameData.GetActivityEnergyTakePrize());

        // opened again from the map's button, the track shows the same step and gives nothing more
        MapTest.OpenMap();
        Click(Part(Manage, "ActivityEnergyButton"));
        Engine.Run(5f);
        Assert.NotNull(Popup<ActivityEnergyTotalWin>());
        // The slack grows with the seconds run since the gift was given.
        Assert.InRange(M_GameData.GetLifeUnlimitedTimeLeft(), 30 * 60 - 20, 30 * 60);
        Assert.Empty(errors);
    }

    [Fact]
    public void Energy_win_streak_moves_on_its_gifts_fly_into_the_next_level_and_a_fail_resets_it()
    {
        OpenMapWith(ActivityEnergyName.OneWin);
        // the fourth level in a row won, as the level leaves it
        M_GameData.SetIsOpenActvivtyEnergyPopup(true);
        M_GameData.SetActivityEnergyOneWinBefLv(3);
        M_GameData.SetActivityEnergyOneWinCurLv(4);
        M_GameData.SetActivityEnergyTakePrize(true);
        MapTest.OpenMap(0.5f);
        ActivityEnergyOneWin win = Popup<ActivityEnergyOneWin>();
        Engine.Run(3.5f);
        // Four wins in a row have given three rewards, one per step after the first.
        Assert.Equal(3, M_GameData.GetActivityEnergyOneWinGetReward());
        Assert.Equal(new[] { ActivityEnergyItemType.ItemMove, ActivityEnergyItemType.ItemCol, ActivityEnergyItemType.ItemCross, ActivityEnergyItemType.ItemFive },
            Array.ConvertAll(M_GameData.GetMapsActivtyEnergyReward(), i => i.type));
        Transform head = win.transform.Find("Scaler/HeadGo");
        // The head stands on the stop for the fourth win.
        Assert.Equal(win.transform.Find("Scaler/Stops/Stop4").position, head.position);
        Click(Part(win, "Scaler/Button_Close"));
        Engine.Run(1.5f);

        // the next level from the map's button and its popup's Play (which resets the streak until the level is
        // won): the gift board opens over it and SetActivityPreItem puts each gift in: three moves more than the
        // level's 20, a line, a cross and a five-match item on the board; the gifts are used up
        Click(MapTest.Button(M_GameData.getLastLevel()).gameObject);
        Engine.Run(1.5f);
        Click(Part(Popup<PopupManager>(), "Scaler/Scaler/Background_Level/Play"));
        // Frames run one at a time until the level scene is loaded, so the random seed below is
        // set before the board is built.
        while (Scene() != "LevelScene")
            Engine.Frame();
        UnityEngine.Random.InitState(7);   // the popup seeds the level from the clock as it loads it
        Engine.Run(5f);
        M_GamePlay board = M_GamePlay.Instance;
        Assert.Equal(M_GameState.playing, board.m_gameState);
        Assert.Equal(23, LevelManager.Instance.getSteps());
        List<M_ItemType> given = new List<M_ItemType>();
        foreach (GameObject item in board.ItemPool)
        {
            M_ItemType type = item.GetComponent<ItemManager>().ItemType;
            if (type != M_ItemType.Normal)
                given.Add(type == M_ItemType.FourMarch_Row ? M_ItemType.FourMarch_Column : type);
        }
        // The placement order is not fixed, so both lists are sorted before comparing.
        Assert.Equal(new[] { M_ItemType.FourMarch_Column, M_ItemType.FiveMarch, M_ItemType.CrossMarch }.OrderBy(t => t), given.OrderBy(t => t));
        // Putting the gifts on the board uses them up.
        Assert.False(M_GameData.GetIsHaveMapsActivtyEnergyReward());

        // that level lost: back on the map, the streak goes back to the start
        TodaysBonusTaken();
        MapTest.OpenMap(0.5f);
        win = Popup<ActivityEnergyOneWin>();
        Engine.Run(0.5f);
        Assert.Equal(win.transform.Find("Scaler/Stops/Stop0").position, win.transform.Find("Scaler/HeadGo").position);
        // The lost level resets the streak's previous count to 0.
        Assert.Equal(0, M_GameData.GetActivityEnergyOneWinBefLv());
        Assert.Empty(errors);
    }
}
