// Stand-in for the Unity engine's Application, Screen and their enums (UnityEngine).
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer, WSAPlayerX86 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        /// <summary>From env GAME_PLATFORM (a RuntimePlatform name), Android by default.</summary>
        public static RuntimePlatform platform
        {
            get { return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.Android; }
        }
        public static string identifier { get; set; } = "com.game.castles";

        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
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
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 400f;
    }
}
