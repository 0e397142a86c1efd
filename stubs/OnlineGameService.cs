// Stand-in for the OpenFeint and The9 GameZone services and their SDKs, an instance each: one
// signed-in player's achievements (id, title, percent) and best scores, kept in memory. A request
// fails while Application.internetReachability is NotReachable, and before a player signed in;
// loading the achievements also fails while loadFails is set.
// The service's screens print what they show.
using System.Collections.Generic;
using UnityEngine;

public class OnlineGameService {
    public static OnlineGameService OpenFeint = new OnlineGameService("OpenFeint");
    public static OnlineGameService The9GameZone = new OnlineGameService("The9 GameZone");

    public class Achievement {
        public string id;
        public string title;
        public float percent;
    }

    public readonly string serviceName;

    /// <summary>
    /// The game's achievements, as they are set up on the service's side, with the player's
    /// percent.
    /// </summary>
    public readonly List<Achievement> achievements = new List<Achievement>();
    public readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

    /// <summary>
    /// Set, the achievement list can't be loaded (its request times out, say) while the rest goes
    /// through.
    /// </summary>
    public bool loadFails;

    private bool _signedIn;

    public OnlineGameService(string serviceName) {
        this.serviceName = serviceName;
    }

    private bool _CanRequest() {
        return _signedIn && Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Refused while offline, and without a key and a secret.
    /// </summary>
    public bool SignIn(string appName, string appID, string key, string secret, string store) {
        if (Application.internetReachability == NetworkReachability.NotReachable || string.IsNullOrEmpty(key) || string.IsNullOrEmpty(secret)) {
            return false;
        }
        _signedIn = true;
        Debug.Log(serviceName + ": player signed in to " + appName + " (app " + appID + (store != null ? ", store " + store : "") + ")");
        return true;
    }

    /// <summary>
    /// Copies of the achievements, or null when the request fails.
    /// </summary>
    public List<Achievement> LoadAchievements() {
        if (!_CanRequest() || loadFails) {
            return null;
        }
        return achievements.ConvertAll(a => new Achievement { id = a.id, title = a.title, percent = a.percent });
    }

    /// <summary>
    /// Fails for an achievement that the service does not know.
    /// </summary>
    public bool ReportAchievement(string id, float percent) {
        Achievement achievement = achievements.Find(a => a.id == id);
        if (!_CanRequest() || achievement == null) {
            return false;
        }
        achievement.percent = percent;
        return true;
    }

    /// <summary>
    /// Keeps the best score of each leaderboard.
    /// </summary>
    public bool ReportScore(string leaderboardID, long score) {
        if (!_CanRequest()) {
            return false;
        }
        long best;
        if (!bestScores.TryGetValue(leaderboardID, out best) || score > best) {
            bestScores[leaderboardID] = score;
        }
        return true;
    }

    public bool ResetAchievements() {
        if (!_CanRequest()) {
            return false;
        }
        foreach (Achievement achievement in achievements) {
            achievement.percent = 0.0f;
        }
        return true;
    }

    public bool ShowAchievements() {
        if (!_CanRequest()) {
            return false;
        }
        Debug.Log(serviceName + " screen: achievements");
        foreach (Achievement achievement in achievements) {
            Debug.Log(string.Format("  {0}: {1}%", achievement.title, achievement.percent));
        }
        return true;
    }

    /// <summary>
    /// A null leaderboard shows them all.
    /// </summary>
    public bool ShowLeaderboard(string leaderboardID) {
        if (!_CanRequest()) {
            return false;
        }
        Debug.Log(serviceName + " screen: leaderboard " + (leaderboardID ?? "selection"));
        foreach (KeyValuePair<string, long> score in bestScores) {
            if (leaderboardID == null || score.Key == leaderboardID) {
                Debug.Log(string.Format("  {0}: {1}", score.Key, score.Value));
            }
        }
        return true;
    }
}
