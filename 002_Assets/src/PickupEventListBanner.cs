/*
 * Fills one entry of the pickup event list from a PickupEventElement, either as a downloaded image
 * or as a text label. When a banner image name is set, the text label is hidden. A coroutine then
 * downloads the image from the resource server, wraps it in a runtime atlas and flags that atlas
 * for deletion, and any failure falls back to the text path. The text path shows the title, swaps
 * in a dictionary entry for languages other than Japanese, and scales the label by the title size.
 * OnDestroy frees the atlas only when this instance built it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// ピックアップイベントメニューのバナー挿入用
/// </summary>
public class PickupEventListBanner : MonoBehaviour
{
    private static readonly string BANNER_SPRITE_NAME = "banner";
    private static readonly string BANNER_ATLAS_NAME = "OtherLinkSpriteAtlasBunner";
    [SerializeField]
    UILabel textLabel;      // テキスト
    [SerializeField]
    UISprite spriteImage;      // 画像
    int npcNo;
    /// <summary>
    /// Set only after a runtime atlas is built, so OnDestroy leaves an atlas assigned in the prefab
    /// alone.
    /// </summary>
    bool isCloseAndDeleteAtlas = false; // 閉じる際にアトラスを削除するか

    public PickupEventElement element { get; private set; }

    /// <summary>
    /// 初期設定
    /// </summary>
    /// <param name="element"></param>
    public void SetInfo(PickupEventElement element)
    {
        this.element = element;

        // 表示可否
        if (!string.IsNullOrEmpty(element.bannerImageURL))
        {
            // 画像設定
            ImageSetup(element);
        }
        else
        {
            // テキスト設定
            TextSetup(element);
        }
    }

    /// <summary>
    /// 画像設定
    /// </summary>
    /// <param name="element"></param>
    void ImageSetup(PickupEventElement element)
    {
        textLabel.gameObject.SetActive(false);

        // 画像読込みを開始
        StartCoroutine(SetBannerImage((res) =>
        {
            if (!res)
            {
                // The label was hidden before loading, so it is shown again before the text
                // fallback fills it.
                textLabel.gameObject.SetActive(true);
                // 失敗時はテキストにしてみる
                TextSetup(element);
            }
        }, element.bannerImageURL));
    }

    /// <summary>
    /// バナー画像セット
    /// </summary>
    /// <param name="callBack">成功・失敗結果</param>
    /// <param name="bannerImageURL">バナー画像URL</param>
    /// <returns></returns>
    IEnumerator SetBannerImage(System.Action<bool> callBack, string bannerImageURL)
    {
        Texture2D img = null;
        string wwwError = default(string);

        // 画像パスが空ならそのまま失敗
        if (!string.IsNullOrEmpty(bannerImageURL))
        {
            // The element holds only a file name; the full URL is the current resource server plus
            // the board image folder.
            bannerImageURL = ServerInfo.currentServerInfo.resourceServerUrl + "/SD/img_board/" + bannerImageURL;

            yield return WWWUtil.LoadWWW((error, texture) =>
            {
                img = texture;
                wwwError = error;
            }, bannerImageURL, new byte[] { 0x00 }, new Dictionary<string, string>() { { "Cache-Control", "no-cache" } }, 30f, 6);
        }

        // A null texture or any error string counts as failure, including when the name was empty
        // and no request ran.
        if (img == null || wwwError != null)
        {
            callBack(false);
            yield break;
        }

        spriteImage.spriteName = BANNER_SPRITE_NAME;
        spriteImage.atlas = UIUtil.CreateAtlas(img, BANNER_ATLAS_NAME, BANNER_SPRITE_NAME);
        img = null;
        // Marks the atlas just created as owned by this banner.
        isCloseAndDeleteAtlas = true;

        callBack(true);
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    /// <param name="element">イベント情報要素</param>
    void TextSetup(PickupEventElement element)
    {
        if (string.IsNullOrEmpty(element.title))
        {
            // 未設定なら「その他」
            textLabel.text = StringTable.GetStringTable((StringTable.TableData)5904);
        }
        else
        {
            // localeの中から問い合わせた言語に適したものを探す（=元あった物を言語に応じて変える）
            textLabel.text = element.title;

            string result;

            if (StringTable.languageType != LanguageType.Japanese)
            {
                // The key comes from the event number, e.g. event 12 gives "PickupEvent12_1". If
                // the key is absent, the raw title stays.
                string strFormat = string.Format("PickupEvent{0}_1", element.eventNo);

                // XLSそのままの辞書から探しちゃう
                if (StringTable.XlsDataDictionary.TryGetValue(strFormat, out result))
                {
                    textLabel.text = result;
                }
            }

            // Only a real title is scaled; the fallback text keeps the prefab scale.
            SetTitleSize(element.titleSize);
        }
    }

    /// <summary>
    /// バナーテキストサイズ指定
    /// </summary>
    /// <param name="setSize">土台サイズに対する倍率</param>
    public void SetTitleSize(string setSize)
    {
        if (string.IsNullOrEmpty(setSize))
            return;

        float newSixe = 0;
        // Invariant culture parses "0.8" the same on devices whose locale uses a decimal comma.
        // Text that fails to parse leaves the scale unchanged.
        if (float.TryParse(setSize, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out newSixe))
        {
            textLabel.transform.SetLocalScaleX(newSixe);
            textLabel.transform.SetLocalScaleY(newSixe);
        }
    }

    void OnDestroy()
    {
        if(!isCloseAndDeleteAtlas)
            return;

        // Unity's overloaded bool check also covers a sprite or atlas that has already been
        // destroyed.
        if(spriteImage && spriteImage.atlas)
        {
            UIUtil.DeleteAtlas(spriteImage.atlas);
            spriteImage.atlas = null;
        }
    }
}
