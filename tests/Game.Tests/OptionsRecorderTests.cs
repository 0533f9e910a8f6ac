/*
 * Drives the options dialog and the systems it switches through taps, simulated frames and direct
 * calls. MicRecorder supplies a heard voice, EtceteraTwoBinding records scheduled and cancelled
 * notifications, EtceteraBinding records the review prompt and rating, and AudioController plays
 * music and effects. Run chooses a fresh start or a restart on an earlier save directory, and a
 * platform, so a test can check that a choice is kept and that behaviour differs by platform.
 * Checks read on-screen texts and GameRun.Save, so each toggle is verified on screen and in the
 * save file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The options dialog, the listen-and-repeat recorder, the reminder notification, the rating prompt,
/// the texts from the text tables and the sound, as a player meets them.
/// </summary>
public class OptionsRecorderTests
{
    /// <summary>Starts, or starts again on an earlier run's save.</summary>
    static string Run(string dir = null, string platform = "Android")
    {
        // Android is used unless a test names another platform.
        return dir == null ? GameRun.Start(platform) : GameRun.Restart(dir, platform);
    }

    static string Shown(string option)
    {
        // Reads the first TextMesh under the option's button, which shows ON or OFF.
        return Touches.Find(option).GetComponentInChildren<TextMesh>().text;
    }

    static void TapAll(params string[] names)
    {
        foreach (string n in names) Touches.Tap(n);
    }

    static Animation Pet()
    {
        return GameObject.FindWithTag("mainChar").animation;
    }

    /// <summary>Turns the recorder on in the options and waits until the idle pet listens.</summary>
    static void Listening()
    {
        // Opens options, flips the recorder and closes. This turns it on only from the default off
        // state. The 2.5 seconds let the idle pet reach Listening.
        TapAll("RecorderControl", "Recorder", "RecorderCancel");
        Engine.Seconds(2.5f);
        Assert.Equal(MicRecorder.MicState.Listening, MicRecorder.State);
    }

    [Fact]
    public void OptionsShowTheSavedStateAndATapFlipsShowsAndSavesIt()
    {
        string dir = Run();
        TapAll("RecorderControl");
        Assert.Equal(GameMode.Option, GameRun.Find<GameController>().gameMode);
        Assert.Equal("OFF", Shown("Recorder"));
        Assert.Equal("ON", Shown("Notification"));

        TapAll("Recorder", "Notification");
        Assert.Equal("ON", Shown("Recorder"));
        Assert.Equal("OFF", Shown("Notification"));
        // Each flip is written to the save at once, before the dialog closes.
        Assert.True(GameRun.Save(dir).canListen);
        Assert.False(GameRun.Save(dir).canNotes);
        Touches.Tap("RecorderCancel");
        Assert.Equal(GameMode.Game, GameRun.Find<GameController>().gameMode);

        Run(dir);
        TapAll("RecorderControl");
        Assert.Equal("ON", Shown("Recorder"));
        Assert.Equal("OFF", Shown("Notification"));
        // Tapping ScreenDetector closes the dialog just as RecorderCancel does.
        Touches.Tap("ScreenDetector");
        Assert.Equal(GameMode.Game, GameRun.Find<GameController>().gameMode);
    }

    /// <summary>The controller's Start may come before a button's: the button still shows the state it raises.</summary>
    [Fact]
    public void AnOptionButtonStartingAfterTheControllerShowsTheRaisedState()
    {
        Run();
        // The button is built after the scene has started, so the controller's Start has already
        // run. The direct initBtn call must still set the button's text to the saved OFF.
        GameObject button = SceneKit.Target("LateRecorder", null, 0, 0, 0.8f);
        TextMesh state = SceneKit.Text("State", button, 0, 0);
        button.AddComponent<OptionsBtn>().optionsType = OptionsType.Recorder;
        GameRun.Find<OptionsController>().initBtn();
        Assert.Equal("OFF", state.text);
    }

    [Fact]
    public void AHeardVoiceRunsListenThenTheTalkingReplayThenIdleWithTheSoundMutedMeanwhile()
    {
        Run();
        Listening();
        AudioSource sfx = AudioController.GetSFXAudioSource();
        // hear returns true because the recorder is listening.
        Assert.True(MicRecorder.hear(2f));

        List<string> clips = new List<string>();
        bool mutedInLoop = false;
        // Over 270 frames each clip change is recorded once, and the four idle variants count as
        // one idle. mutedInLoop keeps the value last seen during listen_loop.
        for (int i = 0; i < 270; i++)
        {
            Engine.Frame();
            foreach (string c in new string[] { "listen_start", "listen_loop", "listen_end", "talking", "idle0", "idle1", "idle2", "idle3" })
            {
                string shown = c.StartsWith("idle") ? "idle" : c;
                if (Pet().IsPlaying(c) && (clips.Count == 0 || clips[clips.Count - 1] != shown)) clips.Add(shown);
            }
            if (Pet().IsPlaying("listen_loop")) mutedInLoop = !sfx.enabled;
        }
        Assert.Equal(new string[] { "listen_start", "listen_loop", "listen_end", "talking", "idle" }, clips.GetRange(0, 5).ToArray());
        Assert.True(mutedInLoop);
        // After the replay, effects are enabled again and the recorder is back to Listening.
        Assert.True(sfx.enabled);
        Assert.Contains("Talking Function - Replay", FlurryController.EventNames());
        Assert.Equal(MicRecorder.MicState.Listening, MicRecorder.State);
    }

    [Fact]
    public void WithTheRecorderOffThePetDoesNotListenAndATouchStopsAListeningPetAndUnmutes()
    {
        Run();
        Engine.Seconds(3f);
        Assert.Equal(MicRecorder.MicState.Off, MicRecorder.State);
        // With the recorder off, hear returns false and the state stays Off.
        Assert.False(MicRecorder.hear(1f));

        Listening();
        MicRecorder.hear(5f);
        Engine.Seconds(2f);
        Assert.True(Pet().IsPlaying("listen_loop"));
        Assert.False(AudioController.GetSFXAudioSource().enabled);
        // A hand tap during listen_loop turns the recorder Off within two frames, plays a hand
        // clip and enables effects again. Five seconds later no talking replay has started.
        Touches.Tap("LeftHand");
        Engine.Frames(2);
        Assert.Equal(MicRecorder.MicState.Off, MicRecorder.State);
        Assert.True(Pet().IsPlaying("L_hand0") || Pet().IsPlaying("L_hand1"));
        Assert.True(AudioController.GetSFXAudioSource().enabled);
        Engine.Seconds(5f);
        Assert.False(Pet().IsPlaying("talking"));
    }

    [Fact]
    public void OnIPhoneQuitSchedulesOneReminderADayAheadAndTheNextStartCancelsIt()
    {
        string dir = Run(null, "IPhonePlayer");
        Engine.Pause(true);
        Engine.Quit();
        // Pausing and then quitting on IPhonePlayer leaves exactly one notification, 86400 seconds
        // ahead.
        EtceteraTwoBinding.LocalNotification note = Assert.Single(EtceteraTwoBinding.Notifications);
        Assert.Equal(86400, note.secondsFromNow);
        Assert.StartsWith("Cuby", note.text);

        Run(dir, "IPhonePlayer");
        // The next start cancels once and leaves no notification.
        Assert.Equal(1, EtceteraTwoBinding.Cancelled);
        Assert.Empty(EtceteraTwoBinding.Notifications);
    }

    [Fact]
    public void OnIPhoneAResumeCancelsTheReminderAndTheNextPauseSchedulesItAgain()
    {
        Run(null, "IPhonePlayer");
        Engine.Pause(true);
        // A resume cancels the notification scheduled by the pause, and the next pause schedules
        // one again.
        Engine.Pause(false);
        Assert.Empty(EtceteraTwoBinding.Notifications);
        Engine.Pause(true);
        Assert.Single(EtceteraTwoBinding.Notifications);
    }

    [Fact]
    public void NoReminderWithNotificationsOffOrOnAndroid()
    {
        Run(null, "IPhonePlayer");
        // Notifications are switched off in options, so quitting schedules nothing. The Android
        // run below schedules nothing even with its defaults.
        TapAll("RecorderControl", "Notification", "RecorderCancel");
        Engine.Quit();
        Assert.Empty(EtceteraTwoBinding.Notifications);

        Run();
        Engine.Quit();
        Assert.Empty(EtceteraTwoBinding.Notifications);
    }

    [Fact]
    public void OnIPhoneTheReviewPromptIsAskedAndRatingGivesOneSavedIceCreamOnceAlsoAfterARestart()
    {
        string dir = Run(null, "IPhonePlayer");
        Assert.StartsWith("Free Ice-Cream", EtceteraBinding.LastReviewRequest.title);
        Assert.EndsWith("id=100000001", EtceteraBinding.LastReviewRequest.url);
        int before = GameRun.Save(dir).ownIceCream;

        // rate returns true, but a second rate in the same run and another after a restart add
        // nothing. The save therefore gains exactly one ice cream.
        Assert.True(EtceteraBinding.rate());
        Engine.Frames(2);
        EtceteraBinding.rate();
        Engine.Frames(2);
        Assert.Equal(before + 1, GameRun.Save(dir).ownIceCream);

        Run(dir, "IPhonePlayer");
        EtceteraBinding.rate();
        Engine.Frames(2);
        Assert.Equal(before + 1, GameRun.Save(dir).ownIceCream);
    }

    [Fact]
    public void PopUpsAndTheMiniGameShowTheirTextsFromTheTableAndAnUnknownTableGivesNone()
    {
        Run();
        TextTable main = TextDictionary.TextTables["Main"];
        // A second start, with the gift time two days back, raises the daily bonus pop-up. The
        // Main table object stays the same, so the tables are not loaded again on a new start.
        GameRun.StartOn(s => s.lastGetGiftTime = DateTime.Now.AddDays(-2));
        Assert.Same(main, TextDictionary.TextTables["Main"]);
        PopUpDialog popUp = GameRun.Find<PopUpDialog>();
        Assert.Equal("Daily Bonus!!", popUp.titleText.text);
        Assert.Equal("You've got:", popUp.descriptionText.text);

        TapAll("OK", "BubbleGame");
        Engine.Seconds(3f);
        Assert.Equal("Easy", Touches.Find("Stage1").transform.Find("LevelName").GetComponent<TextMesh>().text);
        Assert.Equal("Hard", Touches.Find("Stage3").transform.Find("LevelName").GetComponent<TextMesh>().text);

        // An unknown table name gives an empty string instead of throwing.
        Assert.Equal(string.Empty, TextDictionary.GetText("NoSuchTable", "1_dailyBonus"));
    }

    [Fact]
    public void TheMiniGamePlaysMusicAndEffectsAndMutingIsKeptAcrossRuns()
    {
        string dir = Run();
        TapAll("BubbleGame");
        Engine.Seconds(3f);
        Touches.Tap("Stage1");
        Engine.Seconds(6f);
        AudioController audio = GameRun.Find<AudioController>();
        Assert.Same(audio.BGMs[0], AudioController.GetBGMAudioSource().clip);
        Assert.True(AudioController.GetBGMAudioSource().isPlaying);
        // Starting a stage plays SFX 3 as a one-shot.
        Assert.Contains(audio.SFXs[3], AudioController.GetSFXAudioSource().OneShots);

        AudioSource bgm = AudioController.GetBGMAudioSource();
        bgm.volume = 0.6f;
        // ToggleMusic sets the volume to 0, and a second toggle restores the earlier 0.6. A third
        // toggle leaves music off, then sound is toggled off, after which PlayOneShot plays
        // nothing.
        AudioController.ToggleMusic();
        Assert.Equal(0f, bgm.volume);
        AudioController.ToggleMusic();
        Assert.Equal(0.6f, bgm.volume);
        AudioController.ToggleMusic();
        AudioController.ToggleSound();
        AudioController.GetSFXAudioSource().OneShots.Clear();
        AudioController.PlayOneShot(4);
        Assert.Empty(AudioController.GetSFXAudioSource().OneShots);

        // After a restart both off states come back, with both volumes at 0.
        Run(dir);
        audio = GameRun.Find<AudioController>();
        Assert.False(audio.isMusicOn);
        Assert.False(audio.isSoundOn);
        Assert.Equal(0f, AudioController.GetBGMAudioSource().volume);
        Assert.Equal(0f, AudioController.GetSFXAudioSource().volume);
    }
}
