// Stands in for UniRx (Reactive Extensions for Unity): ReactiveProperty, which tells its
// subscribers its value when they subscribe and whenever the value changes, and the Do and
// Subscribe operators.
using System;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// Unlike UniRx's ReactiveProperty, this one has no Dispose, so its subscribers never receive
    /// OnCompleted.
    /// </summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        private T m_value;
        private readonly List<IObserver<T>> m_observers = new List<IObserver<T>>();

        public ReactiveProperty()
        {
        }

        public ReactiveProperty(T initialValue)
        {
            m_value = initialValue;
        }

        public T Value
        {
            get { return m_value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(m_value, value))
                {
                    return;
                }
                m_value = value;
                foreach (IObserver<T> observer in m_observers.ToArray())
                {
                    observer.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            m_observers.Add(observer);
            observer.OnNext(m_value);
            return new Subscription(() => m_observers.Remove(observer));
        }
    }

    public static class Observable
    {
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
        {
            return new DoObservable<T>(source, onNext);
        }

        private class DoObservable<T> : IObservable<T>
        {
            private readonly IObservable<T> m_source;
            private readonly Action<T> m_onNext;

            public DoObservable(IObservable<T> source, Action<T> onNext)
            {
                m_source = source;
                m_onNext = onNext;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                // An exception thrown by onNext escapes to the caller here, while UniRx's Do
                // passes it to the observer's OnError instead.
                return m_source.Subscribe(new Observer<T>(value =>
                {
                    m_onNext(value);
                    observer.OnNext(value);
                }, observer.OnError, observer.OnCompleted));
            }
        }
    }

    public static class ObservableExtensions
    {
        // Values are dropped; an error is thrown on.
        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(new Observer<T>(value => { }, error => { throw error; }, () => { }));
        }
    }

    internal class Observer<T> : IObserver<T>
    {
        private readonly Action<T> m_onNext;
        private readonly Action<Exception> m_onError;
        private readonly Action m_onCompleted;

        public Observer(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            m_onNext = onNext;
            m_onError = onError;
            m_onCompleted = onCompleted;
        }

        public void OnNext(T value)
        {
            m_onNext(value);
        }

        public void OnError(Exception error)
        {
            m_onError(error);
        }

        public void OnCompleted()
        {
            m_onCompleted();
        }
    }

    internal class Subscription : IDisposable
    {
        private Action m_dispose;

        public Subscription(Action dispose)
        {
            m_dispose = dispose;
        }

        public void Dispose()
        {
            if (m_dispose != null)
            {
                m_dispose();
                m_dispose = null;
            }
        }
    }
}
