/*
 * Plain-colour textures shared by the screens. Init makes each one once, a small readable square of
 * one colour named after its key, and GetTextureByName hands it out (null for an unknown name).
 * scoreback and scorelabel are the dark greys of panels and their header lines.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TEX
{
	static Dictionary<string, Texture2D> list = new Dictionary<string, Texture2D>();

	public static void Init()
	{
		list.Clear();
		Add("black", new Color(0f, 0f, 0f, 1f));
		Add("blue", new Color(0.15f, 0.45f, 0.85f, 1f));
		Add("gray", new Color(0.5f, 0.5f, 0.5f, 1f));
		Add("gray0", new Color(0.22f, 0.22f, 0.22f, 1f));
		Add("gray1", new Color(0.32f, 0.32f, 0.32f, 1f));
		Add("green", new Color(0.25f, 0.65f, 0.2f, 1f));
		Add("lightblue", new Color(0.45f, 0.75f, 1f, 1f));
		Add("orange", new Color(1f, 0.5f, 0f, 1f));
		Add("red", new Color(0.85f, 0.15f, 0.1f, 1f));
		Add("scoreback", new Color(0.1f, 0.1f, 0.12f, 1f));
		Add("scorelabel", new Color(0.18f, 0.18f, 0.2f, 1f));
		Add("white", new Color(1f, 1f, 1f, 1f));
		Add("yellow", new Color(1f, 0.8f, 0f, 1f));
	}

	static void Add(string name, Color c)
	{
		Texture2D t = new Texture2D(4, 4);
		Color[] px = new Color[16];
		for(int i = 0; i < px.Length; i++) px[i] = c;
		t.SetPixels(px);
		t.Apply();
		t.name = name;
		list[name] = t;
	}

	public static Texture2D GetTextureByName(string name)
	{
		Texture2D t;
		if(name != null && list.TryGetValue(name, out t)) return t;
		return null;
	}
}
