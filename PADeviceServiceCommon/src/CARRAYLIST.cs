/*
 * Three small collections wrap a standard collection and take a lock around each member they
 * define, so several threads can share one instance. CARRAYLIST keeps bytes as boxed objects: the
 * byte-array constructor fills it and ReadAllToByte unboxes them back into a new array. CHASHTABLE
 * locks on the Hashtable's SyncRoot for the members it overrides, and CQUEUE enqueues and dequeues
 * through a single property.
 */
using System;
using System.Collections.Generic;

namespace PADeviceServiceCommon
{
    /// <summary>
    /// A thread-safe list of objects; a byte array is held as one boxed byte per element.
    /// </summary>
    public class CARRAYLIST
    {
        /// <summary>
        /// The list doubles as the lock object, so it must stay private for outside code not to
        /// hold the lock.
        /// </summary>
        private readonly List<object> listItems = new List<object>();

        public CARRAYLIST()
        {
        }

        /// <summary>
        /// A null array yields an empty list.
        /// </summary>
        public CARRAYLIST(byte[] byData)
        {
            if (byData != null)
            {
                foreach (byte by in byData)
                {
                    listItems.Add(by);
                }
            }
        }

        public int Count
        {
            get { lock (listItems) return listItems.Count; }
        }

        public object this[int nIndex]
        {
            get { lock (listItems) return listItems[nIndex]; }
            set { lock (listItems) listItems[nIndex] = value; }
        }

        /// <summary>
        /// The index is read inside the same lock as the add, so another thread's Add cannot shift
        /// it; with two items stored, this returns 2.
        /// </summary>
        public int Add(object oValue)
        {
            lock (listItems)
            {
                listItems.Add(oValue);
                return listItems.Count - 1;
            }
        }

        /// <summary>
        /// Only the first equal element goes; a boxed byte matches by value, so Remove((byte)5)
        /// finds a stored 5, but an int 5 does not.
        /// </summary>
        public void Remove(object oValue)
        {
            lock (listItems) listItems.Remove(oValue);
        }

        public void Clear()
        {
            lock (listItems) listItems.Clear();
        }

        /// <summary>
        /// The array is a snapshot; later changes to the list do not reach it.
        /// </summary>
        public object[] ReadAll()
        {
            lock (listItems) return listItems.ToArray();
        }

        public byte[] ReadAllToByte()
        {
            lock (listItems)
            {
                byte[] byData = new byte[listItems.Count];
                for (int i = 0; i < byData.Length; i++)
                {
                    // Each element must be a boxed byte; anything else put in through Add makes
                    // this cast throw InvalidCastException.
                    byData[i] = (byte)listItems[i];
                }
                return byData;
            }
        }
    }

    /// <summary>
    /// A thread-safe hash table; Value looks a key up without throwing, and foreach walks a copy
    /// taken under the lock, so entries added or removed meanwhile do not break it.
    /// </summary>
    public class CHASHTABLE : System.Collections.Hashtable
    {
        public CHASHTABLE()
        {
        }

        public override void Add(object oKey, object oValue)
        {
            lock (SyncRoot) base.Add(oKey, oValue);
        }

        public override void Remove(object oKey)
        {
            lock (SyncRoot) base.Remove(oKey);
        }

        public override void Clear()
        {
            lock (SyncRoot) base.Clear();
        }

        public override System.Collections.IDictionaryEnumerator GetEnumerator()
        {
            // Clone is shallow, so the snapshot shares its keys and values with the live table.
            lock (SyncRoot) return ((System.Collections.Hashtable)base.Clone()).GetEnumerator();
        }

        /// <summary>
        /// A key stored with a null value still returns true with oValue set to null; on a missing
        /// key oValue keeps what the caller passed in.
        /// </summary>
        public bool Value(object oKey, ref object oValue)
        {
            lock (SyncRoot)
            {
                if (!ContainsKey(oKey))
                {
                    return false;
                }
                oValue = this[oKey];
                return true;
            }
        }
    }

    /// <summary>
    /// A thread-safe first-in first-out queue: setting Data enqueues, reading it dequeues
    /// (null when empty).
    /// </summary>
    public class CQUEUE
    {
        private readonly Queue<object> queueItems = new Queue<object>();

        public object Data
        {
            // The count check and the dequeue share one lock, so two readers never take the same
            // item; a null that was enqueued reads the same as an empty queue.
            get { lock (queueItems) return queueItems.Count > 0 ? queueItems.Dequeue() : null; }
            set { lock (queueItems) queueItems.Enqueue(value); }
        }

        public int Count
        {
            get { lock (queueItems) return queueItems.Count; }
        }

        public void Clear()
        {
            lock (queueItems) queueItems.Clear();
        }
    }
}
