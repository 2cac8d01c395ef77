// Stand-in for Android.OS: the main looper the phone pumps, Handler, Bundle and Build.
using System;
using System.Collections.Concurrent;

namespace Android.OS
{
    /// <summary>
    /// The main thread's message queue. Every main-thread callback is posted here; the phone
    /// runs them one by one with <see cref="RunNext"/>.
    /// </summary>
    public class Looper
    {
        private readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();

        public static Looper MainLooper { get; } = new Looper();

        public int PendingCount => _queue.Count;

        public void Post(Action action)
        {
            _queue.Enqueue(action ?? throw new ArgumentNullException(nameof(action)));
        }

        internal void Clear()
        {
            while (_queue.TryDequeue(out _))
            {
            }
        }

        /// <summary>Runs one queued action on the caller's thread; false when the queue is empty.</summary>
        public bool RunNext()
        {
            if (!_queue.TryDequeue(out var action))
            {
                return false;
            }

            action();
            return true;
        }
    }

    public class Handler
    {
        private readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper;
        }

        public bool Post(Action action)
        {
            _looper.Post(action);
            return true;
        }
    }

    public class Bundle
    {
    }

    public enum BuildVersionCodes
    {
        M = 23,
        O = 26,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The phone is an Android 13 device.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}
