/*
 * Drives the main scene only through taps by object name and simulated frames, then checks what
 * the item dialog shows, which clothes textures and background prefab end up in the scene, and
 * what GameRun.Save reads back from the save directory. Each test starts from a save edited in
 * GameRun.StartOn. GameRun.Restart on the same directory checks that a choice survives a fresh
 * start. The helpers look objects up by name, and the tests assert absence by expecting
 * Touches.Find to throw ArgumentException, so a renamed scene object fails through that throw.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The item dialog, the backgrounds and the objects in them, as a player meets them: clothes and
/// backgrounds chosen in the dialog, kept in the save file, and the ladybug, box and car tapped.
/// </summary>
public class ClothesAndBackgroundTests
{
    static string[] Textures(string name)
    {
        // Returns the main texture name of each material on the named object's renderer, in
        // material order, so a two-material body gives two names.
        return Touches.Find(name).renderer.materials.Select(m => m.mainTexture.name).ToArray();
    }

    static ItemIconInfo Icon(int slot)
    {
        // The slot number is appended to the name, so slot 1 looks up ItemIcon1.
        return Touches.Find("ItemIcon" + slot).GetComponent<ItemIconInfo>();
    }

    /// <summary>The clip the object's model plays, or null.</summary>
    static AnimationState Playing(string name)
    {
        // GetComponentInChildren also searches the object itself, so a model with its Animation on
        // the root is found too. With no state playing, FirstOrDefault gives null, which ends the
        // car loop below.
        Animation anim = Touches.Find(name).GetComponentInChildren<Animation>();
        return anim.Cast<AnimationState>().FirstOrDefault(s => anim.IsPlaying(s.name));
    }

    static string Background()
    {
        Transform spawn = Touches.Find("SpawnPoint").transform;
        // Exactly one child is required, so a swap that left the old background next to the new
        // one fails here instead of returning whichever child comes first.
        Assert.Equal(1, spawn.childCount);
        return spawn.GetChild(0).name;
    }

    [Fact]
    public void AnOwnedClothesIconDressesThePetAndTheSavedClothesComeBack()
    {
        // Only clothes slot 1 is marked owned, so slot 2 stays locked and shows its unlock level.
        string dir = GameRun.StartOn(s => s.ownedClothes[1].isOwnedClothes = true);
        Touches.Tap("Shopping");
        Assert.Equal("UI/clothes/clothes_1", Icon(1).itemIconTexture.renderer.material.mainTexture.name);
        Assert.False(Icon(1).lockIcon.active);
        Assert.True(Icon(2).lockIcon.active);
        Assert.Equal("Lv 5", Icon(2).unlockLvText.text);

        // A locked icon leaves the dialog open in ItemShop mode and the saved clothes at 0.
        Touches.Tap("ItemIcon2");
        Assert.Equal(GameMode.ItemShop, GameRun.Find<GameController>().gameMode);
        Assert.Equal(0, GameRun.Save(dir).currentClothes);

        // An owned icon changes both Body materials (the second takes the head texture) and Hair,
        // plays the change clip, closes the dialog and writes 1 to the save.
        Touches.Tap("ItemIcon1");
        Assert.Equal(new[] { "Textures/clothes/body_1", "Textures/clothes/head_1" }, Textures("Body"));
        Assert.Equal(new[] { "Textures/clothes/head_1" }, Textures("Hair"));
        Assert.True(GameObject.FindWithTag("mainChar").animation.IsPlaying("changeclothes0"));
        Assert.Equal(GameMode.Game, GameRun.Find<GameController>().gameMode);
        Assert.Equal(1, GameRun.Save(dir).currentClothes);

        // The restarted game reads currentClothes 1 and applies it to Body at start.
        GameRun.Restart(dir);
        Assert.Equal(new[] { "Textures/clothes/body_1", "Textures/clothes/head_1" }, Textures("Body"));
    }

    [Fact]
    public void AnOwnedBackgroundReplacesTheRoomWithItsBallOrNoneAndComesBack()
    {
        string dir = GameRun.StartOn(s =>
        {
            // Backgrounds 0 and 2 are owned and 0 is current. Background 0 has no Env, so the Find
            // below throws.
            s.ownedBackground[0].isOwnedBackground = s.ownedBackground[2].isOwnedBackground = true;
            s.currentBackground = 0;
        });
        Assert.Equal("background_0(Clone)", Background());
        Assert.Throws<ArgumentException>(() => Touches.Find("Env"));

        Touches.Tap("Shopping");
        Touches.Tap("BackgroundPage");
        Touches.Tap("ItemIcon2");
        // One frame is given after the tap before SpawnPoint is counted, and by then it must hold
        // only the new background.
        Engine.Frame();

        Assert.Equal("background_2(Clone)", Background());
        Assert.True(GameObject.FindWithTag("mainChar").animation.IsPlaying("changeroom0"));
        // Background 2 carries the Env ball, whose model plays its idle clip.
        Assert.Equal("ball_idle", Playing("Env").name);
        Assert.Equal(2, GameRun.Save(dir).currentBackground);

        GameRun.Restart(dir);
        Assert.Equal("background_2(Clone)", Background());
        // The ball's screen point is kept before switching back to background 0. The touch then
        // lands where the ball was and must leave the game in Game mode.
        Vector2 ball = Touches.ScreenPoint("Env");
        Touches.Tap("Shopping");
        Touches.Tap("BackgroundPage");
        Touches.Tap("ItemIcon0");
        Engine.Seconds(2f);
        Touches.Touch(TouchPhase.Began, ball, Vector2.zero);
        Touches.Touch(TouchPhase.Ended, ball, Vector2.zero);
        Assert.Throws<ArgumentException>(() => Touches.Find("Env"));
        Assert.Equal(GameMode.Game, GameRun.Find<GameController>().gameMode);
    }

    [Fact]
    public void ATappedLadybugPlaysOneClipAtATimeThenIdlesAgain()
    {
        GameRun.StartOn(s =>
        {
            // Background 0 is the one whose scene holds the ladybug and the car.
            s.ownedBackground[0].isOwnedBackground = true;
            s.currentBackground = 0;
        });
        // The car's idle clip ends, and a new one begins that outlasts the ladybug's play clip.
        while (Playing("car") != null)
        {
            Engine.Frame();
        }
        Engine.Frame();

        Touches.Tap("ladybug");
        // A ladybug tap starts a play clip and turns on its Sparkle emitter. A car tap while its
        // own idle clip runs leaves it idling, so a tap does not cut a running clip short.
        Assert.StartsWith("play", Playing("ladybug").name);
        Assert.True(Touches.Find("ladybug").transform.Find("Sparkle").particleEmitter.emit);
        Touches.Tap("car");
        Assert.StartsWith("idle", Playing("car").name);

        // By 1.5 seconds the ladybug is back to idle with Sparkle off, and a car tap now starts a
        // play clip.
        Engine.Seconds(1.5f);
        Assert.StartsWith("idle", Playing("ladybug").name);
        Assert.False(Touches.Find("ladybug").transform.Find("Sparkle").particleEmitter.emit);
        Touches.Tap("car");
        Assert.StartsWith("play", Playing("car").name);
    }

    [Fact]
    public void PageButtonsTurnToEachPageAndClose()
    {
        string dir = GameRun.StartOn();
        Touches.Tap("Shopping");
        // On a fresh save the dialog opens on clothes with six icons and no page arrows, since one
        // page holds them all.
        Assert.Equal(6, Enumerable.Range(0, 6).Count(i => Icon(i).gameObject.active));
        Assert.Throws<ArgumentException>(() => Touches.Find("NextPage"));
        Assert.Throws<ArgumentException>(() => Touches.Find("PreviousPage"));

        Touches.Tap("BackgroundPage");
        // The background page has five icons, so slot 5 does not exist. Slot 3 is lit with
        // ButtonOn as the current background, the default that the save confirms below.
        Assert.Equal("UI/background/background_4", Icon(4).itemIconTexture.renderer.material.mainTexture.name);
        Assert.Throws<ArgumentException>(() => Touches.Find("ItemIcon5"));
        Assert.Equal("UI/Generics/ButtonOn", Icon(3).renderer.material.mainTexture.name);

        Touches.Tap("ClothesPage");
        Assert.Equal("UI/clothes/clothes_5", Icon(5).itemIconTexture.renderer.material.mainTexture.name);
        // Back on clothes, slot 0 is lit as the default current clothes.
        Assert.Equal("UI/Generics/ButtonOn", Icon(0).renderer.material.mainTexture.name);

        Touches.Tap("Close");
        Engine.Seconds(1f);
        Assert.Equal(GameMode.Game, GameRun.Find<GameController>().gameMode);
        // After a second the closed dialog sits at local x 20, and the save still holds the
        // defaults, clothes 0 and background 3.
        Assert.Equal(20f, Touches.Find("ItemDialog").transform.localPosition.x);
        Assert.Equal(0, GameRun.Save(dir).currentClothes);
        Assert.Equal(3, GameRun.Save(dir).currentBackground);

        // With two pages of backgrounds, the dialog left on the second opens again on the first page of clothes.
        GameController gc = GameRun.Find<GameController>();
        // Doubling the background list to ten entries and calling initItem rebuilds the dialog
        // with a second background page, so NextPage exists.
        gc.backgroundInfo.backgroundInfoValue = gc.backgroundInfo.backgroundInfoValue.Concat(gc.backgroundInfo.backgroundInfoValue).ToArray();
        GameRun.Find<ItemManager>().initItem();
        Touches.Tap("Shopping");
        Touches.Tap("BackgroundPage");
        Touches.Tap("NextPage");
        Touches.Tap("Close");
        Engine.Seconds(1f);
        Touches.Tap("Shopping");
        // Reopening shows six clothes icons and no NextPage, so the page index was reset rather
        // than kept from the background page.
        Assert.Equal(6, Enumerable.Range(0, 6).Count(i => Icon(i).gameObject.active));
        Assert.Throws<ArgumentException>(() => Touches.Find("NextPage"));
    }
}
