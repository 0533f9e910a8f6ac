/*
 * Builds a fresh SaveData holding starting values: pet stats, a stock of 4 of each treat, timers
 * set to now, the first stage unlocked and ownership flags. Ownership arrays are sized from the
 * catalogues on the scene's GameController, so that object must exist before ResetSaveData runs.
 * The default background depends on the platform: index 0 on iPhone and index 3 on Android, and
 * that same index is the one marked owned.
 */
using UnityEngine;

public class DefaultSaveData {

    /// <summary>
    /// Written inside the background loop on each pass. On a platform that is neither iPhone nor
    /// Android it keeps its earlier value, which is 0 on first use.
    /// </summary>
    public static int defaultUnlock;

    public static SaveData ResetSaveData()
    {
        SaveData instance = new SaveData();
        instance.petEmotion = 60;
        instance.ownIceCream = 4;
        instance.ownJuice = 4;
        instance.ownLolipop = 4;
        instance.happyLV = 0;
        instance.currentClothesType = "normal";
        instance.currentClothes = 0;
        instance.currentBackgroundType = "normal";
        // On any other platform currentBackground is not assigned here.
        if (CurrentPlatformSetting.getCurrentPlatform() == Platform.IOS_Iphone)
        {
            instance.currentBackground = 0;
        }
        else if (CurrentPlatformSetting.getCurrentPlatform() == Platform.Android)
        {
            instance.currentBackground = 3;
        }
        instance.canListen = false;
        instance.canNotes = true;
        instance.startCountTime = System.DateTime.Now;
        instance.lastGetGiftTime = System.DateTime.Now;
        instance.lastLevelUpTime = System.DateTime.Now;
        instance.canLevelUp = true;
        instance.canGift = false;
        instance.tempHappyLv = 0;
        instance.reachNinty = false;
        instance.reachEighty = false;
        instance.boughtUnlimit = new bool[1];
        instance.boughtUnlimit[0] = false;
        instance.boughtAdRemove = new bool[1];
        instance.boughtAdRemove[0] = false;

        // Produces stageUnlock = {true, false, false} and stageStar = {0, 0, 0}, so the stage
        // arrays always have length 3.
        instance.stageUnlock = new bool[3];
        for (int i = 0; i < 3; i++)
        {
            if (i == 0)
                instance.stageUnlock[i] = true;
            else
                instance.stageUnlock[i] = false;
        }

        instance.stageStar = new int[3];
        for (int i = 0; i < 3; i++)
        {
            instance.stageStar[i] = 0;
        }

        // FindWithTag returns null when no object has this tag, and the next line then throws. The
        // clothes and background catalogues must already be loaded.
        GameController gc = GameObject.FindWithTag("gameController").GetComponent<GameController>();
        int clotheLenght = gc.clothesInfo.clothesInfoValue.Length;
        instance.ownedClothes = new OwnedClothes[clotheLenght];
        // Only clothes index 0 starts owned. An empty catalogue gives an empty array.
        for (int i = 0; i < clotheLenght; i++)
        {
            if (i == 0)
            {
                instance.ownedClothes[i] = new OwnedClothes();
                instance.ownedClothes[i].isOwnedClothes = true;
            }
            else
            {
                instance.ownedClothes[i] = new OwnedClothes();
                instance.ownedClothes[i].isOwnedClothes = false;
            }
        }
        int backgroundLenght = gc.backgroundInfo.backgroundInfoValue.Length;
        instance.ownedBackground = new OwnedBackground[backgroundLenght];
        for (int i = 0; i < backgroundLenght; i++)
        {
            if (CurrentPlatformSetting.getCurrentPlatform() == Platform.IOS_Iphone)
            {
                defaultUnlock = 0;
            }
            else if (CurrentPlatformSetting.getCurrentPlatform() == Platform.Android)
            {
                defaultUnlock = 3;
            }
            // On Android with 5 backgrounds, only index 3 is owned, which matches
            // currentBackground. With 3 or fewer backgrounds no entry is owned.
            if (i == defaultUnlock)
            {
                instance.ownedBackground[i] = new OwnedBackground();
                instance.ownedBackground[i].isOwnedBackground = true;
            }
            else
            {
                instance.ownedBackground[i] = new OwnedBackground();
                instance.ownedBackground[i].isOwnedBackground = false;
            }
        }
        return instance;
    }
}
