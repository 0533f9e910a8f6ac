/*
 * Runs the item dialog for the main character. Start gathers references from tagged objects, sizes
 * pages from the dialog's slot count, and asks GameController to set up character and background
 * data. Page buttons update currentPageType and currentPage, then refresh the tab colours, the
 * arrow icons and the slots. assignIcon builds one PageState per slot, and createIcon applies it.
 * A slot click goes through ClickItemButton to changeClothes or changeBackground, which apply the
 * choice, hide the dialog and pass the index to GameController and AnimationResolver.
 */
using UnityEngine;

/// <summary>
/// Runs the item dialog: pages through clothes or backgrounds, marks locked and current items, and
/// applies a choice.
/// </summary>
public class ItemManager : MonoBehaviour {
	
	
	private GameController _gameController;
	private CharClothes _charClothes;
	private GamePlayButtonController _gamePlayButtonController;
	private BackgroundManager _backgroundManager;
	private AnimationResolver _animationResolver;
	
	/// <summary>
	/// The dialog's slot collector: each entry of itemIcon is one slot, and its length sets the
	/// page size.
	/// </summary>
	private DialogButtonCollector _itemPageIcon;
	private DialogButtonCollector _trainingPageIcon;
	private DialogButtonCollector _itemTrainingPageIcon;
	
	
	/// <summary>
	/// Public, but initItem overwrites both with the lengths of the GameController tables.
	/// </summary>
	public int totalClothes;
	public int totalBackground;
	
	/// <summary>
	/// Decides which table ClickItemButton, CheckActiveIcon and the arrow buttons act on.
	/// </summary>
	public PageType currentPageType;
	
	/// <summary>
	/// Zero-based page index, reset to 0 whenever the item type is switched; the arrows move it by
	/// one.
	/// </summary>
	private int currentPage;
	private int iconsPerPage;
	
	/// <summary>
	/// Page counts; CheckActiveIcon uses count minus one as the last page index.
	/// </summary>
	private int noOfClothesPage;
	private int noOfBackgroundPage;
	
	
	public GameObject clothesIcon;
	public GameObject backgroundIcon;
	public GameObject nextPageIcon;
	public GameObject previousPageIcon;
	public GameObject closeIcon;
	
	
	/// <summary>
	/// keyDownColor marks the selected tab and keyUpColor the other tab.
	/// </summary>
	public Color keyUpColor = new Color(0.5f, 0.5f, 0.5f, 1);
	public Color keyDownColor = new Color(0.3f, 0.3f, 0.3f, 1);
	
	
	public void Start(){
		// initRef must run first, since initItem reads _itemPageIcon and _gameController.
		initRef();
		initItem();
		
		_gameController.initCharData();
		_gameController.initBackground();		
	}
	

	public void initRef(){
		
		GameObject gameControllerGO = GameObject.FindWithTag("gameController");
		GameObject backgroundManagerGO = GameObject.FindWithTag("backgroundManager");
		
		_gameController = gameControllerGO.GetComponent<GameController>();
		_gamePlayButtonController = gameControllerGO.GetComponent<GamePlayButtonController>();
		
		_animationResolver = GetComponent<AnimationResolver>();
		_charClothes = GameObject.FindWithTag("mainChar").GetComponent<CharClothes>();
		_backgroundManager = backgroundManagerGO.GetComponent<BackgroundManager>();
		
		
		_itemPageIcon = GameObject.FindWithTag("itemDialog").GetComponentInChildren<DialogButtonCollector>();
	}
	
	public void initItem(){
		// Page size is the number of icon slots in the dialog.
		iconsPerPage = _itemPageIcon.itemIcon.Length;

		totalClothes =  _gameController.clothesInfo.clothesInfoValue.Length;
		// Rounded up so a partial last page counts, e.g. 10 clothes with 4 slots gives 3 pages.
		noOfClothesPage = (int)Mathf.Ceil((float)totalClothes/(float)iconsPerPage);
		
		totalBackground =  _gameController.backgroundInfo.backgroundInfoValue.Length;
		noOfBackgroundPage = (int)Mathf.Ceil((float)totalBackground/(float)iconsPerPage);
		
		
		// Sets only the tab colours here; the slots are filled when assignIcon is called.
		ChangePage(PageType.Clothes);
		
		CheckActiveIcon();
	}
	
	public void ClickedItemPage(){
		currentPage = 0;
		// assignIcon takes the type as an argument, so it does not depend on ChangePage having set
		// currentPageType first.
		assignIcon(PageType.Clothes);
		
		ChangePage(PageType.Clothes);
		CheckActiveIcon();
	}
	
	public void ClickedTrainPage(){
		
	}
	
	public void ClickedItemTrainigPage(){
		
	}
	
