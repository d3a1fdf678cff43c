// Stand-in for the mod loader BepInEx: the plug-in attribute, the plug-in base class and its settings file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using IniParser;
using IniParser.Model;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
        }

        public string GUID { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            string guid = GetType().GetCustomAttribute<BepInPlugin>().GUID;
            Config = new ConfigFile(Path.Combine("BepInEx", "config", guid + ".cfg"));
        }

        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly string path;
        private readonly Dictionary<string, ConfigEntryBase> entries = new Dictionary<string, ConfigEntryBase>();
        private readonly FileIniDataParser parser = new FileIniDataParser();

        public ConfigFile(string path)
        {
            this.path = path;
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T> { File = this, Section = section, Key = key, Description = description, value = defaultValue };
            entries[section + "." + key] = entry;
            if (!Load(entry, Read()))
            {
                Save();
            }
            return entry;
        }

        public void Reload()
        {
            IniData data = Read();
            foreach (ConfigEntryBase entry in entries.Values)
            {
                Load(entry, data);
            }
        }

        private IniData Read() => File.Exists(path) ? parser.ReadFile(path) : new IniData();

        // Gives the entry the value the file holds for it, if it holds one.
        private static bool Load(ConfigEntryBase entry, IniData data)
        {
            string text = data[entry.Section][entry.Key];
            if (text != null)
            {
                entry.Text = text;
            }
            return text != null;
        }

        internal void Save()
        {
            var data = new IniData();
            foreach (ConfigEntryBase entry in entries.Values)
            {
                data[entry.Section][entry.Key] = entry.Text;
                data[entry.Section].GetKeyData(entry.Key).Comments.Add(" " + entry.Description);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            parser.WriteFile(path, data);
        }
    }

    public abstract class ConfigEntryBase
    {
        internal ConfigFile File;
        internal string Section, Key, Description;
        internal abstract string Text { get; set; }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        internal T value;

        public T Value
        {
            get { return value; }
            set
            {
                this.value = value;
                File.Save();
            }
        }

        internal override string Text
        {
            get { return Convert.ToString(value, CultureInfo.InvariantCulture); }
            set { this.value = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture); }
        }
    }
}
