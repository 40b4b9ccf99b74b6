// Plays the game's full-screen movies.
using UnityEngine;

public static class MassMoviePlayer
{
    /// <summary>
    /// Hidden gives no controls and ignores touches, while CancelOnInput, below, lets a touch end
    /// the movie.
    /// </summary>
    public static void StartMovie(string name) { Handheld.PlayFullScreenMovie(name, Color.black, FullScreenMovieControlMode.Hidden); }
    public static void StartMovieTapToSkip(string name) { Handheld.PlayFullScreenMovie(name, Color.black, FullScreenMovieControlMode.CancelOnInput); }
}
