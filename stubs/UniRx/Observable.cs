// Stand-in for UniRx's Observable (Timer, Interval, Where), ObservableExtensions.Subscribe(Action)
// and DisposableExtensions.AddTo(Component). Timers run on the engine's scaled frame time, driven
// by a hidden "UniRx" object (as UniRx's MainThreadDispatcher); AddTo ends the subscription when
// the component's GameObject is destroyed (as UniRx's destroy trigger does).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Sends 0 once, dueTime after the subscription.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) { return new TimerObservable(dueTime, null); }

        /// <summary>Sends 0, 1, 2... every period after the subscription.</summary>
        public static IObservable<long> Interval(TimeSpan period) { return new TimerObservable(period, period); }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new WhereObservable<T>(source, predicate);
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new ActionObserver<T>(onNext));
        }
    }

    public static class DisposableExtensions
    {
        /// <summary>
        /// A null or destroyed component throws here when its gameObject is read, whereas UniRx's
        /// AddTo disposes the subscription at once in that case.
        /// </summary>
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            FrameDriver.Instance.Bind(disposable, gameObjectComponent.gameObject);
            return disposable;
        }
    }

    class ActionObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;

        public ActionObserver(Action<T> onNext) { this.onNext = onNext; }

        public void OnNext(T value) { onNext(value); }
    }

    class ActionDisposable : IDisposable
    {
        Action dispose;

        public ActionDisposable(Action dispose) { this.dispose = dispose; }

        public void Dispose()
        {
            var d = dispose;
            dispose = null;
            if (d != null) d();
        }
    }

    class WhereObservable<T> : IObservable<T>
    {
        readonly IObservable<T> source;
        readonly Func<T, bool> predicate;

        public WhereObservable(IObservable<T> source, Func<T, bool> predicate)
        {
            this.source = source;
            this.predicate = predicate;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return source.Subscribe(new ActionObserver<T>(x => { if (predicate(x)) observer.OnNext(x); }));
        }
    }

    class TimerObservable : IObservable<long>
    {
        readonly float dueTime;
        readonly float? period;

        public TimerObservable(TimeSpan dueTime, TimeSpan? period)
        {
            this.dueTime = (float)dueTime.TotalSeconds;
            this.period = period.HasValue ? (float)period.Value.TotalSeconds : (float?)null;
        }

        public IDisposable Subscribe(IObserver<long> observer)
        {
            var timer = new FrameDriver.Timer { due = Time.time + dueTime, period = period, observer = observer };
            FrameDriver.Instance.Add(timer);
            return timer;
        }
    }

    /// <summary>The every-frame driver: fires due timers and ends subscriptions bound to destroyed
    /// objects. Made on first use and again after the engine's Reset destroyed it.</summary>
    class FrameDriver : MonoBehaviour
    {
        internal class Timer : IDisposable
        {
            public float due;
            public float? period;
            public IObserver<long> observer;
            public long count;
            public FrameDriver owner;

            public void Dispose() { owner.timers.Remove(this); }
        }

        static FrameDriver driver;

        readonly List<Timer> timers = new List<Timer>();
        readonly List<KeyValuePair<IDisposable, GameObject>> bindings = new List<KeyValuePair<IDisposable, GameObject>>();

        internal static FrameDriver Instance
        {
            get
            {
                // The engine's Reset marks only the GameObject destroyed.
                if (driver == null || driver.gameObject == null)
                {
                    var go = new GameObject("UniRx");
                    DontDestroyOnLoad(go);
                    driver = go.AddComponent<FrameDriver>();
                }
                return driver;
            }
        }

        internal void Add(Timer timer)
        {
            timer.owner = this;
            timers.Add(timer);
        }

        internal void Bind(IDisposable disposable, GameObject go)
        {
            bindings.Add(new KeyValuePair<IDisposable, GameObject>(disposable, go));
        }

        void Update()
        {
            // A bound subscription ends at this driver's next Update after its object is gone, not
            // inside the object's OnDestroy as with UniRx's destroy trigger.
            foreach (var binding in bindings.Where(b => b.Value == null).ToList())
            {
                bindings.Remove(binding);
                binding.Key.Dispose();
            }
            foreach (var timer in timers.ToList())
            {
                if (!timers.Contains(timer) || Time.time < timer.due) continue;
                if (timer.period.HasValue) timer.due += timer.period.Value;
                else timers.Remove(timer);
                try
                {
                    timer.observer.OnNext(timer.count++);
                }
                catch (Exception e)
                {
                    // As UniRx: the failing subscription ends and the error is logged.
                    timers.Remove(timer);
                    Debug.LogException(e);
                }
            }
        }
    }
}
