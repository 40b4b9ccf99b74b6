/*
 * Keeps the player's progress in PlayerPrefs: best score, coin balance, skins, ad-free and sound
 * flags, and lifetime counters for coins collected, deaths and beaten records. Nearly every member
 * is static and reads or writes keys directly. The instance set in Awake only holds the coin and
 * sound listener delegates, and coin changes notify those listeners when an instance exists. A
 * static per-session coin total sits beside the stored values and is cleared through
 * ResetLastGameCoins, while Save forces pending writes to disk.
 */
using System;
using UnityEngine;

namespace CubeTube{
    public class GameSave : MonoBehaviour
    {
        protected static GameSave instance;

        private Action<int> eventAddCoins_;
        private Action<bool> eventSetSoundOn_;

        private static int lastGameCoins_;

        public static GameSave Instance
        {
            get { 
                return instance; 
            }
            set {
                instance = value;
            }
        }

        void Awake()
		{
            instance = this;
        }

		public static int GetBestScore() {
            return PlayerPrefs.GetInt("BestScore", 0);
		}
        /// <summary>
        /// Only a strictly higher score is stored and returns true. ScoreBeat grows only when a
        /// previous best above zero existed, so the first recorded score is not counted: best 0 and
        /// score 12 saves 12 with no beat; best 12 and score 20 saves 20 and adds a beat; score 12
        /// again returns false.
        /// </summary>
        public static bool SetBestScore(int _score)
        {
            int bestScore = GetBestScore();
            if (bestScore < _score)
            {
                PlayerPrefs.SetInt("BestScore", _score);

                if (bestScore > 0)
                {
                    AddScoreBeat();
                }

                return true;
            }
            return false;
        }
        public static void ResetBestScore(){
			PlayerPrefs.SetInt("BestScore", 0);
		}

        public void EventAddCoins(int _coins)
        {
            if (eventAddCoins_ != null)
            {
                eventAddCoins_(_coins);
            }
        }
        public void AddAddCoinsListener(Action<int> _eventAddCoins)
        {
            // Removing first keeps a handler from being subscribed twice, so repeated calls with
            // the same delegate still invoke it once per event.
            RemoveAddCoinsListener(_eventAddCoins);
            eventAddCoins_ += _eventAddCoins;
        }
        public void RemoveAddCoinsListener(Action<int> _eventAddCoins)
        {
            eventAddCoins_ -= _eventAddCoins;
        }

		public static int GetCoins()
		{
            return PlayerPrefs.GetInt("Coins", 0);
		}
		/// <summary>
		/// Also adds the amount to the session total and the lifetime CoinsCollected counter; the
		/// amount is not checked, and the result is true in every case.
		/// </summary>
		public static bool AddCoins(int _coins)
		{
            AddLastGameCoins(_coins);
            int coins = GetCoins();
            PlayerPrefs.SetInt("Coins", coins + _coins);

            // The event is skipped when no GameSave has run Awake, but the stored balance is
            // already updated.
            if (Instance != null)
            {
                Instance.EventAddCoins(_coins);
            }
			return true;
		}
		/// <summary>
		/// Fails with no change when the balance is short, so 5 coins and a cost of 8 returns
		/// false. A successful removal reports a negative amount to the coin listeners and leaves
		/// the session and lifetime totals untouched.
		/// </summary>
		public static bool RemoveCoins(int _coins)
		{
            int coins = GetCoins();
            if (coins < _coins)
            {
                return false;
            }
            PlayerPrefs.SetInt("Coins", coins - _coins);

            if (Instance != null)
            {
                Instance.EventAddCoins(-_coins);
            }
			return true;
		}

        public static void SetSkinUseNumber(int _skinId, int _amount)
        {
            PlayerPrefs.SetInt("SkinUseNumber_" + _skinId, _amount);
        }
        /// <summary>
        /// An unknown skin id reads as 0, the PlayerPrefs default.
        /// </summary>
        public static int GetSkinUseNumber(int _skinId)
        {
			return PlayerPrefs.GetInt("SkinUseNumber_" + _skinId);
        }

        public static void SetActiveSkinId(int _skinId)
        {
            PlayerPrefs.SetInt("ActiveSkinNumber", _skinId);
        }
        /// <summary>
        /// -1 means no skin has been chosen yet.
        /// </summary>
        public static int GetActiveSkinId()
        {
            return PlayerPrefs.GetInt("ActiveSkinNumber", -1);
        }

        public static bool IsAdFree()
        {
            return PlayerPrefs.GetInt("AdFree", 0) == 1;
        }
        public static void SetAdFree(bool _adFree)
        {
            PlayerPrefs.SetInt("AdFree", _adFree ? 1 : 0);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        public void EventSetSoundOn(bool _isSoundOn)
        {
            if (eventSetSoundOn_ != null)
            {
                eventSetSoundOn_(_isSoundOn);
            }
        }
        public void AddSetSoundOnListener(Action<bool> _eventSetSoundOn)
        {
            RemoveSetSoundOnListener(_eventSetSoundOn);
            eventSetSoundOn_ += _eventSetSoundOn;
        }
        public void RemoveSetSoundOnListener(Action<bool> _eventSetSoundOn)
        {
            eventSetSoundOn_ -= _eventSetSoundOn;
        }

        /// <summary>
        /// Sound counts as on until a 0 has been stored.
        /// </summary>
        public static bool IsSoundOn()
        {
            return PlayerPrefs.GetInt("SoundOn", 1) == 1;
        }
        /// <summary>
        /// Only stores the flag; the sound listeners hear of a change only when EventSetSoundOn is
        /// called separately.
        /// </summary>
        public static void SetSoundOn(bool _isOn)
        {
            PlayerPrefs.SetInt("SoundOn", _isOn ? 1 : 0);
        }

        public static void ResetLastGameCoins()
        {
            lastGameCoins_ = 0;
        }
        public static void AddLastGameCoins(int _coins)
        {
            lastGameCoins_ += _coins;
            AddCoinsCollected(_coins);
        }
        public static int GetLastGameCoins()
        {
            return lastGameCoins_;
        }

        public static void AddCoinsCollected(int _coinsCollected)
        {
            int coinsCollected = GetCoinsCollected();
            PlayerPrefs.SetInt("CoinsCollected", coinsCollected + _coinsCollected);
        }
        public static int GetCoinsCollected()
        {
            return PlayerPrefs.GetInt("CoinsCollected", 0);
        }

        public static void AddDieCrash()
        {
            int dieCrash = PlayerPrefs.GetInt("DieCrash", 0);
            PlayerPrefs.SetInt("DieCrash", dieCrash + 1);
        }
        public static int GetDieCrash()
        {
            return PlayerPrefs.GetInt("DieCrash", 0);
        }

        public static void AddDieFall()
        {
            int dieFall = PlayerPrefs.GetInt("DieFall", 0);
            PlayerPrefs.SetInt("DieFall", dieFall + 1);
        }
        public static int GetDieFall()
        {
            return PlayerPrefs.GetInt("DieFall", 0);
        }

        public static void AddScoreBeat()
        {
            int scoreBeat = PlayerPrefs.GetInt("ScoreBeat", 0);
            PlayerPrefs.SetInt("ScoreBeat", scoreBeat + 1);
        }
        public static int GetScoreBeat()
        {
            return PlayerPrefs.GetInt("ScoreBeat", 0);
        }

        public static int GetDieNumber()
        {
            return GetDieCrash() + GetDieFall();
        }
    }
    
}
