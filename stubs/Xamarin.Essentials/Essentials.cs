// Stand-in for Xamarin.Essentials, whose portable build throws for every device call: only the
// members the app calls. Preferences keep their values in the JSON file that the setting
// BELLETOR_PREFERENCES names (default: belletor-preferences.json in the user's data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keeps preferences as JSON-encoded strings in one JSON file, rereading the whole file on
    /// every Get and Set, unlike Xamarin.Essentials, which uses each platform's own preference
    /// store.
    /// </summary>
    public static class Preferences
    {
        static readonly object gate = new object();

        public static string FilePath => Environment.GetEnvironmentVariable("BELLETOR_PREFERENCES")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "belletor-preferences.json");

        public static string Get(string key, string defaultValue) => Read(key, defaultValue);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);
        public static DateTime Get(string key, DateTime defaultValue) => Read(key, defaultValue);

        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, int value) => Write(key, value);
        public static void Set(string key, bool value) => Write(key, value);
        public static void Set(string key, DateTime value) => Write(key, value);

        public static void Clear()
        {
            lock (gate)
            {
                File.Delete(FilePath);
            }
        }

        static T Read<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                return Load().TryGetValue(key, out var value) && value != null ? JsonConvert.DeserializeObject<T>(value) : defaultValue;
            }
        }

        static void Write<T>(string key, T value)
        {
            lock (gate)
            {
                var values = Load();
                values[key] = JsonConvert.SerializeObject(value);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
            : new Dictionary<string, string>();
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// This is a fixed name here, unlike Xamarin.Essentials, which reports the device's model.
        /// </summary>
        public static string Model => "PhoneHost";
        public static string VersionString => Environment.OSVersion.VersionString;
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "1.0.0";
    }
}
