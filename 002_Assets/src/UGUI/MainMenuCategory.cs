/*
 * Drives a drawer holding a chat page, a menu page and a set of category drawers, with at most one
 * category open at a time. Opening or closing the outer drawer is passed on to whichever page was
 * last shown, and the drawer finishes only when that page's drawer reports it has finished. The
 * isOpen and animationing state from the base drawer gates every click handler. A tutorial finger
 * is rebuilt after each state change, so it always points at the next control the player must
 * press.
 */
using System;
using Avabel.AutoGuide;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UGUI
{
	public class MainMenuCategory : DrawerControl, IAutoGuideFocusable
	{
		[SerializeField]
		private Page _chatPage;

		public Page chatPage
		{
			get	{ return _chatPage;}
		}

		[SerializeField]
		private Page _menuPage;

		public Page menuPage
		{
			get	{ return _menuPage;}
		}

		[SerializeField]
		private Categoty[] _menuCategories;

		public Categoty[] menuCategories
		{
			get	{ return _menuCategories;}
		}

		/// <summary>
		/// One category: its type tag, its drawer, its toolbar button, and the panel whose first
		/// Selectable gets focus when the category opens.
		/// </summary>
		[Serializable]
		public struct Categoty
		{
			public enum Type
			{
				None,
				ChatRemarkType,
				FixedChat,
				Menu1,
				Menu2,
				Menu3,
			}

			public Type type;

			public DrawerControl drawerControl;

			public MainMenuButton mainMenuButton;

			public UnityEngine.GameObject contentPanel;
		}

		/// <summary>
		/// SetMenuVisible reads these flags: Character shows Menu1, Comunity shows Menu2, Option
		/// shows Menu3, and ChangeToChat shows the menu page's switch button.
		/// </summary>
		[Flags]
		public enum MenuType : byte
		{
			None = 0,
			Character = 1 << 0,
			Comunity = 1<<1,
			Option = 1<<2,
			ChangeToChat = 1<<3,
			All = 0xFF,
		}

		[Serializable]
		public struct Page
		{
			public DrawerControl drawerControl;

			public MainMenuChangeButton mainMenuButton;
		}

		[SerializeField]
		private Image _openButtonImage;

		private Image openButtonImage
		{
			get { return _openButtonImage; }
		}

		public TouchScreen cancelPanel { get; private set; }

		/// <summary>
		/// Until a category is opened this is the default struct with type None and null
		/// references, so every check tests type before using drawerControl.
		/// </summary>
		private Categoty currentCategory
		{
			get;
			set;
		}

		private bool currentCategoryAnimationing
		{
			get
			{
				return (currentCategory.type != Categoty.Type.None && currentCategory.drawerControl.animationing);
			}
		}

		/// <summary>
		/// Set to chatPage in Awake; compared by drawerControl, since Page is a struct.
		/// </summary>
		private Page lastOpenPage
		{
			get;
			set;
		}

		public bool isOpenCategory
		{
			get
			{
				return (currentCategory.type != Categoty.Type.None && currentCategory.drawerControl.isOpen);
			}
		}


		protected override void Awake()
		{
			base.Awake();

			// Each category starts closed, and every category button shares one click handler that
			// finds its category by button.
			for (var i = 0; i < menuCategories.Length; ++i) {
				menuCategories[i].drawerControl.CloseImmediate();
				menuCategories[i].mainMenuButton.onClick.AddListener(OnClickCategoryButton);
			}

			chatPage.mainMenuButton.onClick.AddListener(OnClickChangeToMenu);
			menuPage.mainMenuButton.onClick.AddListener(OnClickChangeToChat);

			lastOpenPage = chatPage;
		}

		void OnEnable()
		{
			UpdateFinger();
		}

		void OnDisable()
		{
			// Only snaps a category shut when the drawer is fully open and not animating.
			if (isOpen == false || animationing == true) {
				return;
			}
			CloseCurrentCategory(true);
		}


		protected override void OnOpenStart()
		{
			isOpen = true;
			// The outer drawer's finish is chained to the page drawer's finish event; OnOpenFinish
			// then clears those listeners so they don't pile up across opens.
			lastOpenPage.drawerControl.onOpenFinished.AddListener(OnOpenFinish);
			lastOpenPage.drawerControl.OpenStart();
			UpdateFinger();
		}

		protected override void OnOpenFinish()
		{
			isOpen = true;
			// Flips the open button image to point the other way while open; OnCloseFinish sets it
			// back to 1.
			openButtonImage.transform.SetLocalScaleY(-1);

			chatPage.drawerControl.onOpenFinished.RemoveAllListeners();
			menuPage.drawerControl.onOpenFinished.RemoveAllListeners();
		}

		protected override void OnCloseStart()
		{
			isOpen = false;
			// The category starts closing, with animation, before the page itself closes.
			CloseCurrentCategory(false);
			lastOpenPage.drawerControl.onCloseFinished.AddListener(OnCloseFinish);
			lastOpenPage.drawerControl.CloseStart();
			UpdateFinger();
		}

		protected override void OnCloseFinish()
		{
			isOpen = false;
			// Every category is snapped shut so the next open starts from a clean state.
			for (var i = 0; i < menuCategories.Length; ++i) {
				menuCategories[i].drawerControl.CloseImmediate();
			}
			openButtonImage.transform.SetLocalScaleY(1);

			chatPage.drawerControl.onCloseFinished.RemoveAllListeners();
			menuPage.drawerControl.onCloseFinished.RemoveAllListeners();
		}

		private void OnClickCategoryButton(MainMenuButton button)
		{
			// Clicks are ignored while either the outer drawer or the current category is
			// animating.
			if (animationing == true || currentCategoryAnimationing == true) { return; }

			OpenCategory(button, false);
		}

		private void OnClickChangeToMenu(MainMenuChangeButton button)
		{
			ChangeToMemu(false);
		}
		private void OnClickChangeToChat(MainMenuChangeButton button)
		{
			ChangeToChat(false);
		}

		public void OnClickCancelPanel(Vector2 position)
		{
			// A tap outside only closes a category when the drawer is open and settled and a
			// category is open and settled.
			if (isOpen == false || animationing == true) { return; }

			if (isOpenCategory == false || currentCategoryAnimationing == true) {
				return;
			}

			CloseCurrentCategory(false);
			UpdateFinger();
		}

		/// <summary>
		/// Does nothing when no category is open; otherwise deselects its button and moves UI focus
		/// back onto that button.
		/// </summary>
		public void CloseCurrentCategory(bool immediate)
		{
			if (isOpenCategory == true) {
				if (immediate == true) {
					currentCategory.drawerControl.CloseImmediate();
				} else {
					currentCategory.drawerControl.CloseStart();
				}
				currentCategory.mainMenuButton.buttonSelected = false;
				currentCategory.mainMenuButton.button.Select();				
			}
		}

		/// <summary>
		/// Clicking the button of the open category closes it. Any other button, or the same button
		/// with its category closed, closes the current one and opens the match. If no category
		/// matches, currentCategory keeps its old value.
		/// </summary>
		private void OpenCategory(MainMenuButton button, bool immediate)
		{
			var isSameCategory = (currentCategory.mainMenuButton == button);
			if (isSameCategory == true && isOpenCategory == true) {
				CloseCurrentCategory(immediate);
			} else {
				CloseCurrentCategory(immediate);
				for (var i = 0; i < menuCategories.Length; ++i) {
					if (button == menuCategories[i].mainMenuButton) {
						currentCategory = menuCategories[i];
						if (immediate == true) {
							currentCategory.drawerControl.OpenImmediate();
						} else {
							currentCategory.drawerControl.OpenStart();
						}
						currentCategory.mainMenuButton.buttonSelected = true;
						currentCategory.contentPanel.GetComponentInChildren<Selectable>().Select();
						break;
					}
				}

			}

			UpdateFinger();
		}

		public void ChangeToMemu(bool immediate)
		{
			// When the outer drawer is closed, only lastOpenPage changes here, so the next
			// OnOpenStart opens the menu page.
			if (lastOpenPage.drawerControl == menuPage.drawerControl || currentCategoryAnimationing == true) {
				return;
			}

			CloseCurrentCategory(immediate);
			if (immediate == true) {
				chatPage.drawerControl.CloseImmediate();
				if (isOpen == true) {
					menuPage.drawerControl.OpenImmediate();
				}
			} else {
				chatPage.drawerControl.CloseStart();
				if (isOpen == true) {
					menuPage.drawerControl.OpenStart();
				}
			}

			lastOpenPage = menuPage;
			UpdateFinger();

			menuPage.mainMenuButton.button.Select();
		}

		public void ChangeToChat(bool immediate)
		{
			// Same as ChangeToMemu with the pages swapped; does nothing while a category animates.
			if (lastOpenPage.drawerControl == chatPage.drawerControl || currentCategoryAnimationing == true) {
				return;
			}

			CloseCurrentCategory(immediate);
			if (immediate == true) {
				menuPage.drawerControl.CloseImmediate();
				if (isOpen == true) {
					chatPage.drawerControl.OpenImmediate();
				}

			} else {
				menuPage.drawerControl.CloseStart();
				if (isOpen == true) {
					chatPage.drawerControl.OpenStart();
				}
			}

			lastOpenPage = chatPage;
			UpdateFinger();
			chatPage.mainMenuButton.button.Select();
		}
		
		private Categoty.Type? tutorialTargetCategoryType = null;
		
		private int? tutorialTargetMenuButtonIndex = null;

		private UIAutoGuideFocus_UGUI savedFocusObject = null;
		
		public void SetAutoGuideFocus(object parameter)
		{
			SetAutoGuideFocus(parameter, null);
		}
		
		private Action callBack = null;
		/// <summary>
		/// The parameter must be a boxed int. The tens digit is the category and the ones digit is
		/// the button. For example, 23 gives categoryNo 2, so type Menu1+1 = Menu2, and buttonNo 3
		/// gives index 2. 20 gives Menu2 with no index, which leaves the finger on the category
		/// button.
		/// </summary>
		public void SetAutoGuideFocus(object parameter, Action callBack = null)
		{
			DestroyTutorialGuideFocus();
			var param = (int)parameter;
			var categoryNo = param / 10;
			var buttonNo = param % 10;
			// A null callback becomes an empty action so FingerArrivalTargetCallBack can invoke
			// it.
			this.callBack = callBack ?? (() => { });
			if(categoryNo >= 0)
			{
				tutorialTargetCategoryType = (Categoty.Type)(categoryNo + (int)Categoty.Type.Menu1 - 1);
				if (buttonNo > 0)
				{
					tutorialTargetMenuButtonIndex = buttonNo - 1;
				}
			}

			savedFocusObject = CreateFinger(tutorialTargetCategoryType, tutorialTargetMenuButtonIndex);
			return;
		}

		private void UpdateFinger()
		{
			// No finger exists without a tutorial target.
			if (tutorialTargetCategoryType == null) { return; }
			if (savedFocusObject)
			{
				Destroy(savedFocusObject.gameObject);
			}
			savedFocusObject = CreateFinger(tutorialTargetCategoryType, tutorialTargetMenuButtonIndex);
		}
		
		public void DestroyTutorialGuideFocus()
		{
			if (savedFocusObject)
			{
				Destroy(savedFocusObject.gameObject);
			}

			tutorialTargetCategoryType = null;
			tutorialTargetMenuButtonIndex = null;
			callBack = null;
		}

		/// <summary>
		/// Chooses the next step. A closed drawer points at this drawer's own button, and the chat
		/// page points at its switch button. An unopened category points at its category button. An
		/// open category points at the indexed MainMenuButton under its panel, inactive ones
		/// included. Returns null when nothing matches.
		/// </summary>
		private UIAutoGuideFocus_UGUI CreateFinger(Categoty.Type? category, int? buttonIndex)
		{
			if (isOpen == false)
			{
				var openButtonFinger =
					UIAutoGuideFocus_UGUI.Create(button.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
				openButtonFinger.DestroyWhenHidden = false;
				return openButtonFinger;
			}
			if (lastOpenPage.drawerControl != menuPage.drawerControl)
			{
				var changePageFinger =
					UIAutoGuideFocus_UGUI.Create(chatPage.mainMenuButton.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
				changePageFinger.DestroyWhenHidden = false;
				return changePageFinger;
			}

			if (category != null)
			{
				// Array.Find returns a default struct when no category matches, which the null
				// drawerControl check below detects.
				var targetCategory = Array.Find(menuCategories, cate => cate.type == category.Value);
				if (!targetCategory.drawerControl)
				{
					return null;
				}

				if (currentCategory.type != category.Value || isOpenCategory == false)
				{
					var mainMenuButton = targetCategory.mainMenuButton;
					if (buttonIndex == null)
					{
						// Removing before adding keeps one subscription, because UpdateFinger
						// rebuilds the finger after every change.
						mainMenuButton.onClick.RemoveListener(FingerArrivalTargetCallBack);
						mainMenuButton.onClick.AddListener(FingerArrivalTargetCallBack);
					}
					var menuButtonFinger =
						UIAutoGuideFocus_UGUI.Create(mainMenuButton.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
					menuButtonFinger.DestroyWhenHidden = false;	
					return menuButtonFinger;
				}

				if (buttonIndex != null)
				{
					var buttonList = targetCategory.contentPanel.GetComponentsInChildren<MainMenuButton>(true);
					// An index past the panel's button count gives no finger.
					if (buttonIndex.Value < buttonList.Length)
					{
						var buttonObj = buttonList[buttonIndex.Value];
						buttonObj.onClick.RemoveListener(FingerArrivalTargetCallBack);
						buttonObj.onClick.AddListener(FingerArrivalTargetCallBack);
						var finger = UIAutoGuideFocus_UGUI.Create(buttonObj.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
						finger.DestroyWhenHidden = false;
						return finger;
					}
				}
				
				return null;
			}
			
			return null;
		}

		/// <summary>
		/// Invokes the tutorial callback once for this target, then unsubscribes itself.
		/// </summary>
		private void FingerArrivalTargetCallBack(MainMenuButton button)
		{
			if (callBack != null)
			{
				callBack.Invoke();
			}
			button.onClick.RemoveListener(FingerArrivalTargetCallBack);
		}

		public void SetMenuVisible(MenuType mask)
		{
			menuPage.mainMenuButton.gameObject.SetActive((MenuType.ChangeToChat & mask) != MenuType.None);
		
			// For example, mask Character|Option shows Menu1 and Menu3, hides Menu2, and hides the
			// switch button, since ChangeToChat is unset.
			var isVisibleCategory_Menu1 = (MenuType.Character & mask) != MenuType.None;
			var isVisibleCategory_Menu2 = (MenuType.Comunity & mask) != MenuType.None;
			var isVisibleCategory_Menu3 = (MenuType.Option & mask) != MenuType.None;
		
			for (var i = 0; i < menuCategories.Length; ++i) {
				switch(menuCategories[i].type)
				{
				case MainMenuCategory.Categoty.Type.Menu1:
					menuCategories[i].mainMenuButton.gameObject.SetActive (isVisibleCategory_Menu1);
					break;
				case MainMenuCategory.Categoty.Type.Menu2:
					menuCategories[i].mainMenuButton.gameObject.SetActive (isVisibleCategory_Menu2);
					break;
				case MainMenuCategory.Categoty.Type.Menu3:
					menuCategories[i].mainMenuButton.gameObject.SetActive (isVisibleCategory_Menu3);
					break;
				}
			} 
		
		}

		public void SetCancelPanel(TouchScreen touchScreen)
		{
			// Taps on this panel close the open category through OnClickCancelPanel.
			cancelPanel = touchScreen;
			cancelPanel.onTap.AddListener(OnClickCancelPanel); 
		}
	}
}
