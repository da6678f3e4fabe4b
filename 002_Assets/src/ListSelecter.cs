/*
 * Tracks two lists of T, an available list and a selected list, and moves items between them with
 * an optional cap on the selected count. The array properties return copies made by ToArray, so
 * edits to them do not reach the internal lists. The callback overloads run the plain move and
 * then pass the result and fresh snapshots of both lists.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// リスト追加リスト削除処理,追加最大数制御クラス
/// </summary>
public class ListSelecter<T>
{
    private List<T> m_list_datas = new List<T>();
    private List<T> m_select_datas = new List<T>();
    /// <summary>
    /// Any negative value means no cap.
    /// </summary>
    private int m_max_select_amount = -1; // -1の場合上限なし

    public T[] list_datas
    {
        get { return this.m_list_datas.ToArray(); }
        set
        {
            this.m_list_datas.Clear();
            this.m_list_datas.AddRange(value);
        }
    }

    public T[] select_datas
    {
        get { return this.m_select_datas.ToArray(); }
    }

    public int max_select_amount
    {
        get { return this.m_max_select_amount; }
        set { this.m_max_select_amount = value; }
    }

    /// <summary>
    /// リスト取得
    /// </summary>
    /// <param name="list_datas">左リストデータ配列</param>
    /// <param name="select_datas">右リストデータ配列</param>
    public void SetListSelect(T[] list_datas, T[] select_datas)
    {
        // Replaces both lists wholesale and does not check max_select_amount, so a selection
        // larger than the cap is kept.
        this.m_list_datas.Clear();
        this.m_list_datas.AddRange(list_datas);

        this.m_select_datas.Clear();
        this.m_select_datas.AddRange(select_datas);
    }

    /// <summary>
    /// 右への追加
    /// </summary>
    /// <param name="data">追加先リストへ追加するデータ</param>
    /// <returns>結果　false = 追加できない状態</returns>
    public bool AddSelect(T data)
    {
        // Example: with a cap of 3 and 3 already selected the add is refused; with -1 it never is.
        if (this.m_select_datas.Count >= this.m_max_select_amount && this.m_max_select_amount >= 0) return false;

        this.m_select_datas.Add(data);
        // List.Remove drops only the first equal item and does nothing if the item is absent.
        this.m_list_datas.Remove(data);

        return true;
    }

    /// <summary>
    /// 右への追加　追加処理結果出力付き
    /// </summary>
    /// <param name="data">追加先リストへ追加するデータ</param>
    /// <param name="dst">処理結果　bool左リスト右リスト</param>
    public void AddSelect(T data, Action<bool, T[], T[]> dst)
    {
        bool result = AddSelect(data);
        // The arrays reflect the state after the attempt, so a rejected add still reports the
        // unchanged lists.
        if (dst != null) dst(result, list_datas, select_datas);
    }

    /// <summary>
    /// 右からの削除
    /// </summary>
    /// <param name="data">元リストへ戻す対象</param>
    /// <returns>結果　false = 戻し対象が無効</returns>
    public bool RemoveSelect(T data)
    {
        // remove同様_list_datesが空でも削除処理をそのまま成功扱いにする
        if (this.m_select_datas.Count < 0) return false;

        this.m_select_datas.Remove(data);
        // The returned item is appended to the end of the available list, so its order follows
        // return order rather than the original order.
        this.m_list_datas.Add(data);

        return true;
    }

    /// <summary>
    /// 右からの削除　処理結果表示付き
    /// </summary>
    /// <param name="data">元リストへ戻す対象</param>
    /// <param name="dst">処理結果　bool左リスト右リスト</param>
    public void RemoveSelect(T data, Action<bool, T[], T[]> dst)
    {
        bool result = RemoveSelect(data);
        if (dst != null) dst(result, list_datas, select_datas);
    }

    /// <summary>
    /// 全てリセット
    /// </summary>
    public void ClearAll()
    {
        this.m_list_datas.Clear();
        this.m_select_datas.Clear();
    }
}
