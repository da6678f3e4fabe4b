using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// 横方向にページ単位で止まる ScrollRect。ドラッグを離すと一番近いページに寄せる
    /// </summary>
    public class SnapScrollRect : ScrollRect, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// ページが変わった（前のページ, 今のページ）
        /// </summary>
        [Serializable]
        public class PageChangedEvent : UnityEvent<int, int> { }

        [SerializeField]
        private int _hPageNum = 1;

        // ページに寄せる時間
        [SerializeField]
        private float _snapTime = 0.25f;

        private PageChangedEvent _onPageChangedH = new PageChangedEvent();

        private Coroutine snapCoroutine;

        public PageChangedEvent onPageChangedH
        {
            get { return _onPageChangedH; }
        }

        /// <summary>
        /// 横のページ数
        /// </summary>
        public int hPageNum
        {
            get { return _hPageNum; }
            set { _hPageNum = Mathf.Max(1, value); }
        }

        /// <summary>
        /// 今の横のページ（-1: まだどのページも見せていない。最初の ScrollTo がそのページを通知する）
        /// </summary>
        public int hIndex { get; private set; } = -1;

        /// <summary>
        /// 右（次）のページへ寄せない
        /// </summary>
        public bool isBlockSnapRight { get; set; }

        /// <summary>
        /// 左（前）のページへ寄せない
        /// </summary>
        public bool isBlockSnapLeft { get; set; }

        /// <summary>
        /// ページへ寄せている途中か
        /// </summary>
        public bool animationing { get; private set; }

        /// <summary>
        /// ドラッグ中か
        /// </summary>
        public bool dragging { get; private set; }

        /// <summary>
        /// 指定ページへ移る（vPage は縦のページ。縦には寄せないので使わない）
        /// </summary>
        public void ScrollTo(int hPage, int vPage, bool useAnimation = true)
        {
            int prev = hIndex;
            hIndex = Mathf.Clamp(hPage, 0, hPageNum - 1);

            if (snapCoroutine != null)
            {
                StopCoroutine(snapCoroutine);
                snapCoroutine = null;
            }
            if (useAnimation && gameObject.activeInHierarchy)
            {
                snapCoroutine = StartCoroutine(SnapTask(PagePosition(hIndex)));
            }
            else
            {
                animationing = false;
                horizontalNormalizedPosition = PagePosition(hIndex);
            }

            if (prev != hIndex)
            {
                _onPageChangedH.Invoke(prev, hIndex);
            }
        }

        public void ScrollToImmediate(int hPage)
        {
            ScrollTo(hPage, 0, false);
        }

        public void ScrollToImmediate(int hPage, int vPage)
        {
            ScrollTo(hPage, vPage, false);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
            if (snapCoroutine != null)
            {
                StopCoroutine(snapCoroutine);
                snapCoroutine = null;
                animationing = false;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;

            // 一番近いページ（寄せられない向きなら今のページ）
            int page = (hPageNum > 1) ? Mathf.RoundToInt(horizontalNormalizedPosition * (hPageNum - 1)) : 0;
            if ((page > hIndex && isBlockSnapRight) || (page < hIndex && isBlockSnapLeft))
            {
                page = hIndex;
            }
            ScrollTo(page, 0);
        }

        private float PagePosition(int page)
        {
            return (hPageNum > 1) ? page / (float)(hPageNum - 1) : 0f;
        }

        private IEnumerator SnapTask(float target)
        {
            animationing = true;
            float start = horizontalNormalizedPosition;
            float time = 0f;
            while (time < _snapTime)
            {
                time += Time.deltaTime;
                horizontalNormalizedPosition = Mathf.Lerp(start, target, Mathf.Clamp01(time / _snapTime));
                yield return null;
            }
            horizontalNormalizedPosition = target;
            animationing = false;
            snapCoroutine = null;
        }
    }
}
