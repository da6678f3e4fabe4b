using UnityEngine;

// PvP用ポップアップリスト（開いたリストを外から辿れる）
public class PvPopUpList : UIPopupList {

    /** 開いているリスト（閉じているときは null） */
    public GameObject mChild;

    void OnClick() {
        if (mChild != null) {
            Close();
            return;
        }
        mChild = new GameObject("Drop-down List");
        mChild.transform.parent = transform;
        mChild.transform.localPosition = Vector3.zero;
        for (int i = 0; i < items.Count; i++) {
            GameObject itemObj = new GameObject(items[i]);
            itemObj.transform.parent = mChild.transform;
            itemObj.transform.localPosition = new Vector3(padding.x, -padding.y - i * (textLabel != null ? textLabel.transform.localScale.y : 20f), 0f);
            UILabel label = itemObj.AddComponent<UILabel>();
            label.text = items[i];
            itemObj.AddComponent<BoxCollider>();
            itemObj.AddComponent<Item>().owner = this;
        }
    }

    /// <summary>
    /// 選択を確定してリストを閉じる
    /// </summary>
    void Select(string item) {
        selection = item;
        if (textLabel != null) {
            textLabel.text = item;
        }
        Close();
    }

    void Close() {
        if (mChild != null) {
            Destroy(mChild);
            mChild = null;
        }
    }

    // リストの項目
    class Item : MonoBehaviour {
        public PvPopUpList owner;

        void OnClick() {
            if (owner != null) {
                owner.Select(GetComponent<UILabel>().text);
            }
        }
    }
}
