/*
 * A tutorial message window that shows a message one page per click, with pages separated by
 * "<next>" markers. Create loads the prefab under the bottom-left anchor and stores it in the
 * static inst, which ClickTask and WindowDestroy then use. A page containing an <img> tag hides
 * the window, opens a slide-image UI for a path under img/tutorial/, and waits for that UI to be
 * destroyed before going on. When no pages are left, the window destroys itself.
 */
using UnityEngine;
using System.Collections;

public class TutorialPagedMessageWindow : MonoBehaviour
{

    // インスタンス
    public static TutorialPagedMessageWindow inst;

    [SerializeField]
    private UITextList messageTextList;
    [SerializeField]
    private UISprite backGround;
    [SerializeField]
    private UISprite arrowMark;

    private string[] messageAry;
    int nowPage;
    readonly string WWW_PATH = "img/tutorial/";


    public static bool IsCreate()
    {
        return inst != null ? true : false;
    }

    // 生成
    public static TutorialPagedMessageWindow Create()
    {
        GameObject baseObject = (GameObject)Resources.Load("ui/Tutorial/TutorialPagedMessageWindow");

        GameObject obj = NGUITools.AddChild(UIManager.AnchorBottomLeft.gameObject, baseObject);
        inst = obj.GetComponent<TutorialPagedMessageWindow>();
        Vector3 temp = inst.backGround.transform.localScale;
        // Centers the window horizontally from its background width: with a root width of 960 and
        // a background width of 800, x becomes (960 - 800) / 2 = 80.
        temp.x = (GameSystemBase.UIRootWidth - temp.x)/2;
        temp.y += 80;
        temp.z = obj.transform.position.z;
        inst.transform.localPosition = temp;
 
        return inst;
    }

    // メッセージの設定
    public void SetMessage(string msg)
    {
        // Turns literal backslash-n sequences in the source text into real line breaks.
        msg = msg.Replace("\\n", "\n");

        string[] delimiter = {"<next>"};
        // StringSplitOptions.None keeps empty entries, so "a<next><next>b" gives three pages, the
        // middle one empty.
        messageAry = msg.Split(delimiter, System.StringSplitOptions.None);
        nowPage = 0;

        // The first page is shown at once and nowPage moves to 1, so the first click shows the
        // second page.
        messageTextList.Clear();
        // 初回表示
        messageTextList.Add(messageAry[nowPage++]);
    }

    private void OnClick()
    {
        StartCoroutine(ClickTask());
    }

    IEnumerator ClickTask()
    {
        // 表示ページがなくなったら閉じる
        if (nowPage < messageAry.Length)
        {
            bool isLoop = true;
            // Runs through consecutive image pages in order and stops after the first text page it
            // shows.
            while(isLoop && nowPage < messageAry.Length)
            {
                string str = messageAry[nowPage];
                if(str.Contains("<img>"))
                {
                    // メッセージウィンドウの非表示
                    CommonUtilBase.SetActiveRecursively(backGround.gameObject, false);
                    CommonUtilBase.SetActiveRecursively(messageTextList.gameObject, false);
                    CommonUtilBase.SetActiveRecursively(arrowMark.gameObject, false);
                    inst.GetComponent<BoxCollider>().enabled = false;

                    string path = WWW_PATH + GetImagePath(str);
                    GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/Tutorial/TutorialSlideImage");
                    StartCoroutine(obj.GetComponent<TutorialSlideImage>().SetPath(path));

                    // Unity's null check on a destroyed object ends this wait once the slide UI
                    // closes itself.
                    while(obj) { yield return null; }
                    nowPage++;

                    if (messageAry.Length <= nowPage)
                    {
                        Destroy(this.gameObject);
                    }

                    isLoop = true;
                }
                else
                {
                    // メッセージウィンドウの表示
                    CommonUtilBase.SetActiveRecursively(backGround.gameObject, true);
                    CommonUtilBase.SetActiveRecursively(messageTextList.gameObject, true);
                    messageTextList.Clear();
                    messageTextList.Add(str);
                    nowPage++;
                    isLoop = false;
                }
            }
            // Turns the click collider back on, because it was disabled while an image was
            // showing.
            inst.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            // 閉じる
            Destroy(this.gameObject);
        }
        yield break;
    }

    string GetImagePath(string str)
    {
        string temp = str;
        temp = temp.Replace("<img>", string.Empty);
        temp = temp.Replace("</img>", string.Empty);

        return temp;
    }

    public static void WindowDestroy()
    {
        Destroy(inst.gameObject);
        // Clearing the static reference makes IsCreate return false again.
        inst = null;
    }
}
