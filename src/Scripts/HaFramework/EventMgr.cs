/*
 * Name-keyed event bus: each name holds one multicast delegate, On and Off add or remove handlers,
 * and Send invokes them with its arguments.
 */
namespace Ha
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 事件管理
    /// </summary>
    public class EventMgr : Entity
    {
        public static new EventMgr Ins => Singleton<EventMgr>.Ins;

        private Dictionary<string, Action<object[]>> dict = new Dictionary<string, Action<object[]>>();

        public void On(string name, Action<object[]> action)
        {
            this.dict.TryGetValue(name, out var actions);
            // For a new name, actions is null and null plus a delegate is that delegate alone;
            // adding the same handler twice makes it run twice per Send.
            this.dict[name] = actions + action;
        }

        public void Off(string name, Action<object[]> action)
        {
            if (this.dict.TryGetValue(name, out var actions))
            {
                // Removing the last handler leaves a null entry under the key, which Send's null
                // check handles.
                this.dict[name] = actions - action;
            }
        }

        public void Send(string name, params object[] args)
        {
            if (this.dict.TryGetValue(name, out var actions))
            {
                actions?.Invoke(args);
            }
        }
    }
}