	public void ChangePage(PageType pt){
		
		currentPageType = pt;
		
		// Training and ItemTraining only record the type and leave both tab colours as they were.
		switch(pt){
			case PageType.Background:
				
				clothesIcon.renderer.material.color = keyUpColor;
				backgroundIcon.renderer.material.color = keyDownColor;
				
			break;
			case PageType.Clothes:
				
				clothesIcon.renderer.material.color = keyDownColor;
				backgroundIcon.renderer.material.color = keyUpColor;
				
			break;
			case PageType.Training:
				
			break;
			case PageType.ItemTraining:
				
			break;
		}
	}
	
	/// <summary>
	/// Fills each slot for the current page; slot i shows item i + currentPage * slots.
	/// </summary>
	public void assignIcon(PageType pt){
		// One PageState is reused for every slot in the loop, so any field not set for a slot
		// keeps its earlier value.
		PageState ps = new PageState();
		switch(pt){
			case PageType.Clothes:
				ps.totalItem = totalClothes;
				ps.iconsPerPage = iconsPerPage;
				// Compared with each slot's item index in createIcon to mark the item in use.
				ps.currentUsingItem = _gameController.getCurrentClothes();
				
				int noOfItemPageIcon = _itemPageIcon.itemIcon.Length;
				for(int i =0; i < noOfItemPageIcon; i++){
					ps.iconIndex = i;
					// For example, slot 1 on page 2 with 4 slots per page shows item 1 + 2*4 = 9.
					ps.index = i + currentPage*ps.iconsPerPage;
					// Slots past the last item keep values from the previous slot; createIcon
					// hides them.
					if(ps.index < totalClothes){
						ps.UITarget = _gameController.clothesInfo.clothesInfoValue[ps.index].UIPath;
						ps.unlockLv = _gameController.clothesInfo.clothesInfoValue[ps.index].unlockLv;
						ps.isOwned = _gameController.checkOwnedClothes(ps.index);
					}
					createIcon(ps);
				}
			break;
			case PageType.Background:
				ps.totalItem = totalBackground;
				ps.iconsPerPage = iconsPerPage;
				ps.currentUsingItem = _gameController.getCurrentBackground();
				
				
				int noOfItemPageIcon2 = _itemPageIcon.itemIcon.Length;
				for(int i=0; i < noOfItemPageIcon2; i++){
					ps.iconIndex = i;
					ps.index = i + currentPage*ps.iconsPerPage;
					if(ps.index < totalBackground){
						ps.UITarget = _gameController.backgroundInfo.backgroundInfoValue[ps.index].UIPath;
						ps.unlockLv = _gameController.backgroundInfo.backgroundInfoValue[ps.index].unlockLv;
						ps.isOwned = _gameController.checkOwnedBackground(ps.index);
					}
					createIcon(ps);
				}
			break;
			case PageType.Training:
			break;
			case PageType.ItemTraining:
			break;
		}
	}
	
	public void createIcon(PageState ps){
		// Both components are read from the same slot object.
		ItemIconInfo iconInfo = _itemPageIcon.itemIcon[ps.iconIndex].GetComponent<ItemIconInfo>();
		ItemIconBtn iconBtn = _itemPageIcon.itemIcon[ps.iconIndex].GetComponent<ItemIconBtn>();
		
		iconInfo.itemIndex = ps.index;
		iconInfo.unlockLvText.text = "Lv "+ps.unlockLv;
		// The item picture goes on the itemIconTexture child, loaded from the Resources path in
		// UITarget.
		iconInfo.itemIconTexture.renderer.material.mainTexture = (Texture)Resources.Load(ps.UITarget);
		
		// Hides slots beyond the remaining items, e.g. 10 items, 4 slots, page 2: slots 2 and 3
		// hidden.
		if(ps.iconIndex >= (ps.totalItem - currentPage*ps.iconsPerPage)){
			_itemPageIcon.itemIcon[ps.iconIndex].SetActiveRecursively(false);
		}else{
			_itemPageIcon.itemIcon[ps.iconIndex].SetActiveRecursively(true);
		}
		
		if(ps.isOwned){
			iconInfo.disableLock();
			iconBtn.enableIcon();
		}else{
			// Only visible slots get a lock, so hidden slots stay untouched.
			if(iconInfo.gameObject.active){
				iconInfo.enableLock();
				iconBtn.disableIcon();
			}
		}
		
		// The slot of the item in use gets the On button texture.
		if(iconInfo.itemIndex == ps.currentUsingItem){
			// This sets the slot's own material, which is separate from the item picture set
			// above.
			_itemPageIcon.itemIcon[ps.iconIndex].renderer.material.mainTexture = (Texture)Resources.Load("UI/Generics/ButtonOn");
		}else{
			_itemPageIcon.itemIcon[ps.iconIndex].renderer.material.mainTexture = (Texture)Resources.Load("UI/Generics/ButtonOff");
		}
	}
	
	public void ClickItemButton(int itemIndex){
		// The index is read against whichever table was shown last, and the event name ends with
		// that index.
		switch(currentPageType){
			case PageType.Clothes:
				FlurryController.LogEvent("Item Page - Change Clothes"+itemIndex);
				changeClothes(itemIndex);
			break;
			case PageType.Background:
				FlurryController.LogEvent("Item Page - Change Background"+itemIndex);
				changeBackground(itemIndex);
			break;
			case PageType.Training:
				
			break;
			case PageType.ItemTraining:
				
			break;
		}
	}
	
