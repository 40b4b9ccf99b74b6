/*
 * Static event hub between game flow and listeners such as MassGameCustom: each event has an Add
 * method, a Remove method and a raise method. Add removes the delegate before adding it, so
 * registering the same handler twice leaves one subscription, and raising an event with no
 * subscribers does nothing. Because the events are static they outlive scenes and objects, so a
 * subscriber stays referenced until it removes itself.
 */
using System;

using UnityEngine;

namespace CubeTube
{
    public class MassGameCustomActions : MonoBehaviour
    {
        /// <summary>
        /// Listeners receive the score and whether ads may be shown.
        /// </summary>
        private static event Action<int, bool> eventStartSummaryMenu_;
        public static void AddStartSummaryMenuListener(Action<int, bool> _eventStartSummaryMenu)
        {
            // Removing a delegate that isn't subscribed has no effect, so on the first
            // registration only the add happens.
            RemoveStartSummaryMenuListener(_eventStartSummaryMenu);
            eventStartSummaryMenu_ += _eventStartSummaryMenu;
        }
        public static void RemoveStartSummaryMenuListener(Action<int, bool> _eventStartSummaryMenu)
        {
            eventStartSummaryMenu_ -= _eventStartSummaryMenu;
        }
        public static void EventStartSummaryMenu(int _score, bool _canShowAds)
        {
            // Handlers run synchronously in subscription order, and an exception in one stops the
            // ones after it.
            if (eventStartSummaryMenu_ != null)
            {
                eventStartSummaryMenu_(_score, _canShowAds);
            }
        }

        private static event Action<bool> eventStartMainMenu_;
        public static void AddStartMainMenuListener(Action<bool> _eventStartMainMenu)
        {
            RemoveStartMainMenuListener(_eventStartMainMenu);
            eventStartMainMenu_ += _eventStartMainMenu;
        }
        public static void RemoveStartMainMenuListener(Action<bool> _eventStartMainMenu)
        {
            eventStartMainMenu_ -= _eventStartMainMenu;
        }
        public static void EventStartMainMenu(bool _canShowAds)
        {
            if (eventStartMainMenu_ != null)
            {
                eventStartMainMenu_(_canShowAds);
            }
        }
        
        private static event Action eventStartGame_;
        public static void AddStartGameListener(Action _eventStartGame)
        {
            RemoveStartGameListener(_eventStartGame);
            eventStartGame_ += _eventStartGame;
        }
        public static void RemoveStartGameListener(Action _eventStartGame)
        {
            eventStartGame_ -= _eventStartGame;
        }
        public static void EventStartGame()
        {
            if (eventStartGame_ != null)
            {
                eventStartGame_();
            }
        }

        /// <summary>
        /// A plain static delegate rather than an event, used through the same Add, Remove and
        /// raise pattern as the events above; the share and skins-unlocked delegates below work the
        /// same way.
        /// </summary>
        private static Action<float> eventChangeDistance_;
        public static void EventChangeDistance(float _distance)
        {
            if (eventChangeDistance_ != null)
            {
                eventChangeDistance_(_distance);
            }
        }
        public static void AddChangeDistanceListener(Action<float> _eventChangeDistance)
        {
            RemoveChangeDistanceListener(_eventChangeDistance);
            eventChangeDistance_ += _eventChangeDistance;
        }

        public static void RemoveChangeDistanceListener(Action<float> _eventChangeDistance)
        {
            eventChangeDistance_ -= _eventChangeDistance;
        }

        private static Action eventShare_;
        public static void EventShare()
        {
            if (eventShare_ != null)
            {
                eventShare_();
            }
        }
        public static void AddShareListener(Action _eventShare)
        {
            RemoveShareListener(_eventShare);
            eventShare_ += _eventShare;
        }
        public static void RemoveShareListener(Action _eventShare)
        {
            eventShare_ -= _eventShare;
        }

        private static Action<int> eventSkinsUnlocked_;
        public static void EventSkinsUnlocked(int _skinsUnlocked)
        {
            if (eventSkinsUnlocked_ != null)
            {
                eventSkinsUnlocked_(_skinsUnlocked);
            }
        }
        public static void AddSkinsUnlockedListener(Action<int> _eventSkinsUnlocked)
        {
            RemoveSkinsUnlockedListener(_eventSkinsUnlocked);
            eventSkinsUnlocked_ += _eventSkinsUnlocked;
        }

        public static void RemoveSkinsUnlockedListener(Action<int> _eventSkinsUnlocked)
        {
            eventSkinsUnlocked_ -= _eventSkinsUnlocked;
        }
    }
}
