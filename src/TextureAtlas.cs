/*
 * Lists named regions of one texture, each with a rectangle and a UV rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureAtlasEntry {
	public string Name;
	public Rect Rect;
	public Rect UvRect;
}

public class TextureAtlas {
	public Texture Texture;
	public List<TextureAtlasEntry> Entries = new List<TextureAtlasEntry>();

	/// <summary>
	/// Returns the first entry with that name, or -1 when none matches.
	/// </summary>
	public int FindIndex(string name) {
		return Entries.FindIndex(e => e.Name == name);
	}
}
