/// <summary>
/// Declares the shared enumerations for game modes, UI buttons, dialogs, pop-ups, mini-games,
/// animation states and platforms. Each member takes an implicit integer value that counts up from
/// zero in declaration order, so inserting or reordering members shifts the values of every member
/// after it.
/// </summary>
public enum AndroidButtonDisplayMode
{
	Hide,
	Move
}

public enum AnimationStates
{
	AnimationStart,
	AnimationPlaying,
	AnimationLooping,
	AnimationEnd
}

public enum BubbleGameState
{
	Ready,
	Playing,
	Skip,
	Finish,
	/// <summary>
	/// None has the value 4 and comes before Bonus, which takes 5.
	/// </summary>
	None,
	Bonus
}

public enum ButtonGroup
{
	BottomBar,
	TopBar,
	HomeButton,
	CamMode,
	/// <summary>
	/// Length has the value 4, the same as the number of groups declared before it.
	/// </summary>
	Length
}

public enum ButtonMode
{
	CamMode,
	GameMode,
	RecorderOption,
	Shopping,
	PetHideMode,
	PlayingMode,
	PopUpMode,
	/// <summary>
	/// HideAll has the value 7, the last of the modes.
	/// </summary>
	HideAll
}

public enum ClickRating
{
	Prefect,
	Good,
	Miss,
	OK
}

public enum DialogMovementType
{
	MoveTo,
	Hide
}

public enum DialogType
{
	PurchaseFood,
	DrinkDialog,
	FoodDialog,
	ItemDialog,
	RecorderController,
	PopUpDialog,
	TutorPageIOS,
	SpecialDialog,
	TutorPageAndroid,
	/// <summary>
	/// HideAll has the value 9, after all nine dialog kinds.
	/// </summary>
	HideAll
}

public enum EnvDetectorType
{
	ladybug,
	box,
	car
}

public enum FoodType
{
	Cookie,
	Ice_Cream,
	Lolipop,
	Milk,
	Juice
}

public enum GameMode
{
	Game,
	ItemShop,
	DrinkMode,
	FoodMode,
	Training,
	ItemTraining,
	PurchaseFood,
	Option,
	PopUp,
	PlayingAnimation,
	PlayingGameMode,
	MoreGame,
	Tutor,
	SpecialMode,
	PurchaseItem,
	Gifting,
	CatchMode,
	HideMode,
	RecorderOptionGameMode,
	ShoppingGameMode
}

public enum GiftState
{
	Hide,
	Start,
	CloseIdle,
	Open,
	OpenIdle,
	Exit
}

public enum IdleAnimation
{
	peekaboo,
	/// <summary>
	/// Length has the value 1, the same as the single animation declared before it.
	/// </summary>
	Length
}

public enum IdleType
{
	idle,
	hideIdle,
	moving
}

public enum InteractionMovement
{
	Head,
	LHand,
	RHand,
	LFoot,
	RFoot,
	Body,
	FullScreen,
	PeekabooTree0,
	PeekabooTree1,
	/// <summary>
	/// None has the value 9 and comes after all nine movement targets.
	/// </summary>
	None
}

public enum ItemPageType
{
	ClothesPage,
	BackgroundPage,
	PreviousPage,
	NextPage,
	Close
}

public enum LocalizationVersion
{
	Default
}

public enum MiniGameBtnType
{
	Stage1,
	Stage2,
	Stage3,
	Finish,
	Bonus,
	Options,
	BackMainScene,
	HelpBtn,
	TutorClose
}

public enum MiniGamePopUpButton
{
	OK,
	Resume,
	BackToStageList,
	Retry
}

public enum MiniGamePopUpState
{
	BonusIntro,
	BonusFinish,
	GameFinish,
	GamePause,
	None
}

public enum MiniGameState
{
	MiniGameMenu,
	MiniGameTutor,
	MiniGame
}

public enum OptionsType
{
	Recorder,
	Notification
}

public enum PageType
{
	Clothes,
	Background,
	Training,
	ItemTraining
}

public enum Platform
{
	IOS_Iphone,
	IOS_Ipad,
	Android,
	Default
}

public enum PlayModeAnimationState
{
	Idle,
	Ready,
	Playing,
	Finish
}

public enum PopUpType
{
	LevelUp,
	DailyBonus,
	CantConnect,
	TapjayGetPoint,
	/// <summary>
	/// None has the value 4 and comes after the four pop-up kinds.
	/// </summary>
	None
}

public enum PurchaseBtnType
{
	FirstIcon,
	SecondIcon,
	ThirdIcon,
	FourthIcon,
	FreeIcon,
	Cancel
}

public enum RotateCamMode
{
	RotateCam,
	GameCam,
	PlayingMode
}

public enum ScreenDetectPost
{
	None
}

public enum SharedObj
{
	Env
}
