/*
 * Holds a serializable list of leaderboard entries, each mapping one logical id to iOS, Android
 * and Amazon values, with private helpers that append an empty entry or remove one by index.
 */
using System.Collections.Generic;

[System.Serializable]
public class MassPackData
{
    [System.Serializable]
    public class GameCenterLeaderboardId
    {
        public string id_;

        public string iosId_;

        public string androidId_;

        public string amazonId_;
    }

    /// <summary>
    /// Capacity 3 only reserves space; the list starts empty.
    /// </summary>
    public List<GameCenterLeaderboardId> GameCenterLeaderboardIdList_ = new List<GameCenterLeaderboardId>(3);

    private void AddGameCenterLeaderboardId()
    {
        GameCenterLeaderboardIdList_.Add(new GameCenterLeaderboardId());
    }

    private void RemoveGameCenterLeaderboardId(int index)
    {
        GameCenterLeaderboardIdList_.RemoveAt(index);
    }
}
