// Stand-in for the ways out of the game that Unity hands to the platform (Application,
// SceneManager, Social): each prints one line saying what happened; scene loads are done by Engine
// at the end of the frame, and Social keeps each leaderboard's scores.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        public static void OpenURL(string url) { Console.WriteLine("Opened link " + url); }
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
    }

    public static class Social
    {
        internal static readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.ContainsKey(board)) boards[board] = new List<long>();
            boards[board].Add(score);
            Console.WriteLine("Reported score " + score + " to leaderboard " + board);
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            IEnumerable<string> lists = boards.Select(b => b.Key + ": " + string.Join(", ", b.Value.OrderByDescending(s => s)));
            Console.WriteLine("Leaderboards: " + (boards.Count == 0 ? "no scores yet" : string.Join("; ", lists)));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Console.WriteLine("Loading scene " + sceneName);
            Engine.sceneToLoad = sceneName;
        }
    }
}
