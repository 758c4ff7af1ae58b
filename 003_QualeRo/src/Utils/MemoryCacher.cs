/*
 * A named in-memory cache of byte streams (map tiles) kept under a total size limit. Entries are
 * stored as copies of the stream's bytes and handed back as new read-only streams, so a caller may
 * close its own stream after adding it. When an addition would pass the limit, the oldest entries
 * are dropped first.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace QualeRo.Utils
{
    internal class MemoryCacher : IDisposable
    {
        private readonly object lockObj = new object();
        private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        private readonly LinkedList<string> order = new LinkedList<string>();
        private readonly long sizeLimit;
        private long size;

        public MemoryCacher(string name, long sizeLimit)
        {
            Name = name;
            this.sizeLimit = sizeLimit;
        }

        public string Name { get; }

        public bool Exists(string key)
        {
            lock (lockObj)
            {
                return entries.ContainsKey(key);
            }
        }

        /// <summary>
        /// The cached bytes as a new stream, or null when the key is not cached.
        /// </summary>
        public Stream GetObject(string key)
        {
            lock (lockObj)
            {
                return entries.TryGetValue(key, out var bytes) ? new MemoryStream(bytes, false) : null;
            }
        }

        /// <summary>
        /// A stream can be cached when it holds something and fits in the cache on its own.
        /// </summary>
        public bool IsStreamValidToAdd(Stream stream)
        {
            return stream != null && stream.CanSeek && stream.Length > 0 && stream.Length <= sizeLimit;
        }

        public void AddObject(string key, Stream stream)
        {
            var copy = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(copy);
            var bytes = copy.ToArray();
            lock (lockObj)
            {
                Remove(key);
                while (order.Count > 0 && size + bytes.Length > sizeLimit)
                {
                    Remove(order.First.Value);
                }
                entries[key] = bytes;
                order.AddLast(key);
                size += bytes.Length;
            }
        }

        private void Remove(string key)
        {
            if (entries.TryGetValue(key, out var bytes))
            {
                entries.Remove(key);
                order.Remove(key);
                size -= bytes.Length;
            }
        }

        public void Dispose()
        {
            lock (lockObj)
            {
                entries.Clear();
                order.Clear();
                size = 0;
            }
        }
    }
}
