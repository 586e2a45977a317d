/*
 * Unloads unused Unity resources, waits frame by frame for that to finish, then forces a managed
 * garbage collection and sends a "GCEnd" event one frame later.
 */
using System.Collections;
using UnityEngine;

namespace Ha
{
    public class GCMgr : Entity
    {
        public static new GCMgr Ins => Singleton<GCMgr>.Ins;

        public void GC()
        {
            // The coroutine is passed by its method name.
            this.StopAndStartCor("WaitGC", null);
        }

        IEnumerator WaitGC()
        {
            AsyncOperation asyn = Resources.UnloadUnusedAssets();
            while (!asyn.isDone)
            {
                yield return null;
            }
            System.GC.Collect();
            yield return null;
            EventMgr.Ins.Send("GCEnd");
        }
    }
}
