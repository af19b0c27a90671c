// Stand-in for the Unity engine's Application, Screen and their enums (UnityEngine).
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, WindowsPlayer, IPhonePlayer, Android, WebGLPlayer }
    public enum ThreadPriority { Low, Normal }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        /// <summary>From env GAME_PLATFORM (a RuntimePlatform name), Android by default.</summary>
        public static RuntimePlatform platform
        {
            get { return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.Android; }
        }
        public static string identifier { get; } = "com.game.castles";

        /// <summary>Prints, sends OnApplicationQuit to the scripts and sets FrameDriver.QuitRequested.</summary>
        public static void Quit()
        {
            if (FrameDriver.QuitRequested) return;
            Console.WriteLine("[application] quit");
            FrameDriver.QuitRequested = true;
            FrameDriver.SendToAll("OnApplicationQuit");
        }
    }

    public static class Screen
    {
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }
}
