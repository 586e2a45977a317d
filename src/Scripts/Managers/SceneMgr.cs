/*
 * Tracks the active scene and changes scenes either directly or through an intermediate Load scene
 * that frees memory before the real target loads. LoadGC stores the target and opens the Load
 * scene. The sceneLoaded callback then updates currScene, broadcasts ChangeScene and starts
 * GCMgr's collection. The GCEnd event leads to LoadGCEnd, which loads the stored target
 * asynchronously and shows progress on UIMaskControl. isLoading and nextScene are shared across
 * these steps and are cleared only when that load finishes.
 */
using Cysharp.Threading.Tasks;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Ha
{
    public class SceneMgr : Entity
    {
        public static new SceneMgr Ins => Singleton<SceneMgr>.Ins;

        /// <summary>
        /// 正在加载场景
        /// </summary>
        [SerializeField] private bool isLoading;

        /// <summary>
        /// 正在加载场景
        /// </summary>
        public bool IsLoading => isLoading;

        /// <summary>
        /// 当前场景
        /// </summary>
        [SerializeField] private Scene currScene;

        /// <summary>
        /// 当前场景
        /// </summary>
        public Scene CurrScene => currScene;

        /// <summary>
        /// 下一个场景
        /// </summary>
        [SerializeField] private string nextScene;

        protected override void Awake()
        {
            base.Awake();
            // Subscribed in Awake and removed in OnDestroy, so a destroyed manager receives
            // neither scene-loaded nor GCEnd callbacks.
            SceneManager.sceneLoaded += ExecuteWhenLoaded;
            EventMgr.Ins.On("GCEnd", GCEndHandle);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneManager.sceneLoaded -= ExecuteWhenLoaded;
            EventMgr.Ins.Off("GCEnd", GCEndHandle);
        }

        void ExecuteWhenLoaded(Scene scene, LoadSceneMode sceneModel)
        {
            currScene = scene;
            Log.Info("========== Change scene to " + currScene.name + " ==========");
            EventMgr.Ins.Send("ChangeScene", currScene);
            // Collection starts only when the Load scene arrives during a LoadGC sequence; opening
            // the Load scene any other way does not trigger it.
            if (isLoading && scene.name == ConstScene.Load.ToString())
            {
                GCMgr.Ins.GC();
            }
        }

        /// <summary>
        /// 通过直接加载场景的方式加载场景
        /// </summary>
        /// <param name="sceneName">目标场景名字</param>
        public void Load(string sceneName)
        {
            // Direct loads are ignored while a LoadGC sequence is running, so they cannot replace
            // the Load scene or the pending target.
            if (isLoading)
            {
                return;
            }

            SceneManager.LoadScene(sceneName);
        }

        public async UniTaskVoid LoadSync(string sceneName)
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
            while (!async.isDone)
            {
                UIMaskControl.Ins.SetProgress(async.progress);
                await Task.Delay(1);
            }

            UIMaskControl.Ins.SetProgress(async.progress);
            // Keeps the final progress value on the mask for 600 ms before hiding it.
            await UniTask.Delay(600); //进度条最后走0.6秒
            UIMaskControl.Ins.Show(false);
            isLoading = false;
            nextScene = "";
        }

        /// <summary>
        /// 加载场景（分步回收资源，释放内存之后直接加载场景）（卡顿：有一个加载场景）
        /// </summary>
        public void LoadGC(string sceneName)
        {
            if (isLoading)
            {
                return;
            }

            isLoading = true;
            nextScene = sceneName;
            UIMaskControl.Ins.SetProgress(0);
            //加载一个场景
            SceneManager.LoadScene(ConstScene.Load.ToString());
        }

        void GCEndHandle(object[] args)
        {
            if (isLoading && currScene.name == ConstScene.Load.ToString())
            {
                LoadGCEnd();
            }
        }

        //GC完毕之后
        public void LoadGCEnd()
        {
            LoadSync(nextScene);
        }
    }
}
