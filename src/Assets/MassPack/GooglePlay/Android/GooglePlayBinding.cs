/*
 * Forwards C# calls to a Java Google Play plugin through Unity's Android JNI wrappers. InitPlugin
 * fills three static handles lazily: the current activity, the plugin class and the plugin
 * instance. Validate checks all three together. Every public method guards the same way: it
 * initializes if any handle is missing, checks again, and returns quietly if the plugin is still
 * not reachable (IsAuthenticated returns false). Most calls are then posted to the activity's UI
 * thread through runOnUiThread. IsAuthenticated and OnDestroy call the plugin directly on the
 * calling thread.
 */
using UnityEngine;

namespace BrataDor.GooglePlay
{
	public class GooglePlayBinding
	{
		private static AndroidJavaObject	activityContext_ = null;
		private static AndroidJavaClass		pluginClass_ = null;
		private static AndroidJavaObject	androidGooglePlayPlugin_ = null;

		/// <summary>
		/// True only when all three handles are set; a partial setup counts as not ready.
		/// </summary>
		private static bool Validate()
		{
			if(androidGooglePlayPlugin_ == null)
			{
				return false;
			}

			if(activityContext_ == null)
			{
				return false;
			}

			if(pluginClass_ == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Fills only the handles that are still null, so repeat calls reuse what already exists.
		/// The using block disposes the UnityPlayer class handle once currentActivity has been
		/// read, but the activity object itself is kept.
		/// </summary>
		private static void InitPlugin()
		{
			if(activityContext_ == null)
			{
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					activityContext_ = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				}
			}

			if(pluginClass_ == null)
			{
				pluginClass_ = new AndroidJavaClass("com.solvavo.unityandroidgoogleplayplugin.GooglePlayPlugin");
			}

			// setContext runs once, right after the plugin instance is first obtained, and passes
			// it the activity read above.
			if(pluginClass_ != null && androidGooglePlayPlugin_ == null)
			{
				androidGooglePlayPlugin_ = pluginClass_.CallStatic<AndroidJavaObject>("instance");
				androidGooglePlayPlugin_.Call("setContext", activityContext_);
			}
		}

		public static void Init() {
			if(Validate() == false)
			{
				InitPlugin();
			}

			if(Validate() == false)
			{
				return;
			}

			// The runnable executes later on the Android UI thread, not on the thread that called
			// Init, so Init returns before the plugin call runs.
			AndroidJavaRunnable	_runOnUiThread = delegate()
			{
				androidGooglePlayPlugin_.Call("Init");
			};
			
			activityContext_.Call("runOnUiThread", _runOnUiThread);
		}
		
		public static void Authenticate()
		{
			if(Validate() == false)
			{
				InitPlugin();
			}
			
			if(Validate() == false)
			{
				return;
			}
			
			AndroidJavaRunnable	_runOnUiThread = delegate()
			{
				androidGooglePlayPlugin_.Call("Authenticate");
			};
			
			activityContext_.Call("runOnUiThread", _runOnUiThread);
		}

		public static bool IsAuthenticated()
		{
			if(Validate() == false)
			{
				InitPlugin();
			}

			if(Validate() == false)
			{
				return false;
			}

			// Called synchronously rather than posted, because the bool has to come back to the
			// caller.
			return androidGooglePlayPlugin_.Call<bool>("IsAuthenticated");
		}

		public static void OnPause() {
			if(Validate() == false)
			{
				InitPlugin();
			}
			
			if(Validate() == false)
			{
				return;
			}

			AndroidJavaRunnable	_runOnUiThread = delegate()
			{
				androidGooglePlayPlugin_.Call("OnPause");
			};
			
			activityContext_.Call("runOnUiThread", _runOnUiThread);
		}
		
		public static void OnResume() {
			if(Validate() == false)
			{
				InitPlugin();
			}
			
			if(Validate() == false)
			{
				return;
			}
			
			AndroidJavaRunnable	_runOnUiThread = delegate()
			{
				androidGooglePlayPlugin_.Call("OnResume");
			};
			
			activityContext_.Call("runOnUiThread", _runOnUiThread);
		}
		
		public static void OnDestroy() {
			if(Validate() == false)
			{
				InitPlugin();
			}
			
			if(Validate() == false)
			{
				return;
			}

			androidGooglePlayPlugin_.Call("OnDestroy");
		}
		
		public static void ShowAchievementsUI()
		{
			if(Validate() == false)
			{
				InitPlugin();
			}
			
			if(Validate() == false)
			{
				return;
			}
			
			AndroidJavaRunnable	_runOnUiThread = delegate()
			{
				androidGooglePlayPlugin_.Call("ShowAchievementsUI");
			};
			
			activityContext_.Call("runOnUiThread", _runOnUiThread);
		}
		
		public static void ShowLeaderboardUI() {
			if(Validate() == false)
			{
				InitPlugin();
			}
			
			if(Validate() == false)
			{
				return;
			}
			
			AndroidJavaRunnable	_runOnUiThread = delegate()
			{
				androidGooglePlayPlugin_.Call("ShowLeaderboardUI");
			};
			
			activityContext_.Call("runOnUiThread", _runOnUiThread);
		}
		
		/// <summary>
		/// The delegate captures the arguments and forwards them unchanged when the UI thread runs
		/// it. userData defaults to 0.
		/// </summary>
		public static void UpdateAchievementProgress(string achievementId, float progress, int userData = 0)
		{
			if(Validate() == false)
			{
				InitPlugin();
			}
			
			if(Validate() == false)
			{
				return;
			}
			
			AndroidJavaRunnable	_runOnUiThread = delegate()
			{
				androidGooglePlayPlugin_.Call("UpdateAchievementProgress", achievementId, progress, userData);
			};
			
			activityContext_.Call("runOnUiThread", _runOnUiThread);
		}
		
		public static void SubmitScore(string leaderboardId, long score, int userData = 0)
		{
			if(Validate() == false)
			{
				InitPlugin();
			}
			
			if(Validate() == false)
			{
				return;
			}
			
			AndroidJavaRunnable	_runOnUiThread = delegate()
			{
				androidGooglePlayPlugin_.Call("SubmitScore", leaderboardId, score, userData);
			};
			
			activityContext_.Call("runOnUiThread", _runOnUiThread);
		}
	}

}
