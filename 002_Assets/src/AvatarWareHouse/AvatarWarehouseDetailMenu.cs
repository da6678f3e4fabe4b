/*
 * Shows one chosen item with a description tab and an avatar preview tab, and reports the user's
 * answer through the callback given to SetItemInfo. SetItemInfo must be called right after Create,
 * because OK, close and the back key all invoke that callback with true or false and then destroy
 * the window. The detail and preview buttons switch which area is active, and isDispPreview makes
 * a repeated press do nothing. As in the deposit menu, isTask drops clicks while one is being
 * handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AvatarWareHouse
{
    public class AvatarWarehouseDetailMenu : UiPanelControl
    {
        [SerializeField] UILabel titleTextLabel;
        [SerializeField] UILabel detailButtonLabel;
        [SerializeField] UILabel previewButtonLabel;
        [SerializeField] UILabel okButtonLabel;
        [SerializeField] UILabel closeButtonLabel;
        [SerializeField] GameObject detailButton;
        [SerializeField] GameObject previewButton;
        [SerializeField] GameObject okButton;
        [SerializeField] GameObject closeButton;
        [SerializeField] ItemDescPanel descPanel;
        [SerializeField] DispItemBarBase dispBar;

        [SerializeField] GameObject detailArea;
        [SerializeField] GameObject previewArea;
        private bool isTask;
        private Action<bool> dst;

        private bool isDispPreview;
        
        private ItemElement item;

        private UIFocusableComponent focus;

        [SerializeField] private GameObject m_AvatarPreviewObject = null; 
        [SerializeField] private AvatarPreview m_AvatarPreview;
        [SerializeField] private Camera m_PrevCamera;
        
        [SerializeField] private GameObject previewBG;
        private readonly Rect viewPort = new Rect(0.331f, 0.17f, 0.34f, 0.59f);

        public static AvatarWarehouseDetailMenu Create()
        {
            AvatarWarehouseDetailMenu detailMenu =
                CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/AvatarWarehouse/AvatarWarehouseDetailMenu")
                    .GetComponent<AvatarWarehouseDetailMenu>();
            return detailMenu;
        }

        public void SetItemInfo(InventoryListResponsePacket.Bag selectItem, Action<bool> dst)
        {
            // Keeps the callback and fills the bar and description from the bag entry. The item
            // element is kept for PreviewStart.
            this.dst = dst;
            dispBar.SetItemInfo(selectItem);
            descPanel.DescText = selectItem.itemElement.jpDescription;
            item = selectItem.itemElement;
        }

        private void Start()
        {
            isDispPreview = false;
            // Opens on the description tab with the preview area hidden.
            detailArea.SetActive(true);
            previewArea.SetActive(false);
            SetText();
            // The preview camera is placed from this panel's local position offset by the
            // background's local position, with the background's scale.
            CommonUtil.SetPreviewCameraSetting(m_PrevCamera, this.transform.localPosition + previewBG.transform.localPosition, previewBG.transform.localScale);
            SetFocus();
        }

        private void SetText()
        {
            titleTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseDetailTitle);
            detailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseDetailButton);
            previewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehousePreviewButton);
            okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseOK);
            closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseClose);
        }

        public override void OnChildClick(GameObject component)
        {
            if (!isTask)
            {
                isTask = true;
                StartCoroutine(ClickTask(component));
            }
        }
        
        private IEnumerator ClickTask(GameObject component)
        {
            // Names are matched exactly, so the detail and preview buttons need lower-case first
            // letters while close and OK start with capitals.
            switch (component.name)
            {
                case "CloseButton":
                    ClickCloseButton();
                    break;
                case "OKButton":
                    ClickOKButton();
                    break;
                case "detailButton":
                    ClickDetailButton();
                        break;
                case "previewButton":
                    ClickPreviewButton();
                        break;
            }

            yield break;
        }
        
        private void ClickCloseButton()
        {
            // false means the item was not confirmed. Destroying the window also ends the waiting
            // loop in the deposit menu's ClickBar.
            dst(false);
            isTask = false;
            Destroy(gameObject);
        }

        private void ClickOKButton()
        {
            // true tells the caller to go ahead with selecting the item.
            dst(true);
            isTask = false;
            Destroy(gameObject);
        }

        private void ClickDetailButton()
        {
            // Pressing detail while already on the description tab only clears isTask.
            if (!isDispPreview)
            {
                isTask = false;
                return;
            }

            isDispPreview = false;
            // The avatar preview object is hidden along with its area.
            m_AvatarPreviewObject.SetActive(false);
            previewArea.SetActive(false);
            detailArea.SetActive(true);
            isTask = false;
        }

        private void ClickPreviewButton()
        {
            if (isDispPreview)
            {
                isTask = false;
                return;
            }
            
            isDispPreview = true;
            previewArea.SetActive(true);
            detailArea.SetActive(false);
            m_AvatarPreviewObject.SetActive(true);
            // PreviewEnd runs before PreviewStart so any earlier preview is cleared before this
            // item is shown.
            m_AvatarPreview.PreviewEnd();
            m_AvatarPreview.PreviewStart(this.item);
            isTask = false;
        }

        /// <summary>
        /// The back key behaves like close, so the callback receives false.
        /// </summary>
        public override void OnBackKey()
        {
            if (!isTask)
            {
                isTask = true;
                ClickCloseButton();
                isTask = false;
            }
        }

        private void SetFocus()
        {
            focus =
                UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
                    UIFocusableComponent.OperationMode.Cursor, gameObject);
        }
        
        private List<GameObject> GetFocusObjList()
        {
            // 操作マネージャに登録する部品のリストを作成
            var list = new List<GameObject>();
            // Parts are listed in this order: the two tab buttons, then OK and close.
            list.Add(detailButton);
            list.Add(previewButton);
            list.Add(okButton);
            list.Add(closeButton);
            
            return list;
        }

    }
}
