/*
 * Scene buttons: restart resets the cube before the terrain, and exit loads the main menu scene.
 */
using UnityEngine;

namespace CubeTubeHalf
{
	public class GameRace : MonoBehaviour {

		public GameCube gameCube_;
		public GameTerrain gameTerrain_;

		private void RestartGame()
		{
			gameCube_.RestartGame();
			gameTerrain_.RestartGame();
		}

		public void RestartButton()
		{
			RestartGame();
		}

		public void ExitGame()
		{
			Application.LoadLevel("MainMenuScene");
		}
	}
}
