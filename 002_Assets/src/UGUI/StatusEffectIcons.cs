/*
 * Keeps a row of at most twelve status icons, each a clone of a prefab placed under the prefab's
 * parent, and matches icons by id together with the image's sprite name. OnAddIcon and
 * OnDeleteIcon take the same string and int pair as StatusEffectData's events. The list is created
 * in Awake, so both need Awake to have run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class StatusEffectIcons : MonoBehaviour
    {
        struct Icon
        {
            public int id;
            public AtlasImage image;                    // アイコンイメージ
        }

        const int IconCountMax = 12;

        [SerializeField] AtlasImage _iconPrefab;
        AtlasImage iconPrefab { get { return this._iconPrefab; } }

        List<Icon> iconList { get; set; }

        void Awake()
        {
            this.iconList = new List<Icon>(IconCountMax);
        }

        public void OnAddIcon(string texName, int id)
        {
            if (this.iconList.Exists(
                delegate (Icon icon)
                {
                    return icon.id == id && icon.image.spriteName == texName;
                }) == true)
            {
                return;
            }

            // The oldest icon is dropped before the sprite is checked, so a full row loses its
            // first icon even when the new one then fails to load.
            if (this.iconList.Count >= IconCountMax)
            {
                // 既に最大数保持してるので、最古の要素を削除する
                GameObject.Destroy(this.iconList[0].image.gameObject);
                this.iconList.RemoveAt(0);
            }

            Icon icon = new Icon();
            icon.id = id;
            icon.image = GameObject.Instantiate(this.iconPrefab, this.iconPrefab.transform.parent);

            // A false result means the sprite could not be set, so the clone is discarded and
            // nothing is added.
            if (AtlasResources.inst.SetMainSpriteAtlas(icon.image, texName) == false)
            {
                GameObject.Destroy(icon.image.gameObject);
                return;
            }

            icon.image.gameObject.SetActive(true);
            this.iconList.Add(icon);
        }

        public void OnDeleteIcon(string texName, int id)
        {
            int index = this.iconList.FindIndex(
                delegate (Icon icon)
                {
                    return icon.id == id && icon.image.spriteName == texName;
                });
            if (index < 0)
            {
                // 該当なし
                return;
            }

            GameObject.Destroy(this.iconList[index].image.gameObject);
            this.iconList.RemoveAt(index);
        }
    }
}
