using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

// Scene 1: the brand sequence (PregameBranding2Controller: glitch, two logos, the FMOD card, then the menu).
// The logo-video branding (BrandingStarter) would cut that sequence short, so it has its own start:
// --scene branding-video boots the game as usual and builds the video branding as scene 1.
public static class BrandingScene
{
	public const int VideoStart = 120;
	static bool video;

	public static void Build()
	{
		GameObject canvas = SceneKit.Obj("BrandingCanvas");
		canvas.Add<Canvas>();
		if (video)
		{
			video = false;
			SceneKit.Obj("Branding").Add<BrandingStarter>(
				"switchVidRenderQuad", SceneKit.Obj("VideoQuad", canvas.transform).Add<MeshRenderer>(),
				"vLogoPath", "logo.mp4",
				"logoVideo", SceneKit.Obj("LogoVideo", canvas.transform).Add<VideoPlayer>());
			return;
		}
		GameObject card = SceneKit.Obj("MadeWithFMOD", canvas.transform);
		SceneKit.Obj("fmod card", card.transform).Add<Text>("text", "Made with FMOD Studio by Firelight Technologies");
		card.SetActive(false);
		GameObject cam = SceneKit.Obj("BrandingCamera");
		cam.Add<Camera>();
		SceneKit.Obj("Branding").Add<PregameBranding2Controller>(
			"vLogo", SceneKit.Obj("VerticalLogo", canvas.transform).Add<Image>("sprite", SceneKit.Asset<Sprite>("Data/Art/Logos/Vertical")),
			"hLogo", SceneKit.Obj("HorizontalLogo", canvas.transform).Add<Image>("sprite", SceneKit.Asset<Sprite>("Data/Art/Logos/Horizontal")),
			"madeWithFMOD", card,
			"ag", cam.Add<Kino.AnalogGlitch>(),
			"crt", cam.Add<CRT>(),
			"fAudioV", cam.Add<FMODUnity.StudioEventEmitter>("Event", "event:/SFX/BrandSting"));
	}

	// The named start: boot, with the video branding as scene 1.
	public static void BuildVideoStart()
	{
		video = true;
		BootScene.Build();
	}
}
