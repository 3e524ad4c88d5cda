// Stand-in for UniTask (no registry here serves it): Delay completes on the engine's frames once that much game
// time has passed, as its Update timing does.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming { Update }

    public readonly struct UniTask
    {
        readonly float due;

        UniTask(float due) => this.due = due;

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update)
            => new(Time.time + millisecondsDelay / 1000f);

        public Awaiter GetAwaiter() => new(due);

        public readonly struct Awaiter : INotifyCompletion
        {
            readonly float due;

            internal Awaiter(float due) => this.due = due;

            public bool IsCompleted => false;

            public void GetResult() { }

            public void OnCompleted(Action continuation) => Engine.timers.Add((due, continuation));
        }
    }
}
