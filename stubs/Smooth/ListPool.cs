// Stand-in for the Smooth.Foundations pools: ListPool<T>.Instance lends cleared lists and takes them back.
using System;
using System.Collections.Generic;

namespace Smooth.Pools {
    public class Pool<T> {
        readonly Stack<T> values = new Stack<T>();
        readonly Func<T> create;
        readonly Action<T> reset;

        public Pool(Func<T> create, Action<T> reset) { this.create = create; this.reset = reset; }

        public T Borrow() { return values.Count > 0 ? values.Pop() : create(); }

        public void Release(T value) { reset(value); values.Push(value); }
    }

    public static class ListPool<T> {
        public static Pool<List<T>> Instance { get; } = new Pool<List<T>>(() => new List<T>(), l => l.Clear());
    }
}
