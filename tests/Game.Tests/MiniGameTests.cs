/*
 * Drives the bubble mini game scene through taps and simulated frames, and checks the stage menu,
 * the pop-up after a stage and what reaches the save file. Enter starts on an edited save, taps
 * BubbleGame and waits for the scene change. Play then taps icons at their screen points until the
 * pop-up dialog appears. Results are read both from PopUp fields and from GameRun.Save, so a score
 * is checked on screen and on disk. Some tests call pop-up and controller methods directly to
 * reach star counts and retry timings that a played stage does not give on demand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The bubble mini game as a player meets it: entered from the main scene, a stage played by
/// tapping the icons over the bubbles, the bonus round, the pause menu and the help page.
/// </summary>
public class MiniGameTests
{
    /// <summary>Starts the game, changes its save file if asked (and starts again on it), and taps BubbleGame.</summary>
    static string Enter(Action<SaveData> edit = null)
    {
        string dir = GameRun.StartOn(edit);
        Touches.Tap("BubbleGame");
        // Three seconds cover the load of the minigame scene before anything in it is looked up.
        Engine.Seconds(3f);
        return dir;
    }

    static MiniGamePopUp PopUp()
    {
        return GameRun.Find<MiniGamePopUp>();
    }

    /// <summary>
    /// Taps the stage button (if one is named), then the first `hits` icons once each has been up for
    /// `ripe` seconds, until the pop-up comes.
    /// </summary>
    static int Play(string stage, int hits, float ripe = 1.1f)
    {
        if (stage != null)
        {
            Touches.Tap(stage);
        }
        // Icons are tapped at their world position projected through the camera the finger manager
        // holds, so a tap lands where that manager expects it.
        Camera cam = PopUp().gameViewFingerManager.cam;
        // Maps each icon to the time it was first seen. The number of keys is the number of
        // bubbles the stage showed.
        Dictionary<ClickDisplayIcon, float> seen = new Dictionary<ClickDisplayIcon, float>();
        int tapped = 0;
        // The limit of 3000 frames makes a stage that never ends fail the assertion below instead
        // of looping forever.
        for (int frame = 0; frame < 3000 && !PopUp().popUpDialog.active; frame++)
        {
            Engine.Frame();
            foreach (ClickDisplayIcon icon in (ClickDisplayIcon[])UnityEngine.Object.FindObjectsOfType(typeof(ClickDisplayIcon)))
            {
                if (!seen.ContainsKey(icon))
                {
                    seen[icon] = Time.time;
                }
                else if (tapped < hits && Time.time - seen[icon] >= ripe)
                {
                    Vector3 p = cam.WorldToScreenPoint(icon.transform.position);
                    Touches.Touch(TouchPhase.Began, p, Vector2.zero);
                    Touches.Touch(TouchPhase.Ended, p, Vector2.zero);
                    tapped++;
                    break;
                }
            }
        }
        Assert.True(PopUp().popUpDialog.active, "the stage never ended");
        // Returns the count of distinct icons seen, not of taps, and this count serves as the full
        // score in the result text.
        return seen.Count;
    }

    static string Tex(GameObject go)
    {
        return go.renderer.material.mainTexture.name;
    }

    [Fact]
    public void EnterDressesThePetShowsSavedStarsAndLocksAndBackReturnsToTheMainScene()
    {
        Enter(save =>
        {
            save.currentClothes = 2;
            // Stage 1 holds two stars, stage 2 is unlocked and stage 3 locked.
            save.stageStar = new int[] { 2, 0, 0 };
            save.stageUnlock = new bool[] { true, true, false };
        });

        Assert.Equal("minigame", Application.loadedLevelName);
        Assert.Equal("Textures/clothes/body_2", Touches.Find("Body").renderer.materials[0].mainTexture.name);
        Assert.Equal("Textures/clothes/head_2", Tex(Touches.Find("Hair")));
        MiniGameStageButtonStarChecking[] buttons = GameRun.Find<MiniGameController>().stageBtn;
        // With two saved stars, star 1 is filled and star 2 empty.
        Assert.Equal("UI/minigame/star_fill", Tex(buttons[0].star[1]));
        Assert.Equal("UI/minigame/star_empty", Tex(buttons[0].star[2]));
        Assert.False(buttons[1].lockIcon.active);
        Assert.True(buttons[2].lockIcon.active);

        Touches.Tap("BackMainScene");
        Engine.Seconds(3f);
        Assert.Equal("MainScene", Application.loadedLevelName);
        // Back in the main scene the controller still holds currentClothes 2.
        Assert.Equal(2, GameRun.Find<GameController>().currentSaveData.currentClothes);
    }

    [Fact]
    public void AFullScoreShowsThreeStarsSavesThemWithTheMoodAndUnlocksTheNextStage()
    {
        // Mood starts at 30, so the +10% shows as 40 in the save.
        string dir = Enter(save => save.petEmotion = 30);

        // int.MaxValue taps every bubble, so the hits equal the bubbles seen.
        int bubbles = Play("Stage1", int.MaxValue);

        Assert.Equal(bubbles + " / " + bubbles, PopUp().resultOfGameStage.text);
        Assert.Equal("UI/minigame/star_fill", Tex(PopUp().star[2]));
        Assert.Equal("+10%", PopUp().addHappiness.text);
        SaveData save = GameRun.Save(dir);
        Assert.Equal(3, save.stageStar[0]);
        Assert.True(save.stageUnlock[1]);
        Assert.Equal(40f, save.petEmotion);
    }

    [Fact]
    public void MissesCountAgainstTheStarsOnlyTheBestIsKeptAndOnlyAFullScoreUnlocks()
    {
        string dir = Enter();

        int bubbles = Play("Stage1", 4);

        Assert.Equal("4 / " + bubbles, PopUp().resultOfGameStage.text);
        Assert.Equal(1, GameRun.Save(dir).stageStar[0]);
        // Each pair is hits out of 100 and the stars filled: 0 gives none, 1 to 49 one, 50 to 99
        // two, and only 100 three. The saved best never drops below the 1 already earned, and
        // stage 2 unlocks only on the 100 case.
        int[][] cases = { new[] { 0, 0 }, new[] { 1, 1 }, new[] { 49, 1 }, new[] { 50, 2 }, new[] { 99, 2 }, new[] { 100, 3 } };
        foreach (int[] c in cases)
        {
            PopUp().gamePlayStarCounting(100, c[0], 1);
            Assert.Equal(c[1], Array.FindAll(PopUp().star, star => Tex(star) == "UI/minigame/star_fill").Length);
            Assert.Equal(Math.Max(1, c[1]), GameRun.Save(dir).stageStar[0]);
            Assert.Equal(c[0] == 100, GameRun.Save(dir).stageUnlock[1]);
        }
        // No case here unlocks stage 3, since a stage 1 result only reaches the next stage.
        Assert.False(GameRun.Save(dir).stageUnlock[2]);
    }

    [Fact]
    public void ALockedStageDoesNotStart()
    {
        Enter();

        Touches.Tap("Stage2");
        // Six seconds outlast the countdown, yet the menu stays open and no bubble exists.
        Engine.Seconds(6f);

        Assert.True(GameRun.Find<MiniGameController>().isOpenMenu);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(BubbleAnimationController)));
    }

    [Fact]
    public void AfterAFullScoreTheBonusRoundGivesTheStageGiftForEveryFiveTaps()
    {
        string dir = Enter();
        Play("Stage1", int.MaxValue);
        // The lollipop count before the bonus, so the gain can be measured.
        int lollipops = GameRun.Save(dir).ownLolipop;

        Touches.Tap("OK");
        Assert.True(PopUp().miniGamePopUpBox[(int)MiniGamePopUpState.BonusIntro].active);
        Assert.Equal("x5", PopUp().noOfBubbleNeedForGift.text);
        Touches.Tap("OK");
        // In the bonus round every icon is tapped on the frame after it is first seen, because
        // ripe is 0.
        Play(null, int.MaxValue, 0f);

        Assert.True(PopUp().miniGamePopUpBox[(int)MiniGamePopUpState.BonusFinish].active);
        // The first character of the text is dropped before the number is parsed.
        int gifts = int.Parse(PopUp().noOfUserGot.text.Substring(1));
        Assert.True(gifts >= 1);
        // The bonus gift icon for stage 1 shows the lollipop texture, which matches the saved
        // lollipop count rising.
        Assert.Equal("UI/food/tpp_btn_lollipop", Tex(GameRun.Find<MiniGameController>().bonusGiftIcon.gameObject));
        Touches.Tap("OK");
        Assert.Equal(lollipops + gifts, GameRun.Save(dir).ownLolipop);
        Assert.True(GameRun.Find<MiniGameController>().stageMenu.active);
    }

    [Fact]
    public void OptionsPausesAndResumeRetryStageListAndHelpDoWhatTheySay()
    {
        Enter();
        Touches.Tap("Stage1");
        // Six seconds pass the countdown, so bubbles have spawned.
        Engine.Seconds(6f);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(BubbleAnimationController)));

        Touches.Tap("Options");
        // Options sets timeScale to 0 and disables the finger manager. Two seconds later no
        // ClickDisplayIcon exists.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(PopUp().miniGamePopUpBox[(int)MiniGamePopUpState.GamePause].active);
        Assert.False(PopUp().gameViewFingerManager.enabled);
        Engine.Seconds(2f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(ClickDisplayIcon)));
        Touches.Tap("Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(PopUp().gameViewFingerManager.enabled);
        Assert.False(PopUp().popUpDialog.active);

        Touches.Tap("Options");
        // Retry restores timeScale 1, closes the menu and removes every bubble at once. Four
        // seconds then let the new countdown finish before Options is tapped again.
        Touches.Tap("Retry");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameRun.Find<MiniGameController>().isOpenMenu);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(BubbleAnimationController)));
        Engine.Seconds(4f);

        Touches.Tap("Options");
        Touches.Tap("BackToStageList");
        MiniGameController mgc = GameRun.Find<MiniGameController>();
        Assert.True(mgc.stageMenu.active);

        Touches.Tap("HelpBtn");
        // Help replaces the stage menu with the tutorial page, and TutorClose swaps them back.
        Assert.True(mgc.tutorPage.active);
        Assert.False(mgc.stageMenu.active);
        Touches.Tap("TutorClose");
        Assert.False(mgc.tutorPage.active);
        Assert.True(mgc.stageMenu.active);
    }

    [Fact]
    public void ARetryDuringTheCountdownStopsTheOldCountdown()
    {
        Enter();
        Touches.Tap("Stage1");
        Engine.Seconds(1f);
        // gameRetry is called directly one second into the first countdown.
        GameRun.Find<MiniGameController>().gameRetry();

        // The old countdown would have ended at 3.5 s and unlocked the options; the new one runs to 4.5 s.
        Engine.Seconds(3f);
        // At four seconds Options still does nothing because the new countdown is running. One
        // second later it opens the pause box.
        Touches.Tap("Options");
        Assert.False(PopUp().popUpDialog.active);
        Engine.Seconds(1f);
        Touches.Tap("Options");
        Assert.True(PopUp().miniGamePopUpBox[(int)MiniGamePopUpState.GamePause].active);
    }
}
