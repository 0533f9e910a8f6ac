/*
 * Starts the game from a fresh or prepared save and checks that the main scene loads, reads the
 * save back into its controllers and idles. It also checks that only one AudioController stays in
 * charge, and that reloading the main scene leaves no destroyed control on any static delegate.
 * The tests read the live objects through GameRun.Find and the save file through GameRun.Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The start: Initialization hands over to the main scene, which runs from the save file.</summary>
public class StartTests
{
    [Fact]
    public void FirstStartWritesANewSaveAndThePetIdlesWithTheMoodOnTheBar()
    {
        string dir = GameRun.Start();

        Assert.Equal("MainScene", Application.loadedLevelName);
        SaveData save = GameRun.Save(dir);
        // A new save starts at mood 60 with background 3, and the bar shows "60%".
        Assert.Equal(60f, save.petEmotion);
        Assert.Equal(3, save.currentBackground);
        Assert.Equal("60%", GameRun.Find<DisplayBar>().displayCurrentPercertageText.text);

        Animation pet = GameObject.FindWithTag("mainChar").animation;
        HashSet<string> played = new HashSet<string>();
        // Six hundred frames give the idle cycle time to move on; idle0 must play, and so must at
        // least one other variant.
        for (int i = 0; i < 600; i++)
        {
            Engine.Frame();
            foreach (string clip in new string[] { "idle0", "idle1", "idle2", "idle3" })
            {
                if (pet.IsPlaying(clip)) played.Add(clip);
            }
        }
        Assert.Contains("idle0", played);
        Assert.True(played.Count > 1, "only " + string.Join(",", played) + " played");
    }

    [Fact]
    public void ASecondAudioControllerGoesAndTheFirstStaysInCharge()
    {
        GameRun.Start();
        AudioController first = GameRun.Find<AudioController>();
        // The second controller is added after the first is running; the lookup must still return
        // the first.
        new GameObject("AudioController").AddComponent<AudioController>();
        Assert.Same(first, AudioController.GetAudioController());
    }

    [Fact]
    public void ASecondStartReadsTheSaveBack()
    {
        GameRun.StartOn(s => { s.petEmotion = 42; s.ownIceCream = 7; });

        GameController gc = GameRun.Find<GameController>();
        // Both the mood and the stock come from the prepared save, not from defaults.
        Assert.Equal(42f, gc.getCurrentEmotion());
        Assert.Equal(7, gc.ownIceCream);
        Assert.Equal("42%", GameRun.Find<DisplayBar>().displayCurrentPercertageText.text);
    }

    /// <summary>The main scene loaded again, as the load step does: its old controls hold no static event.</summary>
    [Fact]
    public void LoadingTheMainSceneAgainLeavesNoOldControlOnTheStaticEvents()
    {
        GameRun.Start();
        Engine.LoadScene("MainScene");
        Engine.Seconds(1);
        // Every static delegate field in the game assembly is read. Open generic types are skipped
        // because their static fields cannot be read without type arguments.
        foreach (FieldInfo f in typeof(GameController).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
        {
            Delegate d = (Delegate)f.GetValue(null);
            // UnityEngine.Object's equality treats a destroyed object as null, so the cast finds
            // handlers whose targets were destroyed along with the old scene.
            Assert.DoesNotContain(d?.GetInvocationList() ?? new Delegate[0], h => (h.Target is GamePlayButtonController || h.Target is GameController
                || h.Target is InteractiveController || h.Target is InteractiveDetector || h.Target is OptionsBtn) && (UnityEngine.Object)h.Target == null);
        }
    }
}
