// The Unity player's part: the main thread's context, the first scene's one object, the frame loop, then quit.
using System;
using System.Threading;
using System.Threading.Tasks;
using Ha;
using UnityEngine;

SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);
new GameObject("Framework").AddComponent<Framework>();

var input = Task.Run(Console.ReadLine);
while (!input.IsCompleted)
{
    EngineLoop.Step(1 / 60f);
    Thread.Sleep(16);
}
Application.Quit();
