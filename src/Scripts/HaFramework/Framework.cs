/*
 * Startup component kept across scene loads: on Awake it places the UIRoot prefab under itself,
 * then initialises storage and loads tables.
 */
namespace Ha
{
    using UnityEngine;

    /// <summary>
    /// 框架启动，跨场景保留
    /// </summary>
    public class Framework : SingletonMono<Framework>
    {
        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(this.gameObject);
            Asset.Instantiate(Asset.Load<GameObject>("UIRoot"), this.transform, false);

            StorageMgr.Ins.Init();
            TableMgr.LoadTables();
        }
    }
}
