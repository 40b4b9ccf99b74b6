/*
 * Displays the menu coin total and applies its pulse scale. On enable it makes sure the shared
 * counter singleton exists and is hooked to saved-coin changes. It then shows the current total
 * and scale at once and subscribes to per-tick updates. Disabling unsubscribes. Both setters cache
 * the last value, so the label and transform are touched only when something changes.
 */
using SolvaVo.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace CubeTube
{
	public class MenuCoinsCounter : MonoBehaviour
	{
		public Text coinsText_;

		/// <summary>
		/// Starts at -1 so the first SetCoinsNumber always writes the label.
		/// </summary>
		private int previousCoins = -1;
		/// <summary>
		/// Starts at 0, so the first SetScale with any real scale (1.0 or more) is applied.
		/// </summary>
		private float previousScale_;

		private void Awake()
		{
            CubeTube.MenuCoinsCounterSingleton.Initialization();
        }

        private void OnEnable()
        {
            CubeTube.MenuCoinsCounterSingleton.CounterOnEnable();

            int coins = MenuCoinsCounterSingleton.GetCurrentCoinsNumber();
			SetCoinsNumber(coins);

			float scale = MenuCoinsCounterSingleton.GetScale();
			SetScale(scale);

			MenuCoinsCounterSingleton.AddCoinsUpdateListener(EventCoinsUpdate);
        }

		private void OnDisable()
		{
			MenuCoinsCounterSingleton.RemoveCoinsUpdateListener(EventCoinsUpdate);
        }

		// MenuCoinsCounterSingleton Events -----------------------------
		private void EventCoinsUpdate(int _coinsAmount, float _scale)
		{
			SetCoinsNumber(_coinsAmount);
			SetScale(_scale);
		}

		private void SetScale(float _scale)
		{
			if (previousScale_ != _scale)
			{
				previousScale_ = _scale;
				transform.localScale = Vector3.one * previousScale_;
			}
		}

		private void SetCoinsNumber(int _coins)
		{
			if (previousCoins != _coins)
			{
				previousCoins = _coins;

                string str = string.Empty;
                str = str.AddInt((uint)previousCoins);
                coinsText_.text = str;
            }
		}
	}
}
