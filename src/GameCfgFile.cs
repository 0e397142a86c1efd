using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's config file, one Key=Value entry per line and # before a comment. The constructor
/// reads it, makes it Cfg, and then lets the game read its own entries.
/// </summary>
public abstract class GameCfgFile {

    public static string FilePath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "game.cfg");

    public static GameCfgFile Cfg { get; private set; }

    private Dictionary<string, string>	_entries = new Dictionary<string, string>();

    protected GameCfgFile() {
        if (File.Exists(FilePath)) {
            foreach (string line in File.ReadAllLines(FilePath)) {
                int separator = line.IndexOf('=');
                if (separator > 0 && !line.TrimStart().StartsWith("#")) {
                    _entries[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }
        else {
            Debug.LogWarning("Config file not found: " + FilePath);
        }
        Cfg = this;
        _ReadGameSpecificEntries();
    }

    protected abstract void _ReadGameSpecificEntries();

    /// <summary>
    /// Returns false, leaving value as it is, where the entry is missing or is no bool.
    /// </summary>
    public bool Get(string key, ref bool value) {
        string text;
        bool parsed;
        if (_entries.TryGetValue(key, out text) && bool.TryParse(text, out parsed)) {
            value = parsed;
            return true;
        }
        return false;
    }
}
