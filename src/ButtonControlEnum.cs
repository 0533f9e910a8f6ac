/// <summary>
/// Identifies each on-screen button. GamePlayButton sends its value to
/// GamePlayButtonController.ClickButton, and None stands for no highlighted button.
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
	None
}

