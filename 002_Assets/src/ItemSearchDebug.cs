/*
 * Draws an IMGUI debug panel for finding item records in GlobalResources.instance.itemData and
 * granting them by sending "/item" chat commands through CommonApi.ChatSay. OnGUI_Draw opens a
 * layout area, draws a pager that cycles pageIndex over two pages, then calls Page1 or Page2 and
 * closes the area, so both page methods must run inside that area. Page1 picks one item by ID or
 * by name substring and grants a typed count. Page2 lists every name match twenty rows per page,
 * with grant buttons on each row. Both pages share itemText and the Clear reset, so a name typed
 * on one page is still there on the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemSearchDebug : MonoBehaviour
{
    /// <summary>
    /// Page shown by OnGUI_Draw; the arrow buttons wrap it within 0..pageIndexMax in both
    /// directions.
    /// </summary>
    private int pageIndex = 0;
    private const int pageIndexMax = 1;

    private string itemText = string.Empty;
    private string itemIdText = string.Empty;
    /// <summary>
    /// Kept as text so the field can hold unparsed input; itemCount holds the value last parsed
    /// from it.
    /// </summary>
    private string itemCountText = "1";
    private int itemCount = 1;
    private int itemId = 0;
    /// <summary>
    /// Item selected in Page1; while it is null the count and grant row is not drawn.
    /// </summary>
    private ItemElement itemEle = null;

    /// <summary>
    /// Page2's search results, replaced by each search and emptied by Clear.
    /// </summary>
    private List<ItemElement> foundElements = new List<ItemElement>();

    /// <summary>
    /// Zero-based result page in Page2; row i on screen shows foundElements[i + listPageIndex *
    /// listMaxCount].
    /// </summary>
    private int listPageIndex = 0;
    private const int listMaxCount = 20;
    private Vector2 scrollPosition = Vector2.zero;

    public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
    {
        int stateSlot = 4;

        // Centres a four-button-wide span on cx, e.g. cx 500, bw 100, bm 10 gives x = 500 - (400 +
        // 30) / 2 = 285, while the area itself is six buttons wide and twelve tall.
        var c = new Rect(cx - (bw * stateSlot + bm * (stateSlot - 1)) / 2f, wy, (bw * 6), (bh * 12));
        GUILayout.BeginArea(c);

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("<<", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            pageIndex--;
            if (pageIndex < 0)
                pageIndex = pageIndexMax;
        }

        // Label-only button whose press does nothing; it shows the page as, for example, "1/2".
        if (GUILayout.Button("アイテム検索\n" + (pageIndex + 1) + "/" + (pageIndexMax + 1), GUILayout.Width(bw * 2), GUILayout.Height(bh)))
        {
        }

        if (GUILayout.Button(">>", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            pageIndex++;
            if (pageIndex > pageIndexMax)
                pageIndex = 0;
        }
        GUILayout.EndHorizontal();


        // Window1
        switch (pageIndex)
        {
            case 0:
                Page1(cx, bw, bm, bh, wy);
                break;
            case 1:
                Page2(cx, bw, bm, bh, wy);
                break;
        }

        GUILayout.EndArea();
    }


    public void Page1(float cx, float bw, float bm, float bh, float wy)
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("ID:", GUILayout.Width(bw), GUILayout.Height(bh)))
        {

        }
        itemIdText = GUILayout.TextField(itemIdText, GUILayout.Width(bw), GUILayout.Height(bh));

        if (GUILayout.Button("検索", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            // Text that fails to parse becomes ID 0, and the next line raises negatives to 0, so
            // "-5" also looks up 0.
            if (!int.TryParse(itemIdText, out itemId))
            {
                itemId = 0;
            }
            itemId = Mathf.Max(0, itemId);

            // A null result clears the name field below instead of leaving an old name.
            itemEle = GlobalResources.instance.itemData.find(itemId);
            if (itemEle != null)
            {
                itemText = itemEle.jpName;
                // Only the count text is lowered to maxStack when the last parsed count is larger;
                // itemCount itself changes on the next grant press.
                if (itemCount > itemEle.maxStack)
                {
                    itemCountText = itemEle.maxStack.ToString();
                }
            }
            else
            {
                itemText = string.Empty;
            }
        }

        if (GUILayout.Button("クリア", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            Clear();
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("名前:", GUILayout.Width(bw), GUILayout.Height(bh)))
        {

        }

        itemText = GUILayout.TextField(itemText, GUILayout.Width(bw), GUILayout.Height(bh));
        if (GUILayout.Button("検索", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            // string.Contains returns true for an empty substring, so an empty name field matches
            // every item.
            List<ItemElement> findElements = GlobalResources.instance.itemData.FindAll(
                delegate(ItemElement item)
                {
                    return item.jpName.Contains(itemText);
                }
            );

            if (findElements.Count > 0)
            {
                // The first match becomes the selection, and both the ID and name fields are
                // overwritten with its values.
                itemEle = findElements[0];

                itemIdText = itemEle.itemNo.ToString();
                itemText = itemEle.jpName;

                if (itemCount > itemEle.maxStack)
                {
                    itemCountText = itemEle.maxStack.ToString();
                }
            }
            else
            {
                // Without a match the selection is dropped, which hides the count row below.
                itemEle = null;
                itemIdText = string.Empty;
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (itemEle != null)
        {
            if (GUILayout.Button("個数:", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                
            }

            itemCountText = GUILayout.TextField(itemCountText, GUILayout.Width(bw), GUILayout.Height(bh));
            if (GUILayout.Button("獲得", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Unparsable text resets both the count and its field to 0, and the guard below
                // then sends nothing.
                if (!int.TryParse(itemCountText, out itemCount))
                {
                    itemCount = 0;
                    itemCountText = itemCount.ToString();
                }

                if (itemCount > 0)
                {
                    // For example, item 150 with count 3 sends "/item 150 3".
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/item {0} {1}", itemEle.itemNo, itemCount));
                }
            }
        }
        GUILayout.EndHorizontal();
    }

    public void Page2(float cx, float bw, float bm, float bh, float wy)
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("名前:", GUILayout.Width(bw), GUILayout.Height(bh)))
        {

        }

        itemText = GUILayout.TextField(itemText, GUILayout.Width(bw), GUILayout.Height(bh));

        if (GUILayout.Button("検索", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            foundElements = GlobalResources.instance.itemData.FindAll(
                delegate(ItemElement item)
                {
                    return item.jpName.Contains(itemText);
                }
            );
            // Paging and scrolling restart at the top so the view never points past the new result
            // list.
            listPageIndex = 0;
            scrollPosition = Vector2.zero;
        }

        if (GUILayout.Button("クリア", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            Clear();
        }
        GUILayout.EndHorizontal();

        // These styles are assigned back to GUI.skin, so the narrower scrollbar also applies to
        // other IMGUI drawing that uses this skin.
        GUIStyle vScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
        vScrollbarStyle.fixedWidth = bw / 3;
        GUI.skin.verticalScrollbar = vScrollbarStyle;

        GUIStyle vThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);
        vThumbStyle.fixedWidth = vScrollbarStyle.fixedWidth;
        GUI.skin.verticalScrollbarThumb = vThumbStyle;

        // List rows use half height; bh is a parameter copy, so it is doubled back after the list
        // for the pager buttons.
        bh = bh / 2;

        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(bw * 4.6f), GUILayout.Height(bh * 8));
        // Integer division plus one, e.g. 45 results give 45 / 20 + 1 = 3 pages.
        int maxListPage = foundElements.Count / listMaxCount + 1;

        for (int i = 0; i < listMaxCount; i++)
        {
            GUILayout.BeginHorizontal();

            // For example, the fourth row on the second page gives n = 3 + 1 * 20 = 23.
            int n = i + (listPageIndex * listMaxCount);

            // Rows past the end still open and close an empty horizontal group, keeping Begin/End
            // calls paired.
            if (n < foundElements.Count)
            {
                ItemElement itemInfo = foundElements[n];

                GUILayout.TextField(itemInfo.itemNo.ToString(), GUILayout.Width(bw), GUILayout.Height(bh));
                GUILayout.TextField(itemInfo.jpName, GUILayout.Width(bw), GUILayout.Height(bh));

                if (GUILayout.Button("１コ獲得", GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    // Sends the command with the item number only.
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/item {0}", itemInfo.itemNo));
                }

                if (GUILayout.Button("最大数獲得", GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    // Sends the command with the item's maxStack as the count.
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/item {0} {1}", itemInfo.itemNo, itemInfo.maxStack));
                }
            }

            GUILayout.EndHorizontal();
        }

        GUILayout.EndScrollView();

        bh = bh * 2;
        // With a single page the pager row is not drawn.
        if (maxListPage > 1)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("<<", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                listPageIndex--;
                // Wraps from the first page to the last, and the ">>" button wraps from the last
                // back to the first.
                if (listPageIndex < 0)
                    listPageIndex = maxListPage - 1;

                scrollPosition = Vector2.zero;
            }

            if (GUILayout.Button(string.Format("{0} / {1}", (listPageIndex + 1), maxListPage), GUILayout.Width(bw * 2), GUILayout.Height(bh)))
            {
            }

            if (GUILayout.Button(">>", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                listPageIndex++;
                if (listPageIndex >= maxListPage)
                    listPageIndex = 0;

                scrollPosition = Vector2.zero;
            }
            GUILayout.EndHorizontal();
        }
    }

    /// <summary>
    /// Resets the search state shared by both pages; returning itemEle to null and itemCount to 1
    /// hides Page1's count row until the next successful search.
    /// </summary>
    private void Clear()
    {
        foundElements.Clear();

        listPageIndex = 0;

        itemText = string.Empty;

        itemEle = null;
        itemCount = 1;
        itemId = 0;

        itemIdText = string.Empty;
    }
}
