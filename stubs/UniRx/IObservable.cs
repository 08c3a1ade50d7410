// Stand-in for UniRx's IObservable<T> and IObserver<T>: UniRx's own pair, so that
// `IObservable<bool>` in a file that uses only UniRx names these. Only OnNext is ever sent.
using System;

namespace UniRx
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }

    public interface IObserver<T>
    {
        void OnNext(T value);
    }
}
