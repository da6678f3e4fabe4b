/*
 * Lazily creates one persistent UI manager from a prefab and sorts UI into layers, each a
 * stretched RectTransform under one of three canvases and ordered by its enum value. Panels are
 * registered into layers, and the newest panel in the highest layer counts as frontmost. Each
 * LateUpdate drops destroyed panels, sends Escape to the frontmost panel that handles it, moves
 * focus to the frontmost active panel and updates the selection cursor. When a scene with a
 * non-negative build index unloads, every non-static layer and its panels are destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UGUI {
    public class CanvasManager : MonoBehaviour {

        public enum CanvasType {
            PreNGUICanvas,
            CameraCanvas,
            OverlayCanvas,
        }

        /// <summary>
        /// The integer value of each member sets both the drawing order (SortLayer puts higher
        /// values later among siblings) and the bit position read by SetLayerVisible(int, bool), so
        /// inserting a member shifts both.
        /// </summary>
        public enum Layer {
            TouchPanel,
            LifeBar,
            ConditionEffect,
            MainUI,
            SceneUI,
            Dialog,
            TutorialFinger,
            Notify,
            ConnectDialog,
            Fade,
            Overlay,
            Alert,
            PauseFilter,
            TapEffect,
            Debug,
        }
        /// <summary>
        /// A layer missing from this table cannot be created: CreateLayer returns null for it.
        /// </summary>
        private readonly Dictionary<Layer, LayerSetting> settingDict = new Dictionary<Layer, LayerSetting>{
            {Layer.TouchPanel,new LayerSetting(CanvasType.PreNGUICanvas,true)},
            {Layer.LifeBar,new LayerSetting(CanvasType.PreNGUICanvas,true)},
            {Layer.ConditionEffect,new LayerSetting(CanvasType.PreNGUICanvas,true)},
            {Layer.MainUI,new LayerSetting(CanvasType.CameraCanvas,true)},
            {Layer.SceneUI,new LayerSetting(CanvasType.CameraCanvas,false)},
            {Layer.Dialog,new LayerSetting(CanvasType.CameraCanvas,false)},
            {Layer.TutorialFinger,new LayerSetting(CanvasType.CameraCanvas,false)},
            {Layer.Notify,new LayerSetting(CanvasType.CameraCanvas,true)},
            {Layer.ConnectDialog,new LayerSetting(CanvasType.OverlayCanvas,true)},
            {Layer.Fade,new LayerSetting(CanvasType.OverlayCanvas,true)},
            {Layer.Overlay,new LayerSetting(CanvasType.OverlayCanvas,true)},
            {Layer.Alert,new LayerSetting(CanvasType.OverlayCanvas,true)},
            {Layer.PauseFilter,new LayerSetting(CanvasType.OverlayCanvas,true)},
            {Layer.TapEffect,new LayerSetting(CanvasType.OverlayCanvas,true)},
            {Layer.Debug,new LayerSetting(CanvasType.OverlayCanvas,true)},
        };


        private class LayerSetting {
            public readonly CanvasType canvas;
            /// <summary>
            /// When true the layer survives Reset; here only SceneUI, Dialog and TutorialFinger are
            /// false.
            /// </summary>
            public readonly bool isStatic;
            public LayerSetting(CanvasType canvas, bool isStatic) {
                this.canvas = canvas;
                this.isStatic = isStatic;
            }
        }

        /// <summary>
        /// panelList keeps registration order, and the last entry is treated as the front panel for
        /// focus and the back key.
        /// </summary>
        private class LayerInfo {
            public readonly Layer layer;
            public readonly GameObject root;
            public readonly List<UIPanel> panelList;
            public readonly LayerSetting setting;

            public LayerInfo(Layer layer, GameObject root, LayerSetting setting) {
                this.layer = layer;
                this.root = root;
                this.setting = setting;
                this.panelList = new List<UIPanel>();
            }
        }

        private static CanvasManager _instance;
        /// <summary>
        /// The first access instantiates the prefab; _instance is assigned nowhere else.
        /// </summary>
        public static CanvasManager instance { get { return _instance ?? (_instance = Create()); } }

        private static CanvasManager Create() {
            // The prefab root must carry a CanvasManager, because GetComponent reads only that
            // object; DontDestroyOnLoad keeps it through scene loads.
            var prefab = Resources.Load<GameObject>("UGUI/UGUI");
            var obj = Instantiate<GameObject>(prefab);
            DontDestroyOnLoad(obj);
            return obj.GetComponent<CanvasManager>();
        }

        [SerializeField]
        private Canvas _preNGUICanvas;
        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private Canvas _overlayCanvas;
        [SerializeField]
        private Camera _uiCamera;
        [SerializeField]
        private EventSystem _eventSystem;
        private SelectCursor _cursor;

        private Canvas preNGUICanvas { get { return _preNGUICanvas; } }
        public Canvas canvas { get { return _canvas; } }
        private Canvas overlayCanvas { get { return _overlayCanvas; } }
        public Camera uiCamera { get { return _uiCamera; } }
        public EventSystem eventSystem { get { return _eventSystem; } }
        /// <summary>
        /// The cursor object is created on first use, which happens in UpdateCursor.
        /// </summary>
        private SelectCursor cursor { get { return ((_cursor) ?? (_cursor = SelectCursor.Create())); } }

        public Vector2 canvasSize { get { return canvas.RectTransform().sizeDelta; } }
        /// <summary>
        /// Only widths are compared: with a canvas width of 1280 and Screen.width of 1920,
        /// canvasToScreenScale is 1.5 and screenToCanvasScale is about 0.667.
        /// </summary>
        public float canvasToScreenScale { get { return Screen.width / canvasSize.x; } }
        public float screenToCanvasScale { get { return canvasSize.x / Screen.width; } }
        public float canvasToDeviceScreenScale { get { return ScreenResolution.DeviceScreenWidth / canvasSize.x; } }
        public float deviceScreenToCanvasScale { get { return canvasSize.x / ScreenResolution.DeviceScreenWidth; } }

        public UIPanel focusedUIPanel { get; private set; }

        /// <summary>
        /// Set by RegistPanel, and by ForceUpdateForwardPanel when a candidate is inactive or
        /// refuses focus, so the search runs again next frame.
        /// </summary>
        private bool requestCheckForwardPanel { get; set; }

        private List<LayerInfo> _layerList;
        private List<LayerInfo> layerList { get { return _layerList; } }

        public CanvasManager() {
            this._layerList = new List<LayerInfo>();
        }

        private void Awake() {
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        /// <summary>
        /// Pruning comes first so the later scans walk only live panels, and focus is settled
        /// before the cursor reads the event system selection.
        /// </summary>
        private void LateUpdate() {
            // 下層から死んでるパネル情報を取り除く
            UpdatePanel();
            // バックキー
            UpdateBackKey();
            // 最前面のパネルの更新
            UpdateForwardPanel();
            // カーソルの更新
            UpdateCursor();
        }

        public Transform GetLayer(Layer layer) {
            return GetLayerInternal(layer).root.transform;
        }

        /// <summary>
        /// Layers are built on first request from GetLayer, RegistPanel or UnregistPanel, then the
        /// list is re-sorted so sibling order matches the enum.
        /// </summary>
        private LayerInfo GetLayerInternal(Layer layer) {
            var existingLayer = layerList.Find(layerInfo=>layerInfo.layer==layer);
            if (existingLayer != null) {
                return existingLayer;
            }
            var targetLayer = CreateLayer(layer);
            if (targetLayer == null) {
                return null;
            }
            layerList.Add(targetLayer);
            SortLayer();
            return targetLayer;
        }

        private LayerInfo CreateLayer(Layer layer) {
            LayerSetting setting = null;
            if (!settingDict.TryGetValue(layer, out setting)) {
                return null;
            }
            // PreNGUICanvas is the fallback for any setting that is neither camera nor overlay.
            var parentCanvas = setting.canvas == CanvasType.CameraCanvas ? canvas :
                                setting.canvas == CanvasType.OverlayCanvas ? overlayCanvas : preNGUICanvas;

            var root = new GameObject(layer.ToString(), typeof(RectTransform));
            // The root takes the canvas's Unity layer so the same camera culling applies to it.
            root.layer = parentCanvas.gameObject.layer;
            var rectTrans = root.GetComponent<RectTransform>();
            rectTrans.SetParent(parentCanvas.transform, false);
            // Anchors 0 to 1 with a zero sizeDelta make the root fill its parent canvas.
            rectTrans.anchorMin = Vector2.zero;
            rectTrans.anchorMax = Vector2.one;
            rectTrans.sizeDelta = Vector2.zero;
            root.AddComponent<SafeRect>();
            return new LayerInfo(layer, root, setting);

        }

        private void SortLayer() {
            // For example [Dialog(5), MainUI(3)] sorts to [MainUI, Dialog], so Dialog draws later.
            // The list mixes all three canvases, so an index can exceed a canvas's child count,
            // but the relative order within each canvas still follows the enum.
            layerList.Sort((LayerInfo layerA, LayerInfo layerB) => { return (int)layerA.layer - (int)layerB.layer; });
            for (int i = 0; i < layerList.Count; ++i) {
                layerList[i].root.transform.SetSiblingIndex(i);
            }
        }

        public void DestroyLayer(params Layer[] layers) {
            foreach (var layer in layers) {
                // Destroying the root also destroys the panels under it; layers that were never
                // created are skipped.
                layerList.RemoveAll(info => {
                    if (info.layer == layer) {
                        Destroy(info.root);
                        return true;
                    }
                    return false;
                });
            }
        }

        public void SetLayerVisible(bool visible, params Layer[] layers) {
            for (int i = 0; i < layerList.Count; ++i) {
                if (Array.Exists(layers, item=>layerList[i].layer==item)) {
                    // Only layers that already exist are affected; hiding sets the CanvasGroup
                    // alpha to 0.
                    layerList[i].root.CanvasGroup().alpha = visible ? 1f : 0f;
                }
            }
        }

        public void SetLayerVisible(int bitMask, bool visible) {
            var list = new List<Layer>();
            foreach (var layer in Enum.GetValues(typeof(Layer))) {
                // Bit n selects the layer with value n: a mask of 32 selects Dialog (5), and 9
                // selects TouchPanel and MainUI.
                if ((bitMask & (1 << (int)layer)) != 0) {
                    list.Add((Layer)layer);
                }
            }
            SetLayerVisible(visible, list.ToArray());
        }

        public void RegistPanel(Layer layer, UIPanel panel) {
            var layerInfo = GetLayerInternal(layer);
            // worldPositionStays is false, so the panel keeps its local layout under the layer
            // root; being added last, it becomes the front candidate.
            panel.transform.SetParent(layerInfo.root.transform, false);
            layerInfo.panelList.Add(panel);
            requestCheckForwardPanel = true;
        }

        public void UnregistPanel(Layer layer, UIPanel panel) {
            // This also creates the layer if it does not exist yet, and it does not request a
            // focus check.
            var layerInfo = GetLayerInternal(layer);
            layerInfo.panelList.Remove(panel);
        }

        private void UpdateForwardPanel() {
            // A destroyed or inactive focused panel also triggers a new search.
            if (requestCheckForwardPanel || !this.IsPanelActive(this.focusedUIPanel)) {
                ForceUpdateForwardPanel();
            }
        }

        public void ForceUpdateForwardPanel() {
            requestCheckForwardPanel = false;
            // The scan runs from the highest layer and the newest panel down. The old panel loses
            // focus only after a new one accepts it, and if none accepts, focusedUIPanel stays as
            // it was.
            for (int i = layerList.Count - 1; i >= 0; --i) {
                var layerInfo = layerList[i];
                if (layerInfo.panelList.Count <= 0) {
                    continue;
                }
                for (int j = layerInfo.panelList.Count - 1; j >= 0; --j) {
                    var panel = layerInfo.panelList[j];
                    if (!panel) {
                        continue;
                    }
                    if (!this.IsPanelActive(panel)) {
                        requestCheckForwardPanel = true;
                        continue;
                    }
                    // Reaching the current focus ends the search, so panels below it are never
                    // offered focus.
                    if (panel == focusedUIPanel) {
                        return;
                    }
                    if (panel.SetFocus(true)) {
                        panel.SelectFirstObject();
                        if (focusedUIPanel) {
                            focusedUIPanel.SetFocus(false);
                        }
                        focusedUIPanel = panel;
                        return;
                    } else {
                        requestCheckForwardPanel = true;
                    }
                }
            }
        }

        private bool IsPanelActive(UIPanel panel) {
            // activeInHierarchy is false whenever a parent is disabled, so a panel inside a hidden
            // parent cannot take focus.
            if (!panel || !panel.gameObject.activeInHierarchy) {
                return false;
            }
            return true;
        }

        private void UpdatePanel() {
            for (int i = 0; i < layerList.Count; ++i) {
                if (layerList[i].panelList.Count > 0) {
                    // Unity's overloaded == also matches destroyed objects, so panels removed by
                    // Destroy drop out here.
                    layerList[i].panelList.RemoveAll(panel => panel == null);
                }
            }
        }

        /// <summary>
        /// Recomputes the safe area on the camera and overlay canvases, then on every SafeRect
        /// under them, including inactive ones.
        /// </summary>
        public void UpdateCanvasSize() {
            canvas.GetComponent<SafeRectCanvas>().Set();
            overlayCanvas.GetComponent<SafeRectCanvas>().Set();

            Array.ForEach(canvas.GetComponentsInChildren<SafeRect>(true), (com) => { com.Set(); });
            Array.ForEach(overlayCanvas.GetComponentsInChildren<SafeRect>(true), (com) => { com.Set(); });
        }

        private void OnSceneUnloaded(Scene loadedScene) {
            // Scenes with a negative build index, such as ones created at runtime, don't trigger
            // Reset.
            if (loadedScene.buildIndex >= 0) {
                Reset();
            }
        }

        public void Reset() {
            // Panels on the removed layers go with their roots; if one of them held focus, the
            // next LateUpdate sees it as inactive and searches again.
            layerList.RemoveAll(info => {
                if (!info.setting.isStatic) {
                    Destroy(info.root);
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// 表示優先度の一番高いパネルで受付
        /// </summary>
        private void UpdateBackKey() {
            // 接続ダイアログ表示中は無効
            if (Input.GetKeyUp(KeyCode.Escape) && !ConnectingDialogBase.Inst) {
                // GetKeyUp fires once when the key is released, so one press gives one
                // notification.
                NotifyBackKeyEvent();
            }
        }

        /// <summary>
        /// Uses the same top-down order as the focus search but ignores focus: each active panel is
        /// offered the key until one returns true.
        /// </summary>
        private void NotifyBackKeyEvent() {
            for (int i = layerList.Count - 1; i >= 0; --i) {
                for (int j = layerList[i].panelList.Count - 1; j >= 0; --j) {
                    var panel = layerList[i].panelList[j];
                    if (panel && panel.gameObject.activeInHierarchy && panel.OnBackKey()) {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// カーソルの位置更新
        /// </summary>
        private void UpdateCursor() {
            // While UIFocusManager reports focus or touch mode, the cursor is cleared and pad
            // selection is skipped.
            if (UIFocusManager.isFocus || UIFocusManager.touchMode) {
                cursor.SetTarget(null);
                return;
            }
            if (focusedUIPanel) {
                if (PadInput.GetButtonDown(PadInput.Axes.Cancel)) {
                    // Cancel moves the selection to the panel's cancel object.
                    focusedUIPanel.SelectCancelObject();
                } else if (!eventSystem.currentSelectedGameObject) {
                    // A lost selection comes back only when a pad is attached and a button has
                    // been released.
                    var active = (PadController.inst.PadAttached() && PadController.inst.isReleasedAnyButton());
                    if (active) {
                        focusedUIPanel.SelectFirstObject();
                    }
                }
            }
            // The cursor is retargeted only when the event system selection has changed.
            if (cursor.selectObject != eventSystem.currentSelectedGameObject) {
                cursor.SetTarget(eventSystem.currentSelectedGameObject);
            }
        }
    }
}