	/// <summary>
	/// Material 0 takes the body texture and material 1 the head texture; hair shares the head
	/// texture.
	/// </summary>
	public void changeClothes(int itemIndex){
		// itemIndex indexes clothesInfoValue directly, so it must be between 0 and totalClothes
		// minus 1.
		string bodyTexturePath = _gameController.clothesInfo.clothesInfoValue[itemIndex].BodyTexturePath;
		string headTexturePath = _gameController.clothesInfo.clothesInfoValue[itemIndex].HeadTexturePath;
		
		_charClothes.charBodyTexture.renderer.materials[0].mainTexture = (Texture)Resources.Load(bodyTexturePath);
		_charClothes.charBodyTexture.renderer.materials[1].mainTexture = (Texture)Resources.Load(headTexturePath);
		
		_charClothes.charHairTexture.renderer.material.mainTexture = (Texture)Resources.Load(headTexturePath);

		// Runs after the textures are applied: the dialog is hidden, GameController records the
		// index, then AnimationResolver is told.
		_gamePlayButtonController.hideItemDialog();
		_gameController.ChangeClothes(itemIndex);
		_animationResolver.changeClothes();
	}
	
	public void changeBackground(int backgroundIndex){
		
		// Same order as changeClothes: apply the change, hide the dialog, record the index, then
		// notify AnimationResolver.
		_backgroundManager.createBackground(backgroundIndex);
		_gamePlayButtonController.hideItemDialog();
		_gameController.ChangeBackground(backgroundIndex);
		_animationResolver.changeBackground();
	}
	
	
	/// <summary>
	/// Per-slot values passed from assignIcon to createIcon.
	/// </summary>
	public class PageState{
			/// <summary>
			/// index is the item's position in the table, while iconIndex is the slot position
			/// within the page.
			/// </summary>
			public int index; 
			public string UITarget; 
			public int totalItem;
			public int iconsPerPage; 
			public bool isOwned;
			public int currentUsingItem;
			public int iconIndex;
			public int unlockLv;
	}
	
	//  ************ START item Page ************  
	
	public void ClickPageButton(ItemPageType ipt){
		
		// Each tab case resets the page, sets the tab colours, fills the slots and then sets the
		// arrows, in that order. Close only hides the dialog.
		switch(ipt){
		
			case ItemPageType.BackgroundPage:
				// Switching type returns to the first page.
				currentPage = 0;
				FlurryController.LogEvent("Item Page - To Background Page");
				ChangePage(PageType.Background);
				assignIcon(PageType.Background);
				CheckActiveIcon();
			break;
			case ItemPageType.Close:
				FlurryController.LogEvent("Item Page - Close Item Page");
				_gamePlayButtonController.hideItemDialog();
			break;
			case ItemPageType.ClothesPage:
				currentPage = 0;
				FlurryController.LogEvent("Item Page - To Clothes Page");
				ChangePage(PageType.Clothes);
				assignIcon(PageType.Clothes);
				CheckActiveIcon();
			break;			
			case ItemPageType.NextPage:
				clickedNextPage();
			break;
			case ItemPageType.PreviousPage:
				clickedPreviousPage();
			break;
		}
		
		
	}
	
	public void CheckActiveIcon(){
		
		// For example, 3 clothes pages give a last page index of 2. Training and ItemTraining
		// leave the arrows unchanged.
		switch(currentPageType){
			case PageType.Clothes:
				currentActiveIcon(noOfClothesPage-1);
			break;
			case PageType.Background:
				currentActiveIcon(noOfBackgroundPage-1);
			break;
		}
	}
	
	/// <summary>
	/// Next is hidden on the last page and Previous on the first.
	/// </summary>
	private void currentActiveIcon(int lastPage){
		
		// An exact match on the last index hides Next; any other page shows it.
		if(currentPage == lastPage){
			nextPageIcon.SetActiveRecursively(false);
		}else{
			nextPageIcon.SetActiveRecursively(true);
		}
		
		if(currentPage > 0){
			previousPageIcon.SetActiveRecursively(true);
		}else{
			previousPageIcon.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Arrows are refreshed before the slots are refilled for the new page.
	/// </summary>
	public void clickedNextPage(){
		// No range check is made here; currentPage stays in range only because currentActiveIcon
		// hides the arrow at either end.
		currentPage++;
		CheckActiveIcon();
		assignIcon(currentPageType);
		
	}
	
	public void clickedPreviousPage(){
		// Mirrors clickedNextPage; Previous is hidden on page 0, which keeps currentPage from
		// going below zero.
		currentPage--;
		CheckActiveIcon();
		assignIcon(currentPageType);
	}
	
	//  ************ END item Page ************  
	
}
