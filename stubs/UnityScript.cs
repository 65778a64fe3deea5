// Stand-in for the engine's script runtime (UnityScript.Lang), which can't be had here: the dynamic
// Array that the scripts keep lists in.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items;

        public Array(params object[] items) { this.items = new List<object>(items); }

        public int length => items.Count;
        public object this[int index] { get => items[index]; set => items[index] = value; }
        public void Add(object item) => items.Add(item);
        public void RemoveAt(int index) => items.RemoveAt(index);

        /// <summary>Puts item, then the others, at the front.</summary>
        public void Unshift(object item, params object[] more)
        {
            items.InsertRange(0, more);
            items.Insert(0, item);
        }

        public IEnumerator GetEnumerator() => new Enumerator(items);

        /// <summary>Walks the list by index.</summary>
        internal class Enumerator : IEnumerator
        {
            readonly List<object> items;
            int index = -1;
            public Enumerator(List<object> items) { this.items = items; }
            public object Current => items[index];
            public bool MoveNext() => ++index < items.Count;
            public void Reset() => index = -1;
        }
    }
}
