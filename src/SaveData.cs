/*
 * Persisted player state: pet emotion, owned food counts, level, chosen clothes and background,
 * timestamps, feature flags and per-item ownership and progress arrays.
 */
using System;

public class SaveData {
	public float petEmotion;
	public int ownJuice;
	public int ownIceCream;
	public int ownLolipop;
	public int happyLV;
	public string currentClothesType;
	public int currentClothes;
	public string currentBackgroundType;
	public int currentBackground;
	public DateTime startCountTime;
	public DateTime lastLevelUpTime;
	public DateTime lastGetGiftTime;
	public bool canLevelUp;
	public bool canListen;
	public bool canNotes;
	/// <summary>
	/// While true, SwitchMode and hideItemDialog skip all their handling.
	/// </summary>
	public bool canGift;
	public int tempHappyLv;
	public bool reachNinty;
	public bool reachEighty;
	public int[] stageStar;
	public bool[] boughtAdRemove;
	public bool[] stageUnlock;
	public bool[] boughtUnlimit;
	public OwnedClothes[] ownedClothes;
	public OwnedBackground[] ownedBackground;
}

public class OwnedBackground {
	public bool isOwnedBackground;
}

public class OwnedClothes {
	public bool isOwnedClothes;
}
