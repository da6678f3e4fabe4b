/*
 * Keeps a scroll view of at most 30 chat log cells in step with the log data. Add, remove and
 * replace notifications only queue ChatElement items. Every other frame, UpdateLog applies the
 * queued removals first and then trims and appends the additions, so several changes in one frame
 * are applied together. Cells are pooled: removed cells are deactivated and kept, and new cells
 * reuse pooled ones before cloning the prefab under its parent. Font size and name width are
 * applied to the prefab, the live cells and the pooled cells alike, so a reused cell always
 * matches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace UGUI
{
    public class ChatLog : MonoBehaviour
    {

        /// <summary>
        /// ログの最大数
        /// </summary>
        const int LogCountMax = 30;

        /// <summary>
        /// セル名の強制文字数（この文字数に満たない名前もこの文字数分の幅になる）
        /// </summary>
        const int nameLengthMax = 14;


        /// <summary>
        /// ログウィンドウの展開、縮小を行うコントローラ
        /// </summary>
        [SerializeField]
        ChatLogDrawerControl _logDrawerControl;

        /// <summary>
        /// ログセルのPrefab
        /// </summary>
        [SerializeField]
        ChatLogCell _cellPrefab;
        
        /// <summary>
        /// チャットログの表示に使われるスクロールビュー
        /// </summary>
        [SerializeField]
        ScrollRect _scrollView;

        /// <summary>
        /// 背景
        /// </summary>
        [SerializeField]
        Image _backgroundImage;



        /// <summary>
        /// 一定時間ごとのUpdate処理
        /// </summary>
        bool halfUpdateFlg;

        /// <summary>
        /// ログセルのリスト
        /// </summary>
        List<ChatLogCell> _cellList = new List<ChatLogCell>();

        /// <summary>
        /// プールされているログセルのリスト
        /// </summary>
        List<ChatLogCell> _poolList = new List<ChatLogCell>();

        /// <summary>
        /// 追加用のデータリスト
        /// </summary>
        List<ChatElement> _tempAddDatas = new List<ChatElement>();

        /// <summary>
        /// 削除用のデータリスト
        /// </summary>
        List<ChatElement> _tempRemoveDatas = new List<ChatElement>();

        /// <summary>
        /// ログがクリックされたときの通知
        /// </summary>
        LogSelectEvent _onClickLog = new LogSelectEvent();

        ChatLogDrawerControl logDrawerControl { get { return _logDrawerControl; } }
        ChatLogCell cellPrefab { get { return _cellPrefab; } }
        ScrollRect scrollView { get { return _scrollView; } }
        Image backgroundImage { get { return _backgroundImage; } }
        List<ChatLogCell> cellList { get { return _cellList; } }
        List<ChatLogCell> poolList { get { return _poolList; } }
        List<ChatElement> tempAddDatas { get { return _tempAddDatas; } }
        List<ChatElement> tempRemoveDatas { get { return _tempRemoveDatas; } }

        public LogSelectEvent onClickLog { get { return _onClickLog; } }

        void Start()
        {
            // The name column is as wide as 14 spaces in the prefab's font. Clones copy this width
            // from the prefab.
            cellPrefab.SetNameWidth(cellPrefab.GetPreferredNameWidth(nameLengthMax));
        }

        void Update()
        {
            // Toggling every frame means UpdateLog runs on alternate frames only.
            halfUpdateFlg = !halfUpdateFlg;
            if (halfUpdateFlg)
            {
                UpdateLog();
            }
        }

        /// <summary>
        /// ログが追加されたときの処理
        /// </summary>
        public void OnAddLog(ChatElement data)
        {
            // Elements with isDisp false are never queued.
            if (data.isDisp)
            {
                tempAddDatas.Add(data);
            }
        }

        /// <summary>
        /// ログが削除されたときの処理
        /// </summary>
        public void OnRemoveLog(ChatElement data)
        {
            if (data.isDisp)
            {
                tempRemoveDatas.Add(data);
            }
        }

        /// <summary>
        /// ログ全体が入れ替わったときの処理
        /// </summary>
        public void OnLogChanged(ChatElement[] data)
        {
            // Pending adds and removes are dropped because the whole new set replaces them. Every
            // current cell returns to the pool and is rebuilt on the next UpdateLog.
            tempAddDatas.Clear();
            tempRemoveDatas.Clear();
            tempAddDatas.AddRange(data);
            for (int i = 0; i < cellList.Count; i++)
            {
                DestroyCell(cellList[i]);
            }
            cellList.Clear();
        }

        void OnLogClick(ChatLogCell cell)
        {
            onClickLog.Invoke(cell.data);
        }

        /// <summary>
        /// 溜まった追加、削除を表示に反映する
        /// </summary>
        void UpdateLog()
        {
            if (tempRemoveDatas.Count > 0)
            {
                // The queue and the cell list are walked forward together. For each queued
                // element, cellIndex advances until it reaches a cell whose data matches. After
                // RemoveAt, the same cellIndex points at the next cell. Since cellIndex never
                // moves back, the queue is matched in cell order, and the loop stops once the
                // cells run out.
                for (int removeIndex = 0, cellIndex = 0; removeIndex < tempRemoveDatas.Count && cellIndex < cellList.Count; removeIndex++)
                {
                    while (cellIndex < cellList.Count && cellList[cellIndex].data != tempRemoveDatas[removeIndex])
                    {
                        cellIndex++;
                    }
                    if (cellIndex < cellList.Count)
                    {
                        DestroyCell(cellList[cellIndex]);
                        cellList.RemoveAt(cellIndex);
                    }
                }
                tempRemoveDatas.Clear();
            }

            // Removals have already been applied at this point, even when nothing is to be added.
            if (tempAddDatas.Count <= 0) return;

            if (tempAddDatas.Count > LogCountMax)
            {
                // Keeps only the newest 30 pending items. For example, 45 pending drops the first
                // 15.
                tempAddDatas.RemoveRange(0, tempAddDatas.Count - LogCountMax);
            }

            // 最大数を超える分の古いセルを削除
            int totalCount = cellList.Count + tempAddDatas.Count;
            // For example, 25 cells plus 10 additions gives 35, so the 5 oldest cells at the front
            // are pooled. Additions are capped at 30, so overCount never exceeds cellList.Count.
            int overCount = totalCount - LogCountMax;
            if (overCount > 0)
            {
                for (int i = 0; i < overCount; i++)
                {
                    DestroyCell(cellList[i]);
                }
                cellList.RemoveRange(0, overCount);
            }

            // Sibling indexes count up from LogCountMax, so added cells follow the earlier
            // children in the order they were queued.
            int siblingIndex = LogCountMax;
            for (int i = 0; i < tempAddDatas.Count; i++, siblingIndex++)
            {
                ChatLogCell cell = CreateCell();
                cell.SetData(tempAddDatas[i]);
                cell.gameObject.SetActive(true);
                cell.transform.SetSiblingIndex(siblingIndex);
                cellList.Add(cell);
            }
            tempAddDatas.Clear();
        }

        /// <summary>
        /// ログセルを取得する（プールにあればそれを使う）
        /// </summary>
        ChatLogCell CreateCell()
        {
            ChatLogCell cell;
            int poolCount = poolList.Count;
            if (poolCount > 0)
            {
                // Takes from the end of the pool, so no elements have to shift.
                cell = poolList[poolCount - 1];
                poolList.RemoveAt(poolCount - 1);
            }
            else
            {
                // The clone gets its click listener only here, at creation, so reusing it from the
                // pool never adds a second listener.
                cell = Instantiate(cellPrefab, cellPrefab.transform.parent);
                cell.onClick.AddListener(OnLogClick);
            }
            return cell;
        }

        /// <summary>
        /// ログセルを非表示にしてプールに戻す
        /// </summary>
        void DestroyCell(ChatLogCell cell)
        {
            // Cells are never destroyed. They are hidden and kept for reuse.
            cell.gameObject.SetActive(false);
            poolList.Add(cell);
        }

        /// <summary>
        /// 文字サイズを変更する
        /// </summary>
        /// <param name="size">文字のサイズ</param>
        public void SetCharacterSize(int size)
        {
            // An unchanged size returns early and skips measuring the width again.
            if (cellPrefab.charSize == size) return;

            cellPrefab.SetSize(size);
            // Measured after the prefab's font size changes, so the width reflects the new size.
            float nameWidth = cellPrefab.GetPreferredNameWidth(nameLengthMax);
            cellPrefab.SetNameWidth(nameWidth);

            for (int i = 0; i < cellList.Count; i++)
            {
                cellList[i].SetSize(size);
                cellList[i].SetNameWidth(nameWidth);
            }
            // Pooled cells are updated too, so a reused cell matches the live ones.
            for (int i = 0; i < poolList.Count; i++)
            {
                poolList[i].SetSize(size);
                poolList[i].SetNameWidth(nameWidth);
            }
        }

        public class LogSelectEvent : UnityEvent<ChatElement>{}
    }
}
