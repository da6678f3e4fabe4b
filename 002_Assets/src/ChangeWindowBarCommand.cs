/*
 * Bar command that swaps windows: Execute destroys the held window object and asks the factory to
 * create the window with the stored type id. Fields can come from either constructor or from the
 * write-only properties, in any mix.
 */
using UnityEngine;

/// <summary>
/// 引数で指定したウィンドウに切り替えるクラス
/// </summary>
public class ChangeWindowBarCommand : IBarCommand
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

    /// <summary>
    /// Leaves every field unset, so the properties must supply at least the factory before Execute
    /// runs.
    /// </summary>
    public ChangeWindowBarCommand()
    {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="window_object"></param>
    /// <param name="next_window_type"></param>
    public ChangeWindowBarCommand(GameObject window_object, int next_window_type)
    {
        this.m_window_object = window_object;
        this.m_next_window_type = next_window_type;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="window_object"></param>
    /// <param name="next_window_type"></param>
    /// <param name="window_factory"></param>
    public ChangeWindowBarCommand(GameObject window_object, int next_window_type, IWindowFactory window_factory)
    {
        this.m_window_object = window_object;
        this.m_window_factory = window_factory;
        this.m_next_window_type = next_window_type;
    }

    /// <summary>
    /// Object.Destroy is deferred to the end of the frame, so the old window still exists while the
    /// new one is being created. The bar argument is not used.
    /// </summary>
    public virtual void Execute(BarBase bar)
    {
        //現在のウィンドウを破棄
        Object.Destroy(m_window_object);

        //指定ウィンドウ生成
        m_window_factory.CreateWindow(m_next_window_type);
    }
}
