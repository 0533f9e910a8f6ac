/// <summary>
/// Order matters if values are stored or compared as ints; append new members before None.
/// </summary>
public enum ButtonType{
	Cookie,				//snack
	IceCream,
	Lolipop,
	Milk,
	Juice,
	ItemTrainingMode,
	TrainingMode,
	SPMode,
	Shopping,
	CamMode,
	Home,
	DrinkMode,
	FoodMode,
	SpecialMode,
	Screenshot,
	SendToGallery,
	Email,
	SNS,
	RecorderControl,
	RecorderCancel,
	MoreGame,
	ResetEmotion,
	Special1,
	Special2,
	ScreenDetector,
	HelpButton,
	Purchase,
	BubbleGame,
	Title,
 	BuyRemoveAdBtn,
	/// <summary>
	/// None is passed to SwitchButtonColor to reset every button to the key-up color.
	/// </summary>
	None
}

public enum ButtonMode{
	GameMode,
	ItemPurchaseMode,
	FoodPurchaseMode,
	ItemTrainingMode,
	TrainingMode,
	SPMode,
	Shopping,
	NewItem,
	CamMode,
	Home,
	DrinkMode,
	FoodMode,
	SpecialMode,
	RecorderOption,
	SendToGallery,
	Email,
	SNS,
	PopUpMode,
	MoreGame,
	ScreenDetector,
	HideAll,
}

public enum DialogType{
	HideAll,
	DrinkDialog,
	FoodDialog,
	SpecialDialog,
	ItemDialog,
	ItemPurchaseControlDialog,
	Abstract,
	NormalDialog,
	EndlessDialog,
	PreviewDialog,
	RecorderController,
	GiftDialog,
	TutorPageIOS,
	TutorPageAndroid,
	PurchaseFood,
	BuyRemoveAdDialog
}

/// <summary>
/// GameCam is the fixed view, RotateCam allows free orbit, PlayingMode is fixed with the tutor
/// button hidden.
/// </summary>
public enum RotateCamMode{
	GameCam,
	RotateCam,
	PlayingMode,
}
