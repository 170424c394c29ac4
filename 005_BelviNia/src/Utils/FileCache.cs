/*
 * Stores byte payloads on disk under a base directory, one subdirectory per key, with a JSON index
 * file (cache.json) that records each key's payload file name and last write time. The constructor
 * loads that index or creates it. AddOrUpdate saves the index and then the payload. Get and
 * GetPath return null for unknown keys and drop entries older than Timeout. Every public operation
 * locks on the interned index path, and the index is rewritten after each change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace BelviNia.Utils
{
    public class FileCache
    {
        public FileCache(string basePath)
        {
            BasePath = basePath;
            // The directory must exist before the index file is checked or written, and a new
            // cache saves an empty index right away.
            lock (CacheLock)
            {
                Directory.CreateDirectory(BasePath);
                if (File.Exists(CachePath))
                {
                    Read();
                }
                else
                {
                    Create();
                    Write();
                }
            }
        }

        private string BasePath { get; }
        private string CachePath => Path.Combine(BasePath, CacheFileName);
        /// <summary>
        /// string.Intern returns one shared string for each distinct path text, so locking on it
        /// serializes every FileCache instance in the process that points at the same cache.json,
        /// not just this instance.
        /// </summary>
        private string CacheLock => string.Intern(CachePath);

        private CacheData Cache { get; set; } = new CacheData();
        private string CacheFileName { get; } = "cache.json";
        /// <summary>
        /// An entry expires 24 hours after its last AddOrUpdate; Get and GetPath do not refresh
        /// that time.
        /// </summary>
        private TimeSpan Timeout { get; set; } = TimeSpan.FromHours(24);

        public void AddOrUpdate(string key, byte[] value, string valueName = "data")
        {
            lock (CacheLock)
            {
                // An existing entry keeps its original ValueName, so a later call with a different
                // valueName still writes to the first file name.
                if (Cache.Entries.TryGetValue(key, out var entry))
                {
                    entry.Time = DateTime.Now;
                    Write();
                }
                else
                {
                    entry = new Entry
                    {
                        Key = key,
                        Time = DateTime.Now,
                        ValueName = valueName
                    };
                    Cache.Entries[key] = entry;
                    Write();
                }

                var keyDir = Path.Combine(BasePath, entry.Key);
                var dataPath = Path.Combine(keyDir, entry.ValueName);
                Directory.CreateDirectory(keyDir);
                File.WriteAllBytes(dataPath, value);
            }
        }

        public byte[] Get(string key)
        {
            lock (CacheLock)
            {
                if (Cache.Entries.TryGetValue(key, out var entry))
                {
                    if (!IsValid(entry))
                    {
                        Invalidate(key);
                        return null;
                    }

                    return File.ReadAllBytes(Path.Combine(Path.Combine(BasePath, entry.Key), entry.ValueName));
                }

                return null;
            }
        }

        public string GetPath(string key)
        {
            lock (CacheLock)
            {
                if (Cache.Entries.TryGetValue(key, out var entry))
                {
                    if (!IsValid(entry))
                    {
                        Invalidate(key);
                        return null;
                    }

                    var path = Path.Combine(Path.Combine(BasePath, entry.Key), entry.ValueName);

                    // Besides the age check that Get also makes, GetPath drops the entry when its
                    // payload file is missing, so a returned path existed when it was checked.
                    if (!File.Exists(path))
                    {
                        Invalidate(key);
                        return null;
                    }

                    return path;
                }

                return null;
            }
        }

        public void Invalidate(string key)
        {
            lock (CacheLock)
            {
                if (Cache.Entries.TryGetValue(key, out var entry))
                {
                    Cache.Entries.Remove(key);
                    Write();
                    Path.Combine(BasePath, entry.Key).SafeDeleteDirectoryRec();
                }
            }
        }

        public void Clear()
        {
            lock (CacheLock)
            {
                // Deletes the whole base directory, including cache.json and anything else stored
                // there, then recreates it with an empty index.
                BasePath.SafeDeleteDirectoryRec();
                Directory.CreateDirectory(BasePath);
                Cache = new CacheData();
                Write();
            }
        }

        private void Read()
        {
            var data = File.ReadAllText(CachePath);
            Cache = JsonConvert.DeserializeObject<CacheData>(data);
        }

        private void Write()
        {
            var data = JsonConvert.SerializeObject(Cache);
            File.WriteAllText(CachePath, data);
        }

        private void Create()
        {
            Cache = new CacheData();
        }

        private bool IsValid(Entry entry)
        {
            // Example: an entry written at 09:00 stays valid until just before 09:00 the next day.
            return entry.Time + Timeout > DateTime.Now;
        }

        private class CacheData
        {
            public Dictionary<string, Entry> Entries { get; set; } = new Dictionary<string, Entry>();
        }

        private class Entry
        {
            public string Key { get; set; }
            public string ValueName { get; set; }

            public DateTime Time { get; set; }
        }
    }
}
