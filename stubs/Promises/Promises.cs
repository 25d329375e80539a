// Plain stand-in for a small promise library, written for this project: one value, callbacks run on resolve or at once when already resolved.
using System;
using System.Collections.Generic;

namespace Promises
{
    public class Promise<T>
    {
        readonly List<Action<T>> callbacks = new List<Action<T>>();
        bool resolved;
        T value;

        public Promise<T> Done(Action<T> callback)
        {
            if (resolved)
                callback(value);
            else
                callbacks.Add(callback);
            return this;
        }

        internal void Resolve(T result)
        {
            if (resolved)
                return;
            resolved = true;
            value = result;
            foreach (var callback in callbacks.ToArray())
                callback(result);
            callbacks.Clear();
        }
    }

    public class Deferred<T>
    {
        readonly Promise<T> promise = new Promise<T>();

        public Promise<T> Promise() => promise;
        public void Resolve(T value) => promise.Resolve(value);
    }
}
