using System;
using System.Collections.Generic;
using UnityEngine;

// The scene registry: Unity's build settings. Each builder creates a scene's objects in code when it loads.
public static class Scenes
{
	// Scenes a user opens on their own (--scene NAME), at indices past the game's.
	public static readonly Dictionary<string, int> Named = new Dictionary<string, int>
	{
		{ "stm-append", 110 }, { "stm-continue", 111 }, { "sca-aspect", 112 },
	};

	static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>
	{
		{ 0, BootScene.Build },
		{ 110, STMAppendScene.Build }, { 111, STMContinueScene.Build }, { 112, SCAAspectScene.Build },
	};

	public static void Install(TextScreen screen)
	{
		EngineLoop.SceneBuilder = index =>
		{
			if (screen != null)
				screen.SceneLoaded(index);
			Action build;
			if (builders.TryGetValue(index, out build))
				build();
		};
	}
}
