// Stand-in for Cysharp's UniTask over System.Threading.Tasks: awaitable async return types whose
// continuations run inline on the thread that drives the frame loop (UnityEngine.EngineLoop).
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using YooAsset;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        internal readonly Task task;
        public UniTask(Task task) { this.task = task; }

        public static UniTask CompletedTask => new UniTask(Task.CompletedTask);

        /// <summary>
        /// Hands out the wrapped Task's awaiter, unlike UniTask, whose GetAwaiter returns its own
        /// UniTask.Awaiter struct.
        /// </summary>
        public TaskAwaiter GetAwaiter() => task.GetAwaiter();

        /// <summary>Resumes after the given number of frames.</summary>
        public static UniTask DelayFrame(int delayFrameCount)
        {
            // Takes only the frame count, unlike UniTask's DelayFrame, which also accepts a
            // player-loop timing and a cancellation token.
            var done = new TaskCompletionSource();
            EngineLoop.Later(delayFrameCount, () => done.SetResult());
            return new UniTask(done.Task);
        }

        /// <summary>Runs on without being awaited; an exception is logged.</summary>
        public void Forget() => task.ContinueWith(t => Debug.LogError(t.Exception.InnerException),
            TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);

        public UniTask AttachExternalCancellation(CancellationToken token) => new UniTask(task.WaitAsync(token));
    }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Task<T> task;
        public UniTask(Task<T> task) { this.task = task; }

        public TaskAwaiter<T> GetAwaiter() => task.GetAwaiter();
    }

    public struct UniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder _builder;

        public static UniTaskMethodBuilder Create() => new UniTaskMethodBuilder { _builder = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult() => _builder.SetResult();
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct UniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> _builder;

        public static UniTaskMethodBuilder<T> Create() => new UniTaskMethodBuilder<T> { _builder = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult(T result) => _builder.SetResult(result);
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public static class UniTaskExtensions
    {
        public static UniTask ToUniTask(this AsyncOperationBase operation) => new UniTask(operation.Task);

        public static TaskAwaiter GetAwaiter(this AsyncOperationBase operation) => operation.Task.GetAwaiter();

        /// <summary>
        /// Reads a token that this stub's MonoBehaviour cancels when destroyed; UniTask instead
        /// adds a destroy-trigger component to the object to supply one.
        /// </summary>
        public static CancellationToken GetCancellationTokenOnDestroy(this MonoBehaviour behaviour) =>
            behaviour.destroyCancellation.Token;
    }
}
