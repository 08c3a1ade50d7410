// Stand-in for UniRx.Subject<T>: OnNext passes the value to every current subscriber;
// Subscribe returns a handle whose Dispose unsubscribes.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public void OnNext(T value)
        {
            foreach (var observer in observers.ToArray()) observer.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return new ActionDisposable(() => observers.Remove(observer));
        }
    }
}
