// Stand-in for Google Play Games sign-in, which can't be had here: sign-in succeeds at once, and
// the scores and achievements reported are kept and shown by its leaderboard and achievements UI.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		readonly SortedDictionary<string, long> bestScores = new SortedDictionary<string, long>(StringComparer.Ordinal);
		readonly SortedDictionary<string, double> achievements = new SortedDictionary<string, double>(StringComparer.Ordinal);

		public bool authenticated { get; private set; }
		public ILocalUser localUser => this;

		// Makes Play Games the active social platform.
		public static PlayGamesPlatform Activate() {
			if (!(Social.Active is PlayGamesPlatform)) {
				Social.Active = new PlayGamesPlatform();
			}
			return (PlayGamesPlatform)Social.Active;
		}

		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			bestScores[board] = Math.Max(score, bestScores.GetValueOrDefault(board));
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			achievements[achievementID] = progress;
			callback(true);
		}

		public void ShowLeaderboardUI() =>
			Debug.Log("Leaderboards: " + string.Join(", ", bestScores.Select(board => board.Key + " " + board.Value)));

		public void ShowAchievementsUI() =>
			Debug.Log("Achievements: " + string.Join(", ", achievements.Select(achievement => achievement.Key + " " + achievement.Value + "%")));
	}
}
