// Stand-in for the mobile plug-ins' game services (GooglePlayConnection, GooglePlayManager and
// UM_GameServiceManager), a sign-in service: it connects when asked, remembers the best score
// submitted to each leaderboard and each achievement's progress, answers every submission through
// ActionScoreSubmitted, and remembers which of its screens were shown.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public bool IsConnected { get; private set; }

    public void Connect() => IsConnected = true;

    public void Disconnect() => IsConnected = false;
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    /// <summary>The service's screens shown, in order.</summary>
    public readonly List<string> shownUI = new List<string>();

    public void ShowAchievementsUI() => Show("Achievements");

    public void ShowLeaderBoardsUI() => Show("Leaderboards");

    private void Show(string screen)
    {
        if (GooglePlayConnection.Instance.IsConnected)
            shownUI.Add(screen);
    }
}

public enum UM_TimeSpan
{
    ALL_TIME
}

public enum UM_CollectionType
{
    GLOBAL
}

public class UM_Score
{
    public long LongScore;
}

public class UM_Leaderboard
{
    private readonly long best;

    public UM_Leaderboard(long best) => this.best = best;

    public UM_Score GetCurrentPlayerScore(UM_TimeSpan timeSpan, UM_CollectionType collection) => new UM_Score { LongScore = best };
}

public class UM_LeaderboardResult : Result
{
    public readonly UM_Leaderboard Leaderboard;

    public UM_LeaderboardResult(UM_Leaderboard leaderboard, Error error) : base(error) => Leaderboard = leaderboard;
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    public static event Action<UM_LeaderboardResult> ActionScoreSubmitted = delegate { };

    private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
    private readonly Dictionary<string, float> achievements = new Dictionary<string, float>();

    static UM_GameServiceManager()
    {
        Host.Resetting += () => ActionScoreSubmitted = delegate { };
    }

    public void Connect() => GooglePlayConnection.Instance.Connect();

    public void Disconnect() => GooglePlayConnection.Instance.Disconnect();

    /// <summary>Kept only while connected; the answer carries the best score so far.</summary>
    public void SubmitScore(string leaderboardId, long score)
    {
        bool connected = GooglePlayConnection.Instance.IsConnected;
        bestScores.TryGetValue(leaderboardId, out long best);
        if (connected)
            bestScores[leaderboardId] = best = Math.Max(best, score);
        ActionScoreSubmitted(new UM_LeaderboardResult(new UM_Leaderboard(best), connected ? null : new Error("Not connected")));
    }

    public float GetAchievementProgress(string id) => achievements.TryGetValue(id, out float progress) ? progress : 0f;

    public void UnlockAchievement(string id) => achievements[id] = 100f;
}
