// Stand-ins for Unity's Application, Screen, Resolution, Cursor and ScreenCapture: plain state, scene loads go to EngineLoop.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string streamingAssetsPath => Path.Combine(EngineLoop.AssetRoot, "StreamingAssets");
        public static int loadedLevel => EngineLoop.loadedLevel;
        public static void LoadLevel(int index) => EngineLoop.RequestLoad(index);
        public static AsyncOperation LoadLevelAsync(int index) => EngineLoop.RequestLoad(index);
        public static void Quit() => EngineLoop.QuitRequested = true;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920x1080; Unity reports the current window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
        };
        /// <summary>
        /// Empty here; Unity changes the resolution.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public enum CursorLockMode { Confined = 2 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Saves no file, unlike Unity's PNG capture.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize) { }
    }
}
