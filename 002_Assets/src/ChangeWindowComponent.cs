/*
 * Button component that closes the current window and opens another by id through a window
 * factory. Set or the write-only properties must supply the targets before Execute.
 */
using UnityEngine;

/// <summary>
/// 引数で指定したウィンドウに切り替えるクラス
/// </summary>
public class ChangeWindowComponent : ButtonCommandComponent
{
    /// <summary>
    /// 切り替える時に一緒に破棄するウィンドウオブジェクト
    /// </summary>
    private GameObject m_window_object;

    /// <summary>
    /// ウィンドウ生成用のファクトリ
    /// </summary>
    private IWindowFactory m_window_factory;

    /// <summary>
    /// 切り替え先のウィンドウID
    /// </summary>
    private int m_next_window_type;

    public GameObject window_object
    {
        set { m_window_object = value; }
    }

    public IWindowFactory window_factory
    {
        set { m_window_factory = value; }
    }

    public int next_window_type
    {
        set { m_next_window_type = value; }
    }

    //--------------------------------------------------------------------------
    #region public methods
    public void Set(GameObject window_object, int next_window_type)
    {
        this.m_window_object = window_object;
        this.m_next_window_type = next_window_type;
    }

    /// <summary>
    /// This overload also stores the factory; the two-argument Set leaves any earlier factory in
    /// place.
    /// </summary>
    public void Set(GameObject window_object, int next_window_type,IWindowFactory factory)
    {
        this.m_window_object = window_object;
        this.m_next_window_type = next_window_type;
        this.m_window_factory = factory;
    }
    #endregion

    //---------------------------------------------------------------------------
    #region ICommand
    public override void Execute()
    {
        // Unity's null check treats a destroyed object as null, so after the first Execute
        // destroys the window, later calls do nothing.
        if (this.m_window_object != null)
        {
            //現在のウィンドウを破棄
            DestroyImmediate(this.m_window_object);

            //指定ウィンドウ生成
            if (m_window_factory != null)
            {
                // DestroyImmediate has already removed the old window here, so without a factory
                // the window is just closed and nothing replaces it.
                this.m_window_factory.CreateWindow(this.m_next_window_type);
            }
        }
    }
    #endregion
}
