// Stand-in for Unity's Social API and its leaderboard (a sign-in service); not the real library.
// The local platform keeps the best score of each board for the process.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            SocialPlatforms.Local.ReportScore(score, board);
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            SocialPlatforms.Local.Show();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class Local
    {
        internal static readonly Dictionary<string, long> boards = new Dictionary<string, long>();

        internal static void ReportScore(long score, string board)
        {
            if (!boards.TryGetValue(board, out long best) || score > best)
            {
                boards[board] = score;
            }
        }

        internal static void Show()
        {
            Console.WriteLine("[leaderboard]" + (boards.Count == 0 ? " empty" : ""));
            foreach (var board in boards)
            {
                Console.WriteLine("[leaderboard] " + board.Key + ": " + board.Value);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>
    /// Only here so that the scripts' using of this namespace compiles; nothing calls it.
    /// </summary>
    public class GameCenterPlatform : Local
    {
    }
}
