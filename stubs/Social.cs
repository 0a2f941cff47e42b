// Stand-in for the sign-in and game services (UnityEngine.Social, UnityEngine.SocialPlatforms and
// Google Play Games), written for this project. Nobody is signed in unless a test says so
// (SignInForTest); reported scores and achievements are kept for the run.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		long value { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public string userName { get; set; } = string.Empty;
			public string id { get; set; } = "0";
			public bool authenticated;

			public void Authenticate(Action<bool> callback)
			{
				authenticated = acceptedName != null;
				if(authenticated) userName = acceptedName;
				callback(authenticated);
			}
		}

		static LocalUser user = new LocalUser();
		static string acceptedName;
		internal static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		internal static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		static Social()
		{
			EngineHost.reset += () =>
			{
				user = new LocalUser();
				acceptedName = null;
				scores.Clear();
				achievements.Clear();
			};
		}

		internal static bool signedIn { get { return user.authenticated; } }

		/// <summary>Only a test calls this: the next sign-in succeeds as this player.</summary>
		public static void SignInForTest(string playerName) { acceptedName = playerName; }

		public static ILocalUser localUser { get { return user; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if(user.authenticated) achievements[achievementID] = progress;
			callback(user.authenticated);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if(user.authenticated) scores[board] = score;
			callback(user.authenticated);
		}

		/// <summary>
		/// Writes the kept scores to the log instead of opening the platform's leaderboard view.
		/// </summary>
		public static void ShowLeaderboardUI()
		{
			Debug.Log("Leaderboards" + (user.authenticated ? "" : ": not signed in"));
			foreach(KeyValuePair<string, long> s in scores) Debug.Log("  " + s.Key + ": " + s.Value);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Achievements" + (user.authenticated ? "" : ": not signed in"));
			foreach(KeyValuePair<string, double> a in achievements) Debug.Log("  " + a.Key + ": " + a.Value + "%");
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardCollection { Public, Social }
	public enum LeaderboardStart { TopScores, PlayerCentered }
	public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }
	public enum ResponseStatus { Success, NotAuthorized }

	public class LeaderboardScoreData
	{
		public ResponseStatus Status { get; internal set; }
		public IScore PlayerScore { get; internal set; }
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform
	{
		class Score : IScore
		{
			public long value { get; set; }
		}

		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		/// <summary>
		/// start, rowCount, collection and timeSpan are ignored. Only the player's own score for
		/// the board is returned, the last one reported in this run, whereas Google Play Games
		/// loads the rows those arguments choose.
		/// </summary>
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			LeaderboardScoreData data = new LeaderboardScoreData();
			data.Status = UnityEngine.Social.signedIn ? ResponseStatus.Success : ResponseStatus.NotAuthorized;
			if(UnityEngine.Social.signedIn && UnityEngine.Social.scores.TryGetValue(leaderboardId, out long value)) data.PlayerScore = new Score { value = value };
			callback(data);
		}
	}
}
