/*
 * Forwards menu actions to the race's cube and terrain: pausing and unpausing go to the cube only,
 * and exiting loads the scene named "MainMenuScene".
 */
using UnityEngine;

namespace CubeTube{
    public class GameRace : MonoBehaviour
    {
        public GameCube gameCube_;
        public GameTerrain gameTerrain_;

        void RestartGame()
        {
            gameCube_.RestartGame();
            gameTerrain_.RestartGame();
        }

        public void RestartButton()
        {
        }

        public void ExitGame()
        {
            Application.LoadLevel("MainMenuScene");
        }

        public void PauseGame()
        {
            gameCube_.PauseGame();
        }

        public void UnpauseGame()
        {
            gameCube_.UnpauseGame();
        }
    }
    
}
