/*
 * Keeps at most Capacity items in arrival order and drops the oldest to make room for each new
 * one. Items go in through Add, come out oldest first through Remove, and Peek reads from the
 * front without taking anything. All items live in the public Queue, which Dispose nulls and Reset
 * replaces with a fresh one of the same capacity.
 */
using System.Collections.Generic;
using System.Linq;
namespace DxDvrCapture.Core.Base.Gps
{
    public class CircularFIFO<T> : ICollection<T>, System.IDisposable
    {
        public Queue<T> CircularBuffer;
        public int Capacity => _capacity;
        protected object lstLocker = new object();
        /// <summary>
        /// Capacity used by the parameterless constructor; the queue itself is unbounded, and only
        /// Add keeps it within this.
        /// </summary>
        private int _capacity = 32;

        public CircularFIFO() => CircularBuffer = new Queue<T>();

        public CircularFIFO(int size)
        {
            _capacity = size;
            CircularBuffer = new Queue<T>(_capacity);
        }

        /// <summary>
        /// When full, evicts the oldest item first so Count stays at Capacity: with capacity 3
        /// holding a, b, c, adding d leaves b, c, d.
        /// </summary>
        public void Add(T item)
        {
            if (Count >= Capacity)
                Remove();
            CircularBuffer.Enqueue(item);
        }

        /// <summary>
        /// Fills free slots first, then evicts as many old items as remain to add. Example:
        /// capacity 5, count 3, add 4 items: 2 fit, 2 oldest are removed, 2 more are enqueued. An
        /// array longer than Capacity keeps only its last Capacity items.
        /// </summary>
        public void Add(T[] items)
        {
            int i = 0;
            int length = Capacity - Count;
            for (; i < items.Length && i < length; i++)
                CircularBuffer.Enqueue(items[i]);
            if (items.Length - i != 0)
            {
                // Evicting the whole leftover count at once means the single Adds below normally
                // find room and evict nothing more.
                Remove(items.Length - i);
                for (; i < items.Length; i++)
                    Add(items[i]);
            }
        }

        public T Remove()
        {
            var result = CircularBuffer.Peek();
            CircularBuffer.Dequeue();
            return result;
        }

        /// <summary>
        /// Takes up to size items from the front, oldest first; a size above Count is cut to Count,
        /// so asking for 5 of 3 returns 3 and empties the queue.
        /// </summary>
        public T[] Remove(int size)
        {
            if (size > CircularBuffer.Count)
                size = CircularBuffer.Count;
            var result = new T[size];
            for (int i = 0; i < size; i++)
            {
                result[i] = CircularBuffer.Peek();
                CircularBuffer.Dequeue();
            }
            return result;
        }

        public T Peek() => CircularBuffer.Peek();

        /// <summary>
        /// Copies the whole queue to an array, then returns its first size items, oldest first,
        /// without removing any; size is capped at Count as in Remove(int).
        /// </summary>
        public T[] Peek(int size)
        {
            var array = new T[CircularBuffer.Count];
            CircularBuffer.CopyTo(array, 0);
            if (size > CircularBuffer.Count)
                size = CircularBuffer.Count;
            var result = new T[size];
            System.Array.Copy(array, 0, result, 0, size);
            return result;
        }

        public int Count => CircularBuffer.Count;

        public void Clear() => CircularBuffer.Clear();

        public void Reset()
        {
            Dispose();
            CircularBuffer = new Queue<T>(_capacity);
        }

        public bool Contains(T item) => CircularBuffer.Contains(item);

        public void CopyTo(T[] array, int arrayIndex)
        {
            if (array.Length >= CircularBuffer.Count)
                CircularBuffer.CopyTo(array, 0);
        }

        public bool IsReadOnly => false;

        public bool Remove(T item) => false;

        public IEnumerator<T> GetEnumerator() => CircularBuffer.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => CircularBuffer.GetEnumerator();

        public void Dispose()
        {
            CircularBuffer.Clear();
            CircularBuffer = null;
            System.GC.Collect();
        }
    }
}
