/*
 * Turns incoming plugin results into static C# events and offers static wrappers around
 * GooglePlayBinding. The public instance methods that take a string are the entry points for
 * results. Each one calls a private raiser, which invokes the matching event only if something has
 * subscribed. Score and achievement results carry a response id, converted from the incoming
 * string, plus a success flag. Application pause and quit are passed on to the binding as pause,
 * resume and destroy calls.
 */
using UnityEngine;
using System;

using BrataDor.GooglePlay;

namespace BrataDor.GooglePlay
{
	public class GooglePlayManager : SolvaVo.Collections.Singleton<GooglePlayManager> 
	{
		public static event	Action	eventsAuthenticationSuccess_;
		public static event	Action	eventsAuthenticationFailure_;
		public static event	Action<int, bool>	eventsUpdateAchievementCompleted_;
		public static event	Action<int, bool>	eventsSubmitScoreCompleted_;

		private void EventAuthenticationSuccess()
		{
			// The null check stops a result with no subscribers from throwing.
			if(eventsAuthenticationSuccess_ != null)
			{
				eventsAuthenticationSuccess_();
			}
		}

		private void EventAuthenticationFailure()
		{
			if(eventsAuthenticationFailure_ != null)
			{
				eventsAuthenticationFailure_();
			}
		}

		private void EventUpdateAchievementCompleted(int responseId, bool isSuccess)
		{
			if(eventsUpdateAchievementCompleted_ != null)
			{
				eventsUpdateAchievementCompleted_(responseId, isSuccess);
			}
		}

		private void EventSubmitScoreCompleted(int responseId, bool isSuccess)
		{
			if(eventsSubmitScoreCompleted_ != null)
			{
				eventsSubmitScoreCompleted_(responseId, isSuccess);
			}
		}

		/// <summary>
		/// The string argument is ignored; only the arrival of the call matters.
		/// </summary>
		public void AuthenticationSuccess(string empty)
		{
			EventAuthenticationSuccess();
		}

		public void AuthenticationFailure(string empty)
		{
			EventAuthenticationFailure();
		}

		public void UpdateAchievementCompletedSuccess(string responseId)
		{
			// The response id arrives as text and is converted with QuaneRen.GetIntValueFromString
			// before being raised with isSuccess true. The Failure variant differs only in passing
			// false.
			EventUpdateAchievementCompleted(QuaneRen.GetIntValueFromString(responseId), true);
		}

		public void UpdateAchievementCompletedFailure(string responseId)
		{
			EventUpdateAchievementCompleted(QuaneRen.GetIntValueFromString(responseId), false);
		}

		public void SubmitScoreCompletedSuccess(string responseId)
		{
			EventSubmitScoreCompleted(QuaneRen.GetIntValueFromString(responseId), true);
		}

		public void SubmitScoreCompletedFailure(string responseId)
		{
			EventSubmitScoreCompleted(QuaneRen.GetIntValueFromString(responseId), false);
		}

		/// <summary>
		/// Init and Authenticate go through the singleton's Instance, while the other wrappers call
		/// the binding statically.
		/// </summary>
		public static void Init()
		{
			Instance._Init();
		}

		private void _Init()
		{
			GooglePlayBinding.Init();
		}

		public static void Authenticate()
		{
			Instance._Authenticate();
		}

		private void _Authenticate()
		{
			GooglePlayBinding.Authenticate();
		}

		public static bool IsAuthenticated()
		{
			return GooglePlayBinding.IsAuthenticated();
		}

		public static void ShowAchievementsUI()
		{
			GooglePlayBinding.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			GooglePlayBinding.ShowLeaderboardUI();
		}

		public static void UpdateAchievementProgress(string achievementId, float progress, int userData = 0)
		{
			GooglePlayBinding.UpdateAchievementProgress(achievementId, progress, userData);
		}

		public static void SubmitScore(string leaderboardId, long score, int userData = 0)
		{
			GooglePlayBinding.SubmitScore(leaderboardId, score, userData);
		}

		public void OnApplicationPause(bool pause)
		{
			// A pause value of true sends OnPause; false sends OnResume.
			if(pause)
			{
				GooglePlayBinding.OnPause();
			}
			else
			{
				GooglePlayBinding.OnResume();
			}
		}
		
		public void OnApplicationQuit()
		{
			GooglePlayBinding.OnDestroy();
		}
	}
}
