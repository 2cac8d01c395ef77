// Backs the Preferences and SecureStorage stand-ins: a JSON file of string values in the
// app's data folder, read on first use (again if the data folder changes), written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    internal sealed class FileStore
    {
        private readonly string _fileName;
        private readonly object _lock = new object();
        private Dictionary<string, string> _values;
        private string _path;

        public FileStore(string fileName)
        {
            _fileName = fileName;
        }

        public bool TryGet(string key, out string value)
        {
            lock (_lock)
            {
                return Load().TryGetValue(key, out value);
            }
        }

        public void Set(string key, string value)
        {
            lock (_lock)
            {
                Load()[key] = value;
                Save();
            }
        }

        public bool Remove(string key)
        {
            lock (_lock)
            {
                var removed = Load().Remove(key);
                Save();
                return removed;
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                Load().Clear();
                Save();
            }
        }

        private Dictionary<string, string> Load()
        {
            var path = Path.Combine(FileSystem.AppDataDirectory, _fileName);
            if (_values == null || path != _path)
            {
                _path = path;
                _values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }
            return _values;
        }

        private void Save()
        {
            // Writes plain, unencrypted JSON, so SecureStorage values sit readable in the data
            // folder, while Essentials on Android encrypts them with a KeyStore key.
            File.WriteAllText(_path, JsonSerializer.Serialize(_values));
        }
    }
}
