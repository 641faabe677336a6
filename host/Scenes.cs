using System;
using System.Collections.Generic;
using UnityEngine;

// The scene registry: Unity's build settings. Each builder creates a scene's objects in code when it loads.
public static class Scenes
{
	// Scenes a user opens on their own (--scene NAME), at indices past the game's.
	public static readonly Dictionary<string, int> Named = new Dictionary<string, int>
	{
		{ "branding-video", BrandingScene.VideoStart },
		{ "fleece-textlog", 100 }, { "fleece-shop", 101 }, { "fleece-vn", 102 }, { "fleece-jumpers", 103 },
		{ "stm-append", 110 }, { "stm-continue", 111 }, { "sca-aspect", 112 },
	};

	static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>
	{
		{ 0, BootScene.Build }, { 1, BrandingScene.Build }, { BrandingScene.VideoStart, BrandingScene.BuildVideoStart },
		{ 2, MainMenuScene.Build },
		{ 3, HangarScene.Build },
		{ 4, MissionScene.Build }, { 5, MissionScene.Build }, { 6, MissionScene.Build },
		{ BootScene.Crawl, CrawlScene.Build },
		{ BootScene.Tutorial, TutorialScene.Build },
		{ 100, FleeceTextLogScene.Build }, { 101, FleeceShopScene.Build }, { 102, FleeceVisualNovelScene.Build }, { 103, FleeceJumpersScene.Build },
		{ 110, STMAppendScene.Build }, { 111, STMContinueScene.Build }, { 112, SCAAspectScene.Build },
	};

	public static void Install(TextScreen screen)
	{
		Fleece.Story.settings = null;  // loaded afresh, as at a new start (a sample scene may have set its own)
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
