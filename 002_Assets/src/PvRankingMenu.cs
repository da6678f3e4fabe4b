/*
 * Shows a menu for picking one of two ranking screens, or closing. Create builds the panel from a
 * prefab path under the UI root and returns its PvRankingMenu component. Awake fills the four
 * labels from the string table and puts the cursor focus on the three buttons. Each button is
 * found as the parent of its label. Picking a ranking hides this menu and opens that screen, whose
 * callback either destroys the menu (true) or shows it again (false). The close button and the
 * back key destroy the menu at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvRankingMenu : UiPanelControl
{
    public PvRankingMenu()
    {
    }

    public static PvRankingMenu Create()
    {
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvController/PvRankingMenu");
        // The result is whatever GetComponent finds on the new object, so the prefab at that path
        // must carry a PvRankingMenu component.
        PvRankingMenu ret = obj.GetComponent<PvRankingMenu>();

        return ret;
    }

    protected override void Awake()
    {
        base.Awake();
        this.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_MENU_01);
        this.PvRankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_MENU_02);
        this.GvRankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_MENU_03);
        this.CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_RANKING_MENU_04);

        // Runs after the labels are set, and relies on the serialized label references being
        // linked, because the focus targets are taken from those labels.
        this.SetFocus();
    }
    // 子供がクリックされたとき
    public override void OnChildClick(GameObject component)

    {
        // Buttons are matched by GameObject name, so renaming a button object in the prefab
        // silently stops its handling; names not listed here do nothing.
        switch(component.name)
        {
        case "PvRankingButton":
            {
                // The menu is hidden rather than destroyed so that it can be restored if the
                // ranking screen reports false.
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);

                PvRanking.Create(
                    (bool res) =>
                    {
                        // A true result closes the menu together with the ranking screen; false
                        // brings the hidden menu back.
                        if (res)
                        {
                            DestroyImmediate(this.gameObject);
                        }
                        else
                        {
                            CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                        }
                    });
            }
            break;
        case "GvRankingButton":
            {
                // Same hide-then-restore pattern as the other ranking button, but with the
                // GvgRanking screen.
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);

                GvgRanking.Create(
                    (bool res) =>
                    {
                        if (res)
                        {
                            DestroyImmediate(this.gameObject);
                        }
                        else
                        {
                            CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                        }
                    });

            }
            break;
        case "CloseButton":
            {
                DestroyImmediate(this.gameObject);
            }
            break;
        }
    }

    // リターンが押されたとき
    public override void OnBackKey()
    {
        DestroyImmediate(this.gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();
        GameObject btn = null;

        // Assumes each label sits directly under its button object; the add order (two rankings,
        // then close) is the cursor order.
        btn = this.PvRankingButtonLabel.transform.parent.gameObject;
        ret.Add(btn);
        btn = this.GvRankingButtonLabel.transform.parent.gameObject;
        ret.Add(btn);
        btn = this.CloseButtonLabel.transform.parent.gameObject;
        ret.Add(btn);

        return ret;
    }

    [SerializeField] private UILabel TitleLabel;
    [SerializeField] private UILabel PvRankingButtonLabel;
    [SerializeField] private UILabel GvRankingButtonLabel;
    [SerializeField] private UILabel CloseButtonLabel;
    UIFocusableComponent m_FocusCom = null;
}
