// Stand-in for the UnityAsync library: awaiting game time on the frame thread.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityAsync
{
    public static class Await
    {
        public static SecondsAwaitable Seconds(float seconds) => new SecondsAwaitable(seconds, null);
    }

    /// <summary>Resumes after that many seconds of game time, and never when its owner was destroyed meanwhile.</summary>
    public readonly struct SecondsAwaitable
    {
        readonly float seconds;
        readonly Object owner;

        internal SecondsAwaitable(float seconds, Object owner) { this.seconds = seconds; this.owner = owner; }

        public SecondsAwaitable ConfigureAwait(Object owner) => new SecondsAwaitable(seconds, owner);

        public TaskAwaiter GetAwaiter() => PlayerLoop.Delay(seconds, owner).GetAwaiter();
    }
}
