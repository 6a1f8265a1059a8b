// Stand-ins for MAUI's SecureStorage and Preferences, whose net10.0 build throws. As on a phone,
// the values last across restarts: each store is a JSON file in the folder that the
// MIRITOR_DEVICE_DIR environment variable names (by default the user's local data folder).
using Newtonsoft.Json;

namespace Microsoft.Maui.Storage
{
    internal class DeviceStore
    {
        private readonly string fileName;

        public DeviceStore(string fileName)
        {
            this.fileName = fileName;
        }

        private string FilePath => Path.Combine(Environment.GetEnvironmentVariable("MIRITOR_DEVICE_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MiriTor"), fileName);

        public string Get(string key)
        {
            lock (this)
            {
                return Load().TryGetValue(key, out var value) ? value : null;
            }
        }

        public void Set(string key, string value)
        {
            lock (this)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }

        private Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// Values here sit as plain JSON text in an ordinary file. MAUI's SecureStorage instead keeps
    /// them in the platform's secure store, such as the Keychain or the Keystore.
    /// </summary>
    public static class SecureStorage
    {
        private static readonly DeviceStore store = new DeviceStore("securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(store.Get(key));
        }

        public static Task SetAsync(string key, string value)
        {
            store.Set(key, value);
            return Task.CompletedTask;
        }
    }

    public static class Preferences
    {
        private static readonly DeviceStore store = new DeviceStore("preferences.json");

        public static string Get(string key, string defaultValue)
        {
            return store.Get(key) ?? defaultValue;
        }

        public static void Set(string key, string value)
        {
            store.Set(key, value);
        }
    }
}
