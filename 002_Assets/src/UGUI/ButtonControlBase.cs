/*
 * A generic base for button components that uses a self-referencing type parameter, so click
 * listeners receive the concrete subclass. Awake hooks the serialized Button's click to OnClick,
 * which raises onClick with this instance cast to T. A subclass that overrides Awake without
 * calling base.Awake never gets the button hooked up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


namespace UGUI
{
    /// <summary>
    /// ボタンコントロール用Baseクラス
    /// </summary>
    /// <typeparam name="T">継承クラス</typeparam>
    public abstract class ButtonControlBase<T> : MonoBehaviour where T : ButtonControlBase<T>
    {
        /// <summary>
        /// OnClick イベント
        /// </summary>
        public class ClickEvent : UnityEvent<T> { }

        [SerializeField]
        private Button _button;

        /// <summary>
        /// Created at field initialisation, so listeners can subscribe before Awake runs.
        /// </summary>
        private ClickEvent _onClick = new ClickEvent();

        //-------------------------------------------------------------
        // Properties

        /// <summary>
        /// ボタン状態取得
        /// </summary>
        public virtual Button button { get { return _button; } }

        /// <summary>
        /// OnClick イベント
        /// </summary>
        public virtual ClickEvent onClick { get { return _onClick; } }

        //-------------------------------------------------------------
        // Unity Methods

        protected virtual void Awake()
        {
            button.onClick.AddListener(OnClick);
        }

        protected virtual void OnClick()
        {
            onClick.Invoke((T)this);
        }
    }
}
