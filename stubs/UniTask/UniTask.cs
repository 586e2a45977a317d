// Replacement of UniTask (Cysharp.Threading.Tasks): task-like types over Task, and a Delay counted in the engine's game time.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly Task task;
        public UniTask(Task task) { this.task = task; }
        /// <summary>
        /// A default UniTask here has no task and throws on await, whereas in UniTask a default
        /// value counts as already completed; the same holds for UniTask&lt;T&gt; below, whose
        /// default gives default(T).
        /// </summary>
        public TaskAwaiter GetAwaiter() => this.task.GetAwaiter();

        /// <summary>Ends once the game's clock has run the given milliseconds, a frame at a time.</summary>
        public static async UniTask Delay(int millisecondsDelay)
        {
            float end = Time.time + millisecondsDelay / 1000f;
            while (Time.time < end) await Task.Yield();
        }
    }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> task;
        public UniTask(Task<T> task) { this.task = task; }
        public TaskAwaiter<T> GetAwaiter() => this.task.GetAwaiter();
    }

    [AsyncMethodBuilder(typeof(UniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid { }

    public struct UniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder builder;
        public static UniTaskMethodBuilder Create() => new UniTaskMethodBuilder { builder = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(this.builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => this.builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => this.builder.SetStateMachine(stateMachine);
        public void SetResult() => this.builder.SetResult();
        public void SetException(Exception exception) => this.builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => this.builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => this.builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct UniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> builder;
        public static UniTaskMethodBuilder<T> Create() => new UniTaskMethodBuilder<T> { builder = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(this.builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => this.builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => this.builder.SetStateMachine(stateMachine);
        public void SetResult(T result) => this.builder.SetResult(result);
        public void SetException(Exception exception) => this.builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => this.builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => this.builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    /// <summary>Fire and forget: an exception is logged, as UniTask does.</summary>
    public struct UniTaskVoidMethodBuilder
    {
        private AsyncVoidMethodBuilder builder;
        public static UniTaskVoidMethodBuilder Create() => new UniTaskVoidMethodBuilder { builder = AsyncVoidMethodBuilder.Create() };
        public UniTaskVoid Task => default;
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => this.builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => this.builder.SetStateMachine(stateMachine);
        public void SetResult() => this.builder.SetResult();
        public void SetException(Exception exception) => Debug.LogError(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => this.builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => this.builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
