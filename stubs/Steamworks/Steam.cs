// Stand-in for the Steam client: not rebuilt. Stats arrive at once and achievements are kept in
// memory for the run; storing prints "🏆 <name>" for each newly stored achievement.
using System;
using System.Collections.Generic;

public static class SteamManager
{
    public static bool Initialized => true;
}

namespace Steamworks
{
    public struct UserStatsReceived_t { }

    public class Callback<T>
    {
        internal static List<Action<T>> handlers = new List<Action<T>>();

        public static Callback<T> Create(Action<T> func)
        {
            handlers.Add(func);
            return new Callback<T>();
        }
    }

    public static class SteamUserStats
    {
        static HashSet<string> _set = new HashSet<string>();
        static HashSet<string> _stored = new HashSet<string>();

        public static bool RequestCurrentStats()
        {
            foreach (Action<UserStatsReceived_t> handler in Callback<UserStatsReceived_t>.handlers.ToArray()) handler(new UserStatsReceived_t());
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = _set.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name) => _set.Add(name) || true;

        public static bool StoreStats()
        {
            foreach (string name in _set)
                if (_stored.Add(name)) Console.WriteLine("🏆 " + name);
            return true;
        }

        /// <summary>For a fresh run in the same process.</summary>
        public static void ResetAll()
        {
            _set.Clear();
            _stored.Clear();
            Callback<UserStatsReceived_t>.handlers.Clear();
        }
    }
}
