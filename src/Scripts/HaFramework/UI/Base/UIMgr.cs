/*
 * Opens, tracks and closes UI screens by matching each UI class name to a UIType value, loading
 * each screen once and reusing it afterwards. A newly loaded screen is placed under the root for
 * its layer. Screens marked main go on a stack: opening one takes focus from the previous top, and
 * its close callback pops it and gives focus back to the one beneath. currMainUI follows the top
 * of that stack, or None when it is empty. Static helpers wrap Open for tip, confirm and input
 * dialogs, and conversion methods map points between the UI camera, the screen and the main
 * camera.
 */
namespace Ha
{
    using System.Collections;
    using System.Collections.Generic;
    using Cysharp.Threading.Tasks;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class UIMgr : SingletonMono<UIMgr>
    {
        public static async UniTask<UITip> UITip(string tip, bool error = false)
        {
            // Error tips are red and others white; the text and color become the tip's open
            // arguments.
            var color = error ? Color.red : Color.white;
            var ui = await UIMgr.Ins.Open<UITip>(tip, color);
            return ui;
        }

        public static async UniTask<UIConfirm> UIConfirm(string tip, System.Action callback)
        {
            var ui = await UIMgr.Ins.Open<UIConfirm>();
            ui.SetContent(tip, callback);
            return ui;
        }

        public static async UniTask<UIInput> UIInput(string title, string desc, string input = "", System.Action<bool, string> clickEvent = null)
        {
            var ui = await UIMgr.Ins.Open<UIInput>();
            ui.SetContent(title, desc, input, clickEvent);
            return ui;
        }

        [SerializeField]
        private Camera camera2D;
        public Camera Camera2D => this.camera2D;

        [SerializeField]
        private Transform layerMain;
        public Transform LayerMain => this.layerMain;

        [SerializeField]
        private Transform layarPops;
        public Transform LayerPops => this.layarPops;

        [SerializeField]
        private Transform layarMask;
        public Transform LayarMask => this.layarMask;

        [SerializeField]
        private UIType currMainUI;
        public UIType CurrUI
        {
            get => this.currMainUI;
            set => this.currMainUI = value;
        }

        /// <summary>
        /// Holds only main UIs, in opening order.
        /// </summary>
        private Stack<UIBase> stack = new Stack<UIBase>();

        /// <summary>
        /// Every loaded UI, open or closed, kept for reuse.
        /// </summary>
        private Dictionary<UIType, UIBase> dictOpened = new Dictionary<UIType, UIBase>();

        /// <summary>
        /// Types whose load is in progress; a second Open of the same type during loading returns
        /// null instead of loading it twice.
        /// </summary>
        private Dictionary<UIType, UIType> dictOpening = new Dictionary<UIType, UIType>();

        protected override void Awake()
        {
            base.Awake();

            this.layarMask.gameObject.SetActive(true);
        }

        protected override void Start()
        {
            base.Start();

            // Both masks are hidden in Start, after Awake has run.
            UIMask.Ins.Show(false);
            UIMaskControl.Ins.Show(false);

            EventMgr.Ins.On("ChangeScene", ChangeSceneHandle);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventMgr.Ins.Off("ChangeScene", ChangeSceneHandle);
        }

        public void ChangeSceneHandle(object[] args)
        {
            this.RefreshUrpCamera();
        }

        public void RefreshUrpCamera()
        {
        }

        private IEnumerator RefreshCameraCor()
        {
            yield return new WaitForSeconds(0.1f);
        }

        #region 静态

        /// <summary>
        /// 获取UI
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetUI<T>() where T : UIBase
        {
            string uiName = typeof(T).Name;
            // Enum.Parse throws when the class name has no matching UIType value.
            UIType uiType = (UIType)System.Enum.Parse(typeof(UIType), uiName);

            if (this.dictOpened.ContainsKey(uiType))
            {
                return this.dictOpened[uiType] as T;
            }

            return default(T);
        }

        public async UniTask<T> Open<T>(params object[] args) where T : UIBase
        {
            string uiName = typeof(T).Name;
            UIType tType = (UIType)System.Enum.Parse(typeof(UIType), uiName);
            Log.Info($"Open ui = {tType}", false);

            // Opening the type that is already the top main UI returns the existing instance
            // without reopening it.
            if (this.currMainUI == tType)
            {
                return this.dictOpened[tType] as T;
            }

            if (this.dictOpening.ContainsKey(tType))
            {
                return default(T);
            }

            T ui = default(T);
            if (this.dictOpened.ContainsKey(tType))
            {
                ui = this.dictOpened[tType] as T;
            }
            else
            {
                this.dictOpening.Add(tType, tType);

                ui = await Tool.CreateObjGetCom<T>(uiName);

                // If play mode ended during the load, the new object is destroyed and null is
                // returned.
                if (!Application.isPlaying)
                {
                    UnityEngine.Object.DestroyImmediate(ui.gameObject);
                    return default(T);
                }

                this.dictOpening.Remove(tType);
                this.dictOpened.Add(tType, ui);

                Transform uiRoot = this.GetLayerRoot(ui.Layer);
                ToolThis.SetParentReset(ui.transform, uiRoot);
            }

            // Push only acts on main UIs, so popups are opened without touching the stack.
            this.Push(ui);
            ui.Open(args);
            return ui;
        }

        public void Close(UIType type)
        {
            if (this.dictOpened.ContainsKey(type))
            {
                var ui = this.dictOpened[type];
                // Closing a type that was never loaded or is already closed does nothing.
                if (ui.IsOpen)
                {
                    ui.Close();
                }
            }
        }

        public void CloseAll(bool containPop = true)
        {
            // The loop ends only when each close reaches Pop, set as the closeEvent in Push,
            // moving currMainUI down the stack until None.
            while (this.currMainUI != UIType.None)
            {
                this.Close(this.currMainUI);
            }

            if (containPop)
            {
                // Then every open non-main UI is closed.
                foreach (var ui in this.dictOpened.Values)
                {
                    if (ui.IsMain)
                        continue;

                    if (ui.IsOpen)
                    {
                        ui.Close();
                    }
                }
            }
        }

        #endregion


        #region Stack

        private void Push(UIBase ui)
        {
            if (!ui.IsMain) return;

            this.currMainUI = ui.Type;

            if (this.stack.Count > 0)
            {
                var currUI = this.stack.Peek();
                // The previous top loses focus before the new UI goes on top.
                currUI.FocusOut();
            }

            this.stack.Push(ui);
            ui.closeEvent = Pop;
        }

        private void Pop(UIType type)
        {
            // The top entry is popped; currMainUI becomes the type of the new top, or None when
            // the stack is empty.
            this.currMainUI = UIType.None;

            this.stack.Pop();
            if (this.stack.Count > 0)
            {
                var currUI = this.stack.Peek();
                currUI.FocusIn();

                this.currMainUI = currUI.Type;
            }
        }

        private Transform GetLayerRoot(UILayer layer)
        {
            if (layer == UILayer.Main)
            {
                return this.layerMain;
            }
            else if (layer == UILayer.Pops)
            {
                return this.layarPops;
            }

            // Main and Pops map to their roots; any other layer goes under the mask root.
            return this.layarMask;
        }
        #endregion

        #region 转换,判断

        public Vector3 ConvertPos2To3(Vector3 pos2)
        {
            // UI world point to screen through the UI camera, then to the world through the main
            // camera.
            var screenPos = this.camera2D.WorldToScreenPoint(pos2);
            return ConvertScreen2World(screenPos);
        }

        public Vector3 ConvertPos3To2(Vector3 pos3)
        {
            var screenPos = Camera.main.WorldToScreenPoint(pos3);
            return ConvertScreen2UI(screenPos);
        }

        public Vector3 ConvertScreen2World(Vector3 posScreen)
        {
            var pos3D = Camera.main.ScreenToWorldPoint(posScreen);
            return pos3D;
        }

        public Vector3 ConvertScreen2UI(Vector3 posScreen)
        {
            var pos2D = this.camera2D.ScreenToWorldPoint(posScreen);
            // z is zeroed so the result lies on the UI plane.
            pos2D.z = 0;
            return pos2D;
        }

        public bool IsPointerOverUIObject(int fingerID = 0)
        {
            return EventSystem.current.IsPointerOverGameObject(fingerID);
        }

        /// <summary>
        /// 判断可不可以拖拽或滑动摄像机
        /// </summary>
        /// <param name="screenPosition"></param>
        /// <param name="results"></param>
        /// <returns></returns>
        public bool IsPointerOverUIObject(Vector2 screenPosition, List<RaycastResult> results)
        {
            var eventData = new PointerEventData(EventSystem.current);
            eventData.position = screenPosition;
            // Hits are written into the caller's list; any hit counts as over UI.
            EventSystem.current.RaycastAll(eventData, results);
            return results.Count > 0;
        }
        #endregion
    }

    [System.Serializable]
    public class UISetting
    {
        /// <summary>
        /// Screens get a mask unless they turn it off; closing by mask click is off unless set.
        /// </summary>
        public bool needMask = true;

        public bool needMaskClose;

        public Button buttonClose;
    }
}
