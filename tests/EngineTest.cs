using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Ha;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host's part: each test starts from an empty scene on the loop's context, with its own save folder.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly List<(string message, LogType type)> logs = new List<(string, LogType)>();

    protected EngineTest()
    {
        SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);
        EngineLoop.Clear();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Application.logMessageReceived += this.OnLog;
    }

    private void OnLog(string message, string stackTrace, LogType type) => this.logs.Add((message, type));

    public void Dispose()
    {
        Application.logMessageReceived -= this.OnLog;
        EngineLoop.Clear();
    }

    protected bool Logged(LogType type, string part) => this.logs.Exists(l => l.type == type && l.message.Contains(part));

    /// <summary>Starts the framework as the first scene does.</summary>
    protected static void StartFramework()
    {
        new GameObject("Framework").AddComponent<Framework>();
        Step();
    }

    protected static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++) EngineLoop.Step(0.1f);
    }

    /// <summary>Steps the loop until the condition holds; real time passes too, for Task.Delay and sockets.</summary>
    protected static void StepUntil(Func<bool> done)
    {
        for (var end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; Thread.Sleep(1)) Step();
        Assert.True(done());
    }

    protected static T Await<T>(Func<Task<T>> run)
    {
        var task = run();
        StepUntil(() => task.IsCompleted);
        return task.Result;
    }

    /// <summary>What a pointer click on the object does.</summary>
    protected static void Click(Component target) => Trigger.Get(target.gameObject).OnPointerClick(null);
}
