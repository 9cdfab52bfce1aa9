/*
 * Builds file names for numbered manual and auto-save slots in the Saves folder under the
 * persistent data path, and reads just a save's version and description from its XML.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

[XmlRoot("SaveGame")]
public class SaveGameInfo {
	public int Version;
	public string Description;
}

public static class SaveLoadXml {
	public static string GetSaveFolder() {
		return Path.Combine(Application.persistentDataPath, "Saves");
	}

	public static string GetSaveGameFile(int slot) {
		// Slot 1 gives save1.xml; the auto-save form below gives autosave1.xml.
		return string.Format("save{0}.xml", slot);
	}

	public static SaveGameInfo GetSaveGameInfo(int slot) {
		return ReadInfo(GetSaveGameFile(slot));
	}

	public static string GetAutoSaveGameFile(int slot) {
		return string.Format("autosave{0}.xml", slot);
	}

	public static SaveGameInfo GetAutoSaveGameInfo(int slot) {
		return ReadInfo(GetAutoSaveGameFile(slot));
	}

	public static int GetVersionFromInfo(SaveGameInfo info) {
		return info.Version;
	}

	/// <summary>
	/// Returns null when the file is absent; otherwise deserializes a SaveGame root, and the
	/// serializer skips any elements other than Version and Description.
	/// </summary>
	private static SaveGameInfo ReadInfo(string file) {
		string path = Path.Combine(GetSaveFolder(), file);
		if (!File.Exists(path)) {
			return null;
		}
		using (Stream s = File.OpenRead(path)) {
			return (SaveGameInfo)new XmlSerializer(typeof(SaveGameInfo)).Deserialize(s);
		}
	}
}
