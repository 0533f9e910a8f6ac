/*
 * Plays the main scene the way a player does and checks the pet's clips, the dialogs, the mood bar
 * and the save file after each step. Each test starts from a save shaped by a lambda on SaveData,
 * or from the defaults (mood 60, four of each paid food). It then taps named objects and moves
 * engine time forward so that slides, clips and timers finish before the save is read back. The
 * helpers share one convention: a dialog counts as open when its local x is 0. A clip counts as
 * playing when it, or its variant numbered 0, 1 or 2, plays.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Caring for the pet in the main scene as a player does it: feeding, the mood over time, the
/// level-up gift, the specials, touches, peekaboo, the ball, the daily bonus, the camera and help,
/// the back key.
/// </summary>
public class PetCareTests
{
    /// <summary>
    /// Looks the controller up on every call, so the mode it returns is still current after a start
    /// or restart builds a new scene.
    /// </summary>
    static GameMode Mode() => GameRun.Find<GameController>().gameMode;
    /// <summary>
    /// An alpha of 1 means the thought bubble is showing and 0 means it is hidden; the tests pair
    /// this with the "thinking" clip to recognise a refusal.
    /// </summary>
    static float BubbleAlpha() => GameRun.Find<AnimationResolver>().bubbleIcon.renderer.material.color.a;

    /// <summary>Dialogs slide in to x 0 and out to x 20.</summary>
    static bool Shown(string name) => Touches.Find(name).transform.localPosition.x == 0;

    /// <summary>A clip of the pet, or one of a numbered set of its clips, plays.</summary>
    static bool Plays(string clip)
    {
        Animation pet = GameObject.FindWithTag("mainChar").animation;
        // Only the suffixes 0 to 2 are tried, so a clip numbered 3 or higher does not count as
        // playing here.
        return pet.IsPlaying(clip) || pet.IsPlaying(clip + "0") || pet.IsPlaying(clip + "1") || pet.IsPlaying(clip + "2");
    }

    /// <summary>
    /// Time is advanced after the tap so that the next assertion sees the finished slide or a clip
    /// that is already running.
    /// </summary>
    static void Tap(string name, float seconds)
    {
        Touches.Tap(name);
        Engine.Seconds(seconds);
    }

    /// <summary>A finger down at the point, the given moves, and up.</summary>
    static void Stroke(Vector2 p, params Vector2[] moves)
    {
        // The touch starts with a zero delta, so only the Moved events carry motion.
        Touches.Touch(TouchPhase.Began, p, Vector2.zero);
        foreach (Vector2 d in moves)
        {
            // p is advanced before the event is sent, so each Moved touch reports the new point
            // together with the step that led to it.
            Touches.Touch(TouchPhase.Moved, p += d, d);
        }
        // The finger lifts at the last point reached, again with a zero delta.
        Touches.Touch(TouchPhase.Ended, p, Vector2.zero);
    }

    [Fact]
    public void FeedingPlaysTheClipWithSoundAndPropThenTakesFromTheStockRaisesTheMoodAndSaves()
    {
        // Starts at 45 so that every meal in the table below stays under 100 and no gift
        // interrupts the loop.
        string dir = GameRun.StartOn(s => s.petEmotion = 45);
        List<string> sounds = new List<string>();
        // The static event collects every clip sound in order, so the assertion after the loop
        // checks both which sounds played and their order.
        AnimationAudioManager.PlayingAnimationAudio += sounds.Add;
        GamePlayButtonController buttons = GameRun.Find<GamePlayButtonController>();
        Tap("FoodMode", 1);
        // The stock labels show the default stock of four for each paid food before anything is
        // eaten.
        Assert.Equal((true, "X 4", "X 4"), (Shown("FoodDialog"), buttons.iceCreamOwned.text, buttons.lollipopOwned.text));
        Tap("DrinkMode", 1);
        Assert.Equal((true, "X 4"), (Shown("DrinkDialog"), buttons.juiceOwned.text));
        Tap("DrinkMode", 1);

        // The expected moods trace each gain: 45+2=47 for milk, +3=50 for the cookie, +10=60 for
        // the ice cream, +7=67 for the juice and +8=75 for the lollipop.
        var steps = new (string dialog, string button, string clip, string prop, float mood)[] {
            ("DrinkMode", "Milk", "milk", "prop_milk", 47), ("FoodMode", "Cookie", "snack", "prop_cookie", 50),
            ("FoodMode", "IceCream", "ice_cream", "prop_icecream", 60), ("DrinkMode", "Juice", "applejuice", "prop_juice", 67),
            ("FoodMode", "Lolipop", "lollipop", "prop_lollipop", 75) };
        foreach (var s in steps)
        {
            Tap(s.dialog, 1);
            // A tap followed by 0.2 s catches the pet clip and the prop clip while both still
            // play; the 3 s wait after it lets the meal end before the save is read.
            Tap(s.button, 0.2f);
            Assert.True(Plays(s.clip) && Touches.Find(s.prop).animation.IsPlaying(s.clip), s.clip);
            Engine.Seconds(3);
            Assert.Equal(s.mood, GameRun.Save(dir).petEmotion);
            Assert.Equal(GameMode.Game, Mode());
        }
        // Exactly one sound plays per meal, in the order the meals were served.
        Assert.Equal(new[] { "milk", "snack", "ice_cream", "applejuice", "lollipop" }, sounds);
        SaveData save = GameRun.Save(dir);
        // Each paid food falls from 4 to 3; milk and the cookie are not counted in the stock.
        Assert.Equal(new[] { 3, 3, 3 }, new[] { save.ownIceCream, save.ownJuice, save.ownLolipop });
        // The bar text follows the last saved mood.
        Assert.Equal("75%", GameRun.Find<DisplayBar>().displayCurrentPercertageText.text);
    }

    /// <summary>At 60 cookie and milk are at their limit and neither special's line is reached.</summary>
    [Fact]
    public void WhatThePetRefusesMakesItThinkCostsNothingAndFreesTheButtonsAndAnEmptyPaidFoodOpensTheShop()
    {
        // At the default mood of 60 the two free items and both specials are refused. With ice
        // cream at 0, the last tap opens the shop instead of eating.
        string dir = GameRun.StartOn(s => s.ownIceCream = 0);
        foreach (var b in new[] { ("FoodMode", "Cookie"), ("DrinkMode", "Milk"), ("SpecialMode", "Special1"), ("SpecialMode", "Special2") })
        {
            Tap(b.Item1, 1);
            Tap(b.Item2, 1);
            // A refusal shows as the thinking clip with the bubble at full alpha, and the item
            // name labels a failed check.
            Assert.True(Plays("thinking") && BubbleAlpha() == 1, b.Item2);
            Engine.Seconds(3);
            Assert.Equal(GameMode.Game, Mode());
        }
        // Refused specials report no completed action.
        Assert.Empty(TapjoyBinding.CompletedActions);
        Tap("FoodMode", 1);
        Tap("IceCream", 1);
        Assert.True(Shown("PurchaseFoodDialog") && !Plays("ice_cream"));
        Assert.Equal(GameMode.PurchaseFood, Mode());
        // Nothing was eaten, so the mood stays 60 and the ice cream stock stays 0.
        Assert.Equal((60f, 0), (GameRun.Save(dir).petEmotion, GameRun.Save(dir).ownIceCream));
    }

    [Fact]
    public void TheMoodFallsWithTimeAndASadPetLooksTiredAndOnlyThinksWhenTouched()
    {
        // Two periods of 1728 seconds plus 60 seconds have passed, so the mood read at start falls
        // from 32 to 30; the extra 60 seconds do not reach a third period.
        string dir = GameRun.StartOn(s => { s.petEmotion = 32; s.startCountTime = DateTime.Now.AddSeconds(-2 * 1728 - 60); });
        DisplayBar bar = GameRun.Find<DisplayBar>();
        // At 30 the bar reads "30%", the level text reads "0" and the bar scale is 30/100 = 0.3.
        Assert.Equal((30f, "30%", "0", 0.3f), (GameRun.Save(dir).petEmotion, bar.displayCurrentPercertageText.text, bar.displayHappyLvText.text, bar.displayBarObj.transform.localScale.x));
        Assert.All(bar.starPercertage, star => Assert.Equal("UI/Generics/StarEmpty", star.renderer.material.mainTexture.name));
        Assert.True(Plays("tired_idle_start"));

        Tap("LeftHand", 1);
        // A tired pet answers a hand touch with the thinking clip and bubble instead of the hand
        // reaction.
        Assert.True(Plays("thinking") && !Plays("L_hand") && BubbleAlpha() == 1);
        Engine.Seconds(3);
        // After the thought, the pet returns to the tired idle and the bubble fades to 0, while
        // the mood is left at 30.
        Assert.True(Plays("tired_idle") && BubbleAlpha() == 0);
        Assert.Equal(30f, GameRun.Save(dir).petEmotion);
    }

    [Fact]
    public void TimeSpentAtZeroIsNotTakenFromTheNextMeal()
    {
        // Ten periods pass while the mood is already 0.
        string dir = GameRun.StartOn(s => { s.petEmotion = 0; s.startCountTime = DateTime.Now.AddSeconds(-10 * 1728); });
        Tap("FoodMode", 1);
        Tap("IceCream", 4);
        // Ice cream taken from 0 ends at 15, so none of the ten periods spent at zero is taken
        // from this gain.
        Assert.Equal(15f, GameRun.Save(dir).petEmotion);
    }

    [Fact]
    public void ReachingAHundredDropsTheGiftAndATapGrantsTheLevelsRewards()
    {
        // The level is at 7 in both fields, so the expected 8 shows which field moves first.
        string dir = GameRun.StartOn(s => { s.petEmotion = 95; s.happyLV = 7; s.tempHappyLv = 7; });
        Tap("FoodMode", 1);
        Tap("IceCream", 3);
        Assert.True(GameRun.Find<GiftAnimation>().giftAnimationObj.IsPlaying("gift_idle"));
        // The gift waits to be opened: canGift is set, tempHappyLv runs ahead of happyLV, and the
        // mode is PopUp.
        Assert.Equal((true, 8, GameMode.PopUp), (GameRun.Save(dir).canGift, GameRun.Save(dir).tempHappyLv, Mode()));

        // The tap opens the gift. happyLV catches up to 8 and the mood is set back to 80.
        Tap("FullScreen", 1);
        SaveData save = GameRun.Save(dir);
        Assert.Equal((false, 8, 80f), (save.canGift, save.happyLV, save.petEmotion));
        // The level 8 rewards own and wear clothes index 3 and add five lollipops: 4 + 5 = 9.
        Assert.Equal((true, 3, 9), (save.ownedClothes[3].isOwnedClothes, save.currentClothes, save.ownLolipop));
        Assert.Equal((true, "Level Up!!"), (Shown("PopUpDialog"), GameRun.Find<PopUpDialog>().titleText.text));
        Assert.Contains("ppa-levelup", TapjoyBinding.CompletedActions);

        Tap("OK", 2);
        // OK closes the pop-up, returns to Game, and only then does the bar show the new level.
        Assert.Equal((false, GameMode.Game, "8"), (Shown("PopUpDialog"), Mode(), GameRun.Find<DisplayBar>().displayHappyLvText.text));
    }

    [Fact]
    public void AGiftNotOpenedPopsAgainOnTheNextStart()
    {
        string dir = GameRun.StartOn(s => s.petEmotion = 95);
        Tap("FoodMode", 1);
        Tap("IceCream", 3);
        // The gift was never opened before the restart, so canGift survives in the save and the
        // gift is shown again.
        GameRun.Restart(dir);
        Assert.True(GameRun.Find<GiftAnimation>().giftAnimationObj.IsPlaying("gift_idle"));
        Assert.Equal((true, 1, GameMode.PopUp), (GameRun.Save(dir).canGift, GameRun.Save(dir).tempHappyLv, Mode()));
        // A touch on the pet's tummy opens the waiting gift as well.
        Tap("Tummy", 1);
        Assert.Equal((false, 1), (GameRun.Save(dir).canGift, GameRun.Save(dir).happyLV));
    }

    [Fact]
    public void SpecialsAtTheirLinePlayWithEffectsAndCostTwo()
    {
        // Both reach flags are set, so both specials are offered at a mood of 95.
        string dir = GameRun.StartOn(s => { s.petEmotion = 95; s.reachEighty = true; s.reachNinty = true; });
        Assert.Equal("UI/Generics/StarFill", GameRun.Find<DisplayBar>().starPercertage[1].renderer.material.mainTexture.name);
        ParticleEmitter notes = GameRun.Find<AnimationResolver>().musicEff.GetComponentInChildren<ParticleEmitter>();
        Tap("SpecialMode", 1);
        Assert.True(Shown("SpecialDialog"));
        Tap("Special1", 0.2f);
        Assert.True(Plays("special"));
        Engine.Seconds(3);
        // Each special costs two mood points: 95 becomes 93 here and 91 after the second.
        Assert.Equal(93f, GameRun.Save(dir).petEmotion);

        Tap("SpecialMode", 1);
        Tap("Special2", 0.2f);
        // The notes emitter runs only while the music clip plays and is off again once it ends.
        Assert.True(Plays("music") && notes.emit);
        Engine.Seconds(3);
        Assert.Equal((false, 91f), (notes.emit, GameRun.Save(dir).petEmotion));
        // Each special reports its completed action once, in the order they were played.
        Assert.Equal(new[] { "ppa-special80", "ppa-special90" }, TapjoyBinding.CompletedActions);
    }

    [Fact]
    public void TouchesPlayTheirReactionsAndAHeadStrokeMakesThePetHappyOnce()
    {
        string dir = GameRun.StartOn(s => s.petEmotion = 40);
        // Thirty vertical moves of 4 pixels rub the head: five up and five down, repeated three
        // times (i % 10 < 5).
        Stroke(Touches.ScreenPoint("Head"), Enumerable.Range(0, 30).Select(i => new Vector2(0, i % 10 < 5 ? 4 : -4)).ToArray());
        Assert.True(Plays("happy"));
        // The stroke raises the mood once, from 40 to 42.
        Assert.Equal(42f, GameRun.Save(dir).petEmotion);

        // Waits for the happy clip to end so the touches below are not ignored.
        Engine.Seconds(3);
        foreach (var r in new[] { ("LeftHand", "L_hand"), ("RightHand", "R_hand"), ("LeftFoot", "L_foot"), ("RightFoot", "R_foot"), ("Tummy", "tummy") })
        {
            Tap(r.Item1, 0.2f);
            Assert.True(Plays(r.Item2), r.Item2);
            Engine.Seconds(2);
        }
    }

    [Fact]
    public void AnIdlePetHidesAndIsFoundOnlyAtItsTreeOrComesOutByItself()
    {
        string dir = GameRun.StartOn(s => s.petEmotion = 50);
        AnimationResolver ar = GameRun.Find<AnimationResolver>();
        // After 17 idle seconds the pet hides.
        Engine.Seconds(17);
        Assert.Equal(IdleType.hideIdle, ar.currentIdleType);
        // A head stroke during hiding neither reacts nor raises the mood.
        Stroke(Touches.ScreenPoint("Head"), Enumerable.Range(0, 30).Select(i => new Vector2(0, i % 10 < 5 ? 4 : -4)).ToArray());
        Assert.Equal(50f, GameRun.Save(dir).petEmotion);
        // One minus the hiding place names the other of the two trees, and a tap there does not
        // find the pet.
        Tap("PeekabooTree" + (1 - ar.peekabooPlace()), 1);
        Assert.Equal(IdleType.hideIdle, ar.currentIdleType);
        Tap("PeekabooTree" + ar.peekabooPlace(), 0.2f);
        // Finding the pet plays the surprise and adds five points: 50 becomes 55.
        Assert.Equal((true, 55f), (Plays("peekaboo_surprised"), GameRun.Save(dir).petEmotion));
        Engine.Seconds(4);
        Assert.Equal(IdleType.idle, ar.currentIdleType);

        // The cycle repeats: the pet hides again after 17 s, and after another 17 s unfound it
        // comes out by itself with no mood change.
        Engine.Seconds(17);
        Assert.Equal(IdleType.hideIdle, ar.currentIdleType);
        Engine.Seconds(17);
        Assert.Equal((IdleType.idle, 55f), (ar.currentIdleType, GameRun.Save(dir).petEmotion));
    }

    [Fact]
    public void TheBallEntersPlayingModeEachOneMoveSwipePlaysItsClipAndHomeLeaves()
    {
        string dir = GameRun.StartOn(s => s.petEmotion = 40);
        // A tap on the environment switches to the ball game.
        Tap("Env", 2);
        Assert.Equal(GameMode.PlayingGameMode, Mode());
        float mood = 40;
        foreach (var s in new[] { (-150f, "ball_play_left"), (0f, "ball_play_center"), (150f, "ball_play_right") })
        {
            // Each stroke is one move 150 up, with x -150, 0 or 150 choosing the left, center or
            // right throw.
            Stroke(Touches.ScreenPoint("Env"), new Vector2(s.Item1, 150));
            Assert.True(Plays(s.Item2), s.Item2);
            // Every throw adds three: 43, 46, 49.
            Assert.Equal(mood += 3, GameRun.Save(dir).petEmotion);
            Engine.Seconds(2);
        }
        Tap("Home", 1);
        Assert.Equal(GameMode.Game, Mode());
    }

    [Fact]
    public void ADayAfterTheLastBonusALollipopIsAddedWithItsPopUpAndNotBefore()
    {
        // The bonus was last taken 25 hours ago, so the start grants it, resets the time to now
        // and raises the lollipops from 4 to 5.
        string dir = GameRun.StartOn(s => s.lastGetGiftTime = DateTime.Now.AddHours(-25));
        Assert.True((DateTime.Now - GameRun.Save(dir).lastGetGiftTime).TotalMinutes < 1);
        Assert.Equal((5, true, "Daily Bonus!!"), (GameRun.Save(dir).ownLolipop, Shown("PopUpDialog"), GameRun.Find<PopUpDialog>().titleText.text));
        Tap("OK", 1);
        Assert.False(Shown("PopUpDialog"));

        // At 23 hours the bonus is withheld and no pop-up appears.
        dir = GameRun.StartOn(s => s.lastGetGiftTime = DateTime.Now.AddHours(-23));
        Assert.Equal((4, false), (GameRun.Save(dir).ownLolipop, Shown("PopUpDialog")));
    }

    [Fact]
    public void HelpInTheFixedCameraShowsThePlatformsTutorPageAndCamModeHidesIt()
    {
        foreach (var platform in new[] { ("Android", "TutorPageAndroid"), ("IPhonePlayer", "TutorPageIOS") })
        {
            // A null modifier keeps the default save; only the platform changes.
            GameRun.StartOn(null, platform.Item1);
            Tap("HelpButton", 1);
            Assert.Equal((true, GameMode.Tutor), (Shown(platform.Item2), Mode()));
            Tap("FullScreen", 1);
            // Closing help in the fixed camera restores the Game mode and keeps the help button
            // active.
            Assert.Equal((false, GameMode.Game, true), (Shown(platform.Item2), Mode(), GameRun.Active("HelpButton")));
        }
        // This runs after the last loop pass, so it checks camera mode only on the iPhone start.
        Tap("CamMode", 1);
        Assert.False(GameRun.Active("HelpButton"));
    }

    [Fact]
    public void TheBackKeyAsksToQuitCancelGoesOnAndQuitSavesAndEndsThePlayer()
    {
        string dir = GameRun.StartOn();
        Engine.PressEscape();
        Engine.Frames(3);
        // The back key is handled within three frames by opening the Quit alert.
        Assert.Equal("Quit", EtceteraAndroid.OpenAlert.title);
        EtceteraAndroidManager.clickAlertButton("Cancel");
        Engine.Frames(3);
        Tap("FoodMode", 1);
        Assert.True(EtceteraAndroid.OpenAlert == null && Shown("FoodDialog"));

        // A separate player process runs a script of taps, waits, the escape key and the Quit
        // button, using the same save directory and a closed server port.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "Player.dll tap ClosePanel tap FoodMode tap IceCream wait 3 escape alert Quit");
        start.RedirectStandardOutput = true;
        start.WorkingDirectory = AppContext.BaseDirectory;
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = dir;
        start.Environment["UNITY_PLATFORM"] = "Android";
        start.Environment["GAME_SERVER"] = "127.0.0.1:9";
        using (Process player = Process.Start(start))
        {
            string log = player.StandardOutput.ReadToEnd();
            player.WaitForExit();
            // Quitting ends the process with a non-zero exit code.
            Assert.NotEqual(0, player.ExitCode);
            Assert.Contains("clickAlertButton: Quit", log);
            Assert.Contains("Flurry: session ended", log);
            Assert.DoesNotContain("save file:", log);
        }
        // The save in dir shows the ice cream eaten in the child run: 4 became 3.
        Assert.Equal(3, GameRun.Save(dir).ownIceCream);
    }
}
