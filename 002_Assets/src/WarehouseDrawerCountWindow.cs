/*
 * A dialog for picking how many of one warehouse item to move, capped against the item's stack
 * limit and the bag's existing stack of that item, plus a lock/unlock toggle for the item. The
 * manager must be set through SetManeger or Manager before Start runs, because SetText reads its
 * text table. Init must be called before OK or Lock is pressed, because both read m_Item.
 * OnChildClick routes button presses: OK hands the item, its data and the chosen count to the
 * manager's DrawerTask, and Lock runs a confirm, server request and result popup before returning
 * to the main view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarehouseDrawerCountWindow : UiPanelControl
{
  private enum BUTTON_KIND
  {
    UP,
    DOWN
  }
  private const string BLUE_COLOR = "[4CCCFF]";
  public const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
  public const float COUNT_INTERVAL_TIME_FAST = 0.05f;
  [SerializeField]
  private CountInput m_CountInput;
  [SerializeField]
  private UISprite m_KeySprite;
  [SerializeField]
  private DispItemBarBase m_DispBar;
  [SerializeField]
  private UILabel m_LockButtonLabel;
  [SerializeField]
  private UILabel m_OKButtonLabel;
  [SerializeField]
  private UISprite m_OKButtonSprite;
  [SerializeField]
  private ItemDescPanel m_ItemDescPanel;
  private WarehouseWindowManager m_Mane;
  private ItemElement m_ItemInfo;
  private InventoryListResponsePacket.Bag m_Item;
  private string m_Description;
  private bool m_isThumbPush;
  private int m_WeightMax;
  private int m_NowWeight;
  private int m_BagNowFrame;
  /// <summary>
  /// Gates OnBackKey: PushOK clears it through ButtonOnOff, and OnEnable sets it again each time
  /// the window is shown.
  /// </summary>
  private bool m_isBackKey;
  private ItemDescription.ItemDescInfo m_ItemDescInfo;
  private float m_attDeltaTime;

  public WarehouseWindowManager Manager
  {
    get
    {
      return this.m_Mane;
    }
    set
    {
      this.m_Mane = value;
    }
  }

  /// <summary>
  /// Holds the count at 1..1 until Init supplies the real item count.
  /// </summary>
  protected override void Awake()
  {
    base.Awake();
    this.m_isBackKey = true;
    this.m_CountInput.MinCnt = 1;
    this.m_CountInput.NowCnt = 1;
    this.m_CountInput.MaxCnt = 1;
  }

  /// <summary>
  /// Focus order for cursor navigation: description panel, count input parts, lock button (the
  /// parent of m_LockButtonLabel), OK, then Cancel.
  /// </summary>
  private List<GameObject> GetFocusObjList()
  {
    List<GameObject> gameObjectList = new List<GameObject>();
      gameObjectList.AddRange(this.m_ItemDescPanel.GetFocusObjList());
      gameObjectList.AddRange(this.m_CountInput.GetFocusObjList());
    gameObjectList.Add(this.m_LockButtonLabel.transform.parent.gameObject);
    gameObjectList.Add(this.transform.Find("OKButton").gameObject);
    gameObjectList.Add(this.transform.Find("CancelButton").gameObject);
    return gameObjectList;
  }

  private void SetText()
  {
    this.transform.Find("TitleLabel").GetComponent<UILabel>().text = this.m_Mane.m_TextDict[32];
    this.transform.Find("OKButton/Label").GetComponent<UILabel>().text = this.m_Mane.m_TextDict[34];
    this.transform.Find("CancelButton/Label").GetComponent<UILabel>().text = this.m_Mane.m_TextDict[41];
    this.transform.Find("CountLabel").GetComponent<UILabel>().text = this.m_Mane.m_TextDict[33];
  }

  private void Start()
  {
    this.SetText();
    // The three count-input objects, the lock button and Cancel get explicit link entries that
    // name neighbouring objects for cursor movement.
    UIFocusableComponent component = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    GameObject gameObject1 = this.transform.Find("CancelButton").gameObject;
      component.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_CountInput.DownArrowObj, this.m_ItemDescPanel.ColObj, this.m_LockButtonLabel.transform.parent.gameObject, null, null));
      component.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_CountInput.InputObj, this.m_ItemDescPanel.ColObj, this.m_LockButtonLabel.transform.parent.gameObject, null, null));
      component.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_CountInput.UpArrowObj, this.m_ItemDescPanel.ColObj, this.m_LockButtonLabel.transform.parent.gameObject, null, null));
      component.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_LockButtonLabel.transform.parent.gameObject, this.m_CountInput.InputObj, null, null, null));
      component.AddItemLinkElem(new UIFocusableItemLinkElem(gameObject1, this.m_LockButtonLabel.transform.parent.gameObject, null, null, null));
  }

  public void SetItemElement(ItemElement in_Element)
  {
    this.m_ItemInfo = in_Element;
  }

  /// <summary>
  /// OK and Lock hide this window before their work finishes, so their coroutines are started on
  /// GameSystem.inst; a coroutine started on this object would stop once its GameObject is
  /// deactivated.
  /// </summary>
  public override void OnChildClick(GameObject component)
  {
    string name = component.name;
    if (name != null)
    {
      if (!(name == "OKButton"))
      {
        if (!(name == "CancelButton"))
        {
          if (!(name == "LockButton"))
            return;
          GameSystem.inst.StartCoroutine(this.ClickLock());
          this.gameObject.SetActive(false);
        }
        else
          this.PushCancel();
      }
      else
      {
        GameSystem.inst.StartCoroutine(this.PushOK());
        this.gameObject.SetActive(false);
      }
    }
  }

  public override void OnBackKey()
  {
    if (!this.m_isBackKey)
      return;
    this.PushCancel();
  }

  private IEnumerator ClickLock()
  {
    // A lock request adds a red caution line under the confirm text; an unlock request shows only
    // the confirm text.
    string message = !this.m_Item.locked ? string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_LOCK_CONFIRM), this.m_DispBar.NameLabel.text) + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.ITEM_LOCK_CAUTION) : string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_UNLOCK_CONFIRM), this.m_DispBar.NameLabel.text);
    GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
    YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
    ynw.SetModal();
    ynw.SetText(StringTable.GetStringTable(StringTable.TableData.ITEM_LOCK), message);
    ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.YES), StringTable.GetStringTable(StringTable.TableData.NO));
    // Polls each frame until the yes/no window deactivates itself, then reads its result.
    while (YNWindow.activeSelf)
      yield return null;
    bool result = ynw.m_result;
    Object.Destroy(YNWindow);
    if (!result)
    {
      // Declining reopens this window unchanged.
      this.gameObject.SetActive(true);
    }
    else
    {
      // Starts as API_ERROR, so the failure text is shown if the callback never sets a result.
      ServerApiResult res = ServerApiResult.API_ERROR;
      yield return CommonApi.ItemLockStart(arg1 =>
      {
        res = arg1;
      }, this.m_Item.itemUniqueNo, !this.m_Item.locked);
      GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
      OKWindow okw = okWindow.AddComponent<OKWindow>();
      okw.SetModal();
      if (res == ServerApiResult.GAMEAPIRESULT_OK)
      {
        // The completion text is chosen from m_Item.locked as read after the request: true gives
        // the unlock-complete text, false the lock-complete text.
        if (this.m_Item.locked)
          okw.SetText(StringTable.GetStringTable(StringTable.TableData.ITEM_LOCK), string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_UNLOCK_COMPLETE), this.m_DispBar.NameLabel.text));
        else
          okw.SetText(StringTable.GetStringTable(StringTable.TableData.ITEM_LOCK), string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_LOCK_COMPLETE), this.m_DispBar.NameLabel.text));
      }
      else
        okw.SetText(StringTable.GetStringTable(StringTable.TableData.ITEM_LOCK), StringTable.GetStringTable(StringTable.TableData.ITEM_LOCK_FAILED));
      while (okWindow.activeSelf)
        yield return null;
      Object.Destroy(okw.gameObject);
      // Returns to the main view after the popup closes, whether the request succeeded or failed.
      GameSystem.inst.StartCoroutine(this.m_Mane.ChangeToMain(true));
    }
  }

  private IEnumerator PushOK()
  {
    // A locked item does nothing here, and Init also disables the OK collider for locked items.
    if (!this.m_Item.locked)
    {
      // Disables the back key while the move is in progress.
      this.ButtonOnOff(false);
      yield return GameSystem.inst.StartCoroutine(this.m_Mane.DrawerTask(this.m_Item, this.m_ItemInfo, this.m_CountInput.NowCnt));
    }
  }

  private void PushCancel()
  {
    GameSystem.inst.StartCoroutine(this.m_Mane.ChangeToMain(false));
  }

  public void SetManeger(WarehouseWindowManager in_Mane)
  {
    this.m_Mane = in_Mane;
  }

  /// <summary>
  /// Sets the count range from the item count, then lowers it to the stack cap and to the room left
  /// in the bag's stack of the same item.
  /// </summary>
  public void Init(InventoryListResponsePacket.Bag in_item, ref InventoryListResponsePacket.Bag[] bag)
  {
    this.m_Item = in_item;
    this.m_ItemInfo = GlobalResources.instance.itemData.find(in_item.itemNo);
    int input1 = in_item.itemCount;
    this.m_CountInput.MaxCnt = input1;
    this.m_CountInput.NowCnt = input1;
    this.m_CountInput.MinCnt = 1;
    // Only items whose maxStack is 99 or more get the course bonus. For example, maxStack 99 with
    // a bonus of 50 gives a cap of 149, and an itemCount of 200 is cut to 149.
    int num3 = this.m_ItemInfo.maxStack + (this.m_ItemInfo.maxStack >= 99 ? MyPageCourseInfo.GetBagItemStackAddValue(AccountInfo.inst.user_course_types) : 0);
    if (num3 < this.m_CountInput.MaxCnt)
    {
      this.m_CountInput.MaxCnt = num3;
      this.m_CountInput.NowCnt = num3;
    }
    // Single-stack items skip the bag check. Each matching bag entry is compared with the current
    // NowCnt. Continuing the example, a bag stack of 120 gives 149 < 149 + 120, so the count
    // becomes 149 − 120 = 29.
    if (this.m_ItemInfo.maxStack != 1)
    {
      for (int index = 0; index < bag.Length; ++index)
      {
        if (this.m_Item.itemNo == bag[index].itemNo && num3 < this.m_CountInput.NowCnt + bag[index].itemCount)
        {
          int input2 = num3 - bag[index].itemCount;
          this.m_CountInput.MaxCnt = input2;
          this.m_CountInput.NowCnt = input2;
        }
      }
    }
    // A locked item greys out OK and disables its collider, shows the key sprite and labels the
    // button as unlock. An unlocked item reverses all four.
    if (in_item.locked)
    {
        this.m_OKButtonLabel.color = Color.gray;
        this.m_OKButtonSprite.color = Color.gray;
        this.m_OKButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
        this.m_LockButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_UNLOCK);
        this.m_KeySprite.enabled = true;
    }
    else
    {
        this.m_OKButtonLabel.color = Color.white;
        this.m_OKButtonSprite.color = Color.white;
        this.m_OKButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
        this.m_LockButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_LOCK);
        this.m_KeySprite.enabled = false;
    }
    this.DescSet();
  }

  /// <summary>
  /// Fills in the description asynchronously. The callback stores the info, resets m_attDeltaTime,
  /// sets the panel text and refreshes the display bar with the item's data.
  /// </summary>
  private void DescSet()
  {
    this.StartCoroutine(ItemDescription.SetDescription(this.m_Item, 0, arg1 =>
    {
      this.m_ItemDescInfo = arg1;
      this.m_attDeltaTime = 0.0f;
      this.m_ItemDescPanel.DescText = arg1.desc;
      ItemElement element = GlobalResources.instance.itemData.find(this.m_Item.itemNo);
      this.m_DispBar.SetItemDescInfo(arg1, element);
    }));
  }

  /// <summary>
  /// Runs on every reactivation, including after a declined lock confirm, so the back key works
  /// again.
  /// </summary>
  private void OnEnable()
  {
    this.ButtonOnOff(true);
  }

  private void ButtonOnOff(bool isFlag)
  {
    this.m_isBackKey = isFlag;
  }

  /// <summary>
  /// Copies the given coordinates into the local position, relative to the parent.
  /// </summary>
  public void SetPos(Vector3 in_Pos)
  {
    this.transform.localPosition = new Vector3(in_Pos.x, in_Pos.y, in_Pos.z);
  }
}
