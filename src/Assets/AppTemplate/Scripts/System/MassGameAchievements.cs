/*
 * Reports leaderboard scores and achievement progress through MassPack's GameCenter calls, and
 * keeps crash, fall and per-game coin counters in GameSave current. While enabled it listens to
 * summary-menu, share and skin-unlock events from MassGameCustomActions, and to a GameCube's die,
 * fall and restart events once AddGameCubeListeners passes one in. Die and fall events only bump
 * saved counters; the summary-menu event later reads the counters back and turns them into
 * percentages.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace CubeTube
{
	public class MassGameAchievements : Singleton<MassGameAchievements>
	{
		#region CONSTANTS

		public const string		LEADERBOARD_BEST_SCORE					= "Best Score";

		public const string		ACHIEVEMENT_SPRINTER					= "Sprinter";
		/// <summary>
		/// The distance goals are compared with &gt;= against the one final score, so a run of 500
		/// completes both Sprinter and Middle Distance Runner.
		/// </summary>
		public const int		ACHIEVEMENT_GOAL_SPRINTER				= 100;

		public const string		ACHIEVEMENT_MIDDLE_DISTANCE_RUNNER		= "Middle Distance Runner";
		public const int		ACHIEVEMENT_GOAL_MIDDLE_DISTANCE_RUNNER	= 500;

		public const string		ACHIEVEMENT_MARATHONER					= "Marathoner";
		public const int		ACHIEVEMENT_GOAL_MARATHONER				= 1000;

		public const string		ACHIEVEMENT_JUNKYARD					= "Junkyard";
		/// <summary>
		/// Junkyard, Oblivion, Unlock Kubes, Beat Score and Collect Gems goals are divisors for a
		/// progress percentage rather than thresholds.
		/// </summary>
		public const int		ACHIEVEMENT_GOAL_JUNKYARD				= 1000;

		public const string		ACHIEVEMENT_OBLIVION					= "Oblivion";
		public const int		ACHIEVEMENT_GOAL_OBLIVION				= 500;

		public const string		ACHIEVEMENT_SHARE_SCORE					= "Share Score";
		public const int		ACHIEVEMENT_GOAL_SHARE_SCORE			= 1;

		public const string 	ACHIEVEMENT_UNLOCK_KUBES				= "Unlock Kubes";
		public const int		ACHIEVEMENT_GOAL_UNLOCK_KUBES			= 5;

		public const string		ACHIEVEMENT_BEAT_SCORE					= "Beat Score";
		public const int		ACHIEVEMENT_GOAL_BEAT_SCORE				= 5;

		public const string		ACHIEVEMENT_COLLECT_GEMS_IN_ONE_GAME	= "Collect Gems In One Game";
		public const int		ACHIEVEMENT_GOAL_COLLECT_GEMS_IN_ONE_GAME = 5;

		public const string		ACHIEVEMENT_COLLECT_GEMS				= "Collect Gems";
		public const int		ACHIEVEMENT_GOAL_COLLECT_GEMS			= 1000;

		#endregion	--------------------------------------------------------------------------------------
		#region VARIABLES

		private GameCube		gameCube_		= null;

		#endregion	--------------------------------------------------------------------------------------


		public static void Initialization()
		{
			// The Instance access is what matters here; the no-op call only gives the fetched
			// reference a use.
			MassGameAchievements instance = MassGameAchievements.Instance;
			instance.DoNothing();
		}

		private void DoNothing(){}

		private void Awake()
		{
			Initialize ();
		}
		
		private void Initialize()
		{

		}
		
		private void OnEnable()
		{
			OnEnableActions();
		}
		
		private void OnDisable()
		{
			OnDisableActions();
		}
		
		private void AddListeners ()
		{
			MassGameCustomActions.AddStartSummaryMenuListener(StartSummaryMenu);
			MassGameCustomActions.AddShareListener(EventShare);
			MassGameCustomActions.AddSkinsUnlockedListener(EventSkinsUnlocked);
		}

		/// <summary>
		/// Keeps the cube so RemoveListeners can unsubscribe from it on disable. Cube listeners are
		/// added only here, not in OnEnable, so after a disable and re-enable this must be called
		/// again.
		/// </summary>
		public static void AddGameCubeListeners(GameCube _gameCube){Instance._AddGameCubeListeners(_gameCube);}
		private void _AddGameCubeListeners(GameCube _gameCube)
		{
			gameCube_ = _gameCube;
			if (gameCube_ != null)
			{
				gameCube_.AddDieListener(EventDie);
				gameCube_.AddDieFallListener(EventDieFall);
				gameCube_.AddRestartListener(EventRestart);
			}
		}

		private void RemoveListeners ()
		{
			MassGameCustomActions.RemoveStartSummaryMenuListener(StartSummaryMenu);
			MassGameCustomActions.RemoveShareListener(EventShare);
			MassGameCustomActions.RemoveSkinsUnlockedListener(EventSkinsUnlocked);

			if (gameCube_ != null)
			{
				gameCube_.RemoveDieListener(EventDie);
				gameCube_.RemoveDieFallListener(EventDieFall);
				gameCube_.RemoveRestartListener(EventRestart);
			}
		}
		
		private void OnEnableActions()
		{
			AddListeners();
		} 
		
		private void OnDisableActions()
		{
			RemoveListeners();
		} 

		/// <summary>
		/// Posts the score, completes the distance goals this run reached, then reports the saved
		/// cumulative counters. Scores of zero or less skip the leaderboard.
		/// </summary>
		private void StartSummaryMenu(int _score, bool _canShowAds)
		{
			// Best Score
			if (_score > 0)
			{
				MassPack.GameCenterReportLeaderboardScore(LEADERBOARD_BEST_SCORE, _score, null, null);
			}
			// Sprinter
			if (_score >= ACHIEVEMENT_GOAL_SPRINTER)
			{
				MassPack.GameCenterReportAchievementProgress(ACHIEVEMENT_SPRINTER, 100.00, null, null);
			}

			// Middle Distance Runner
			if (_score >= ACHIEVEMENT_GOAL_MIDDLE_DISTANCE_RUNNER)
			{
				MassPack.GameCenterReportAchievementProgress(ACHIEVEMENT_MIDDLE_DISTANCE_RUNNER, 100.00, null, null);
			}
			// Marathoner
			if (_score >= ACHIEVEMENT_GOAL_MARATHONER)
			{
				MassPack.GameCenterReportAchievementProgress(ACHIEVEMENT_MARATHONER, 100.00, null, null);
			}
			// 100.00f comes first, so the division is in float: 250 crashes of 1000 gives 25
			// rather than an integer 0. Progress is not capped here, so 1500 crashes reports 150.
			int dieCrash = GameSave.GetDieCrash ();
			// Junkyard
			MassPack.GameCenterReportAchievementProgress(ACHIEVEMENT_JUNKYARD, 100.00f* dieCrash / ACHIEVEMENT_GOAL_JUNKYARD, null, null);
			// Oblivion
			MassPack.GameCenterReportAchievementProgress(ACHIEVEMENT_OBLIVION, 100.00f* GameSave.GetDieFall () / ACHIEVEMENT_GOAL_OBLIVION, null, null);

			int scoreBeat = GameSave.GetScoreBeat ();
			// Beat Score
			MassPack.GameCenterReportAchievementProgress(ACHIEVEMENT_BEAT_SCORE, 100.00f* scoreBeat / ACHIEVEMENT_GOAL_BEAT_SCORE, null, null);

			// Collect Gems In One Game
			if (GameSave.GetLastGameCoins() >= ACHIEVEMENT_GOAL_COLLECT_GEMS_IN_ONE_GAME)
			{
				MassPack.GameCenterReportAchievementProgress(ACHIEVEMENT_COLLECT_GEMS_IN_ONE_GAME, 100.00, null, null);
			}
			// EventRestart resets the per-game coin count checked above, while this total spans
			// all games: 400 gems reports 40 percent.
			int coinsCollected = GameSave.GetCoinsCollected ();
			// Collect Gems
			MassPack.GameCenterReportAchievementProgress(ACHIEVEMENT_COLLECT_GEMS, 100.00f* coinsCollected / ACHIEVEMENT_GOAL_COLLECT_GEMS, null, null);
		}

		private void EventShare()
		{
			MassPack.GameCenterReportAchievementProgress(ACHIEVEMENT_SHARE_SCORE, 100.00, null, null);
		}

		private void EventDie()
		{
			// Only the saved counter changes here; Junkyard and Oblivion progress is sent at the
			// next summary.
			GameSave.AddDieCrash();
		}
		
		private void EventDieFall()
		{
			GameSave.AddDieFall();
		}

		private void EventRestart()
		{
			GameSave.ResetLastGameCoins();
		}

		private void EventSkinsUnlocked(int _skinsUnlocked)
		{
			// The count is divided by 5, so 2 skins reports 40 percent.
			MassPack.GameCenterReportAchievementProgress(ACHIEVEMENT_UNLOCK_KUBES, 100.00f* _skinsUnlocked / ACHIEVEMENT_GOAL_UNLOCK_KUBES, null, null);
		}
		
	}
}
