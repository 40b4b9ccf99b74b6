/*
 * Minimal holder for Unity's IAchievement and IAchievementDescription interfaces. Only id and
 * percentCompleted store values, and every other member returns a fixed default. lastReportedDate
 * returns the current time on each read, and ReportProgress does nothing and never calls its
 * callback.
 */
using UnityEngine;
using System;


namespace BrataDor.GooglePlay
{
	public class GooglePlaySocialAchievement : UnityEngine.SocialPlatforms.IAchievement, UnityEngine.SocialPlatforms.IAchievementDescription
	{
		public string						id { set; get; }
		public double						percentCompleted {set; get; }
		public bool							completed { get { return false; }}
		public bool							hidden { get { return false; }}
		public DateTime						lastReportedDate { get { return DateTime.Now; }}
		public void							ReportProgress(Action<bool> callback) {}
		
		//IAchievementDescription
		public string						title { get { return null; }}
		public Texture2D					image { get { return null; }}
		public string						achievedDescription { get { return null; }}
		public string						unachievedDescription { get { return null; }}
		public int							points { get { return 0; }}
	}
}
