using System.Collections.Generic;
using UnityEngine;

/// <summary>What Resources.Load asks for besides the data files: level pictures and the prefabs of enemies, bullets and tiles.</summary>
public static class Prefabs
{
	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	/// <summary>One AudioClip per name for every scene (the menu music is faded out by the game scene).</summary>
	public static AudioClip Clip(string name, float length = 1f)
	{
		if (!clips.TryGetValue(name, out AudioClip c)) clips[name] = c = new AudioClip { name = name, length = length };
		return c;
	}

	public static void Register()
	{
		clips.Clear();
		for (int i = 1; i <= 12; i++) EngineLoop.RegisterResource("UITextures/level" + i, new Texture2D(960, 640) { name = "level" + i });
	}
}
