/*
 * Keeps program-wide settings as a string-keyed dictionary saved as indented JSON in a program
 * folder under the common application data directory. Instances come only from Create, which makes
 * sure that folder exists before the constructor loads the file. Get returns a stored value or
 * falls back to a built-in default. Set rewrites the file only when a value changes. CheckLicense
 * compares the stored License value with a SHA-256 hash of the Personal folder's path and creation
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using OutlookFritzBoxAddIn;

namespace PrivaLin.OutlookFritzBox
{
    public class SharedSettings
    {
        /// <summary>
        /// Serves any key the loaded file lacks, and is copied as the whole starting set when there
        /// is no file.
        /// </summary>
        private readonly Dictionary<string, object> _defaultSettings = new Dictionary<string, object>
        {
            { "AreaCode", "89" },
            { "CountryCode", "49" },
            { "CsvPath", "" },
            { "License", "" },
            { "Options", Options.RecognizeTitle },
            { "XmlPath", "" },
        };

        /// <summary>
        /// Static, so the hash is computed once per process and shared by all instances.
        /// </summary>
        private static string _deviceUserHash;
        private Dictionary<string, object> _settings;

        private SharedSettings(string settingsFilePath, bool licensed)
        {
            FilePath = settingsFilePath;
            LoadSettings(licensed);
        }

        public static SharedSettings Create(bool licensed = false)
        {
            // Pfade für die beiden Dateien im ProgramData-Verzeichnis
            var programDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OutlookFritzBox");

            if (!Directory.Exists(programDataDir))
            {
                Directory.CreateDirectory(programDataDir);
            }

            var settingsFile = Path.Combine(programDataDir, "SharedSettings.json");

            return new SharedSettings(settingsFile, licensed);
        }

        public string FilePath { get; private set; }

        public bool CheckLicense()
        {
            if (_deviceUserHash == null)
            {
                _deviceUserHash = GetDeviceUserHash();
            }

            return Get<string>("License") == _deviceUserHash;
        }

        public T Get<T>(string key)
        {
            if (_settings.TryGetValue(key, out var value))
            {
                if (value is JsonElement jsonElement) // JsonElement zurück in den richtigen Typ konvertieren
                {
                    return JsonSerializer.Deserialize<T>(jsonElement);
                }

                // Values stored by Set since loading, or copied from the defaults when there was
                // no file, are not JsonElement and go through Convert.ChangeType.
                return (T)Convert.ChangeType(value, typeof(T));
            }

            if (_defaultSettings.TryGetValue(key, out value))
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }

            throw new KeyNotFoundException($"Key '{key}' not found.");
        }

        public void Set<T>(string key, T value)
        {
            // A key that an older file lacks starts from its default.
            if (!_settings.TryGetValue(key, out object currentValue))
            {
                // The indexer throws KeyNotFoundException for a key that has no default either.
                currentValue = _defaultSettings[key];
            }
            if (currentValue is JsonElement jsonElement) // JsonElement zurück in den richtigen Typ konvertieren
            {
                currentValue = JsonSerializer.Deserialize<T>(jsonElement);
            }

            // Equal values cause no write: Set("AreaCode", "89") against the default does nothing,
            // while "30" replaces it and rewrites the file.
            if (!currentValue.Equals(value))
            {
                _settings[key] = value;
                SaveSettings();
            }
        }

        private string GetDeviceUserHash()
        {
            // Zeitstempel des Benutzerverzeichnisses
            var userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal); // Benutzerverzeichnis
            DateTime userProfileCreationTime;

            try
            {
                userProfileCreationTime = Directory.GetCreationTime(userProfilePath); // Erstellungszeitstempel
            }
            catch (Exception)
            {
                // The path is still hashed, with MinValue in place of the timestamp.
                userProfileCreationTime = DateTime.MinValue; // Fallback, falls Zugriff fehlschlägt
            }

            // Eindeutiger Hashwert aus UserProfile-Pfad und dessen Creation Time
            var profileData = $"{userProfilePath}|{userProfileCreationTime:O}";

            using (SHA256 sha256 = SHA256.Create())
            {
                var hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(profileData));
                // Produces 64 lowercase hex characters, the form a License value must have to pass
                // CheckLicense.
                return BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant();
            }
        }

        private void LoadSettings(bool licensed)
        {
            // Gemeinsame Einstellungen laden
            if (File.Exists(FilePath))
            {
                var json = File.ReadAllText(FilePath);
                // A file present replaces the defaults completely, and Get serves the keys it
                // lacks from _defaultSettings; a JSON null gives an empty dictionary.
                _settings = JsonSerializer.Deserialize<Dictionary<string, object>>(json) ?? new Dictionary<string, object>();
            }
            else
            {
                // Without a file nothing is written until Set changes a value or a licensed start
                // saves.
                _settings = new Dictionary<string, object>(_defaultSettings);
            }

            if (licensed)
            {
                // A licensed start stores this profile's hash, so later CheckLicense calls on the
                // same profile pass.
                _settings["License"] = GetDeviceUserHash();
                SaveSettings();
            }
        }

        private void SaveSettings()
        {
            var updatedJson = JsonSerializer.Serialize(_settings, new JsonSerializerOptions { WriteIndented = true });
            // Overwrites the whole file with every stored key; the folder exists because Create
            // made it.
            File.WriteAllText(FilePath, updatedJson);
        }
    }
}
