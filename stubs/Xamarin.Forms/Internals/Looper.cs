// Stand-in for the Android main looper that Xamarin.Forms runs on: one UI thread for timer ticks, await
// continuations and user input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Xamarin.Forms.Internals
{
    public sealed class Looper : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue =
            new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly List<Timer> _timers = new List<Timer>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private int _pendingOperations;

        public Looper()
        {
            Main = this;
        }

        public static Looper Main { get; private set; }

        /// <summary>Where the device shows alerts, opened URIs and prompts.</summary>
        public static Action<string> Output { get; set; } = Console.WriteLine;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref _pendingOperations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _pendingOperations);

        internal void AddTimer(TimeSpan interval, Func<bool> callback) =>
            _timers.Add(new Timer { Interval = interval, Due = _clock.Elapsed + interval, Callback = callback });

        /// <summary>
        /// Runs the UI thread for the given time; with untilIdle it returns as soon as nothing is queued and no
        /// async void handler is still running.
        /// </summary>
        public void Run(TimeSpan time, bool untilIdle)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                // Timers and posted work run only while Run executes, unlike the Android main
                // looper, which runs for the app's whole life.
                runUntil(_clock.Elapsed + time, untilIdle);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        private void runUntil(TimeSpan end, bool untilIdle)
        {
            while (true)
            {
                foreach (var timer in _timers.Where(x => x.Due <= _clock.Elapsed).ToList())
                {
                    timer.Due = _clock.Elapsed + timer.Interval;
                    run(() =>
                    {
                        if (!timer.Callback())
                        {
                            _timers.Remove(timer);
                        }
                    });
                }
                if (untilIdle && _queue.Count == 0 && _pendingOperations == 0 || _clock.Elapsed >= end)
                {
                    return;
                }
                var next = _timers.Select(x => x.Due).Append(end).Min();
                var wait = next - _clock.Elapsed;
                if (_queue.TryTake(out var item, wait > TimeSpan.Zero ? wait : TimeSpan.Zero))
                {
                    run(() => item.Callback(item.State));
                }
            }
        }

        private static void run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // A failing callback is only written to Output and the loop goes on, whereas on
                // Android an exception left unhandled on the main thread ends the app.
                Output("unhandled exception: " + e);
            }
        }

        private sealed class Timer
        {
            public TimeSpan Interval;
            public TimeSpan Due;
            public Func<bool> Callback;
        }
    }
}
