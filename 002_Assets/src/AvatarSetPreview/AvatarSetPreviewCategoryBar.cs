/*
 * Button bar for one avatar-set preview category. Assigning element also refreshes the bar's
 * label.
 */
namespace AvatarSetPreview
{

public class AvatarSetPreviewCategoryBar : UGUI.ButtonControlBase<AvatarSetPreviewCategoryBar>
{
    public AvatarSetPreviewCategoryElement element {
        get { return _element; }
        set {
            _element = value;
            // A null element shows the network error string from the table instead of a category
            // name.
            if(value != null) {
                nameLabel.text = value.name;
            }
            else {
                nameLabel.text = StringTable.GetStringTable(StringTable.TableData.ERROR_NETWORK_002);
            }
        }
    }

    #region private

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text _nameLabel;

    #endregion

    #region prpperty

    private UnityEngine.UI.Text nameLabel { get { return _nameLabel; } }

    #endregion

    #region member

    private AvatarSetPreviewCategoryElement _element;

    #endregion
};

}
