// Stand-in for the RSG promise library (RSG.Promise is not served): promises that settle once; a callback added
// to a settled promise runs at once, and an exception thrown in a callback rejects the promise that Then gave.
using System;
using System.Collections.Generic;

namespace RSG
{
    /// <summary>
    /// Promises settle once: callbacks added before Resolve or Reject run then, in order, and later
    /// ones run at once; Then and Catch return a new promise, which is rejected if the callback
    /// throws.
    /// </summary>
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    public class Promise<T> : IPromise<T>
    {
        readonly List<Action> callbacks = new List<Action>();
        bool settled;
        T value;
        Exception error;

        public void Resolve(T value)
        {
            this.value = value;
            Settle(null);
        }

        public void Reject(Exception exception) => Settle(exception ?? throw new ArgumentNullException(nameof(exception)));

        void Settle(Exception exception)
        {
            // Settling twice throws InvalidOperationException here; RSG throws its own
            // PromiseStateException.
            if (settled) throw new InvalidOperationException("The promise is already settled");
            settled = true;
            error = exception;
            callbacks.ForEach(c => c());
            callbacks.Clear();
        }

        internal IPromise Chain(Action<T> onResolved, Action<Exception> onRejected)
        {
            var next = new Promise();
            void Run()
            {
                try
                {
                    if (error == null) onResolved?.Invoke(value);
                    else if (onRejected != null) onRejected(error);
                    else { next.Reject(error); return; }
                }
                catch (Exception e) { next.Reject(e); return; }
                next.Resolve();
            }
            if (settled) Run();
            else callbacks.Add(Run);
            return next;
        }

        public IPromise Then(Action<T> onResolved) => Chain(onResolved, null);
        public IPromise Catch(Action<Exception> onRejected) => Chain(null, onRejected);
    }

    public class Promise : IPromise
    {
        readonly Promise<bool> inner = new Promise<bool>();

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception exception)
        {
            var promise = new Promise();
            promise.Reject(exception);
            return promise;
        }

        public void Resolve() => inner.Resolve(true);
        public void Reject(Exception exception) => inner.Reject(exception);
        public IPromise Then(Action onResolved) => inner.Chain(_ => onResolved(), null);
        public IPromise Catch(Action<Exception> onRejected) => inner.Chain(null, onRejected);
    }
}
