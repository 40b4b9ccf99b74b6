// Builds the Unity scene "CubeTubeHalf": the older half-tube cube game with its terrain, camera, race and two buttons.
using CubeTubeHalf;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CubeTubePlayer
{
    public static partial class Scenes
    {
        /// <summary>
        /// The objects are wired to each other directly: race, terrain, camera and cube hold
        /// references to one another, set here instead of being looked up.
        /// </summary>
        static void CubeTubeHalfScene()
        {
            GameObject raceObject = Build.Go("GameRace");
            GameRace race = raceObject.AddComponent<GameRace>();
            // The chained assignment gives the race its terrain and also keeps the terrain in a
            // local for the settings below.
            GameTerrain terrain = race.gameTerrain_ = Build.Go("GameTerrain").AddComponent<GameTerrain>();
            terrain.gameTerrainConfig_ = TerrainConfig(Prefabs.Get());
            terrain.tubeAngleMax_ = 2f;
            terrain.tubeAngleStep_ = 0.25f;
            terrain.tubeAngleLength_ = 16;
            GameCamera camera = Build.Go("Main Camera").AddComponent<GameCamera>();
            camera.gameObject.AddComponent<Camera>();
            camera.cameraAngleX_ = 10f;
            camera.cameraPositionX_ = 2f;
            // One GameCube component becomes the race's cube, the camera's target and the local
            // used below.
            GameCube cube = race.gameCube_ = camera.target_ = Build.Go("GameCube").AddComponent<GameCube>();
            // The pendulum swings the cube over 88..252 degrees, inside the eight tiles (79..259) the collision code samples.
            cube.gameType_ = GameCube.GameType.TYPE_STOP_MOVE_GRAVITY;
            cube.gameCamera_ = camera;
            cube.gameTerrain_ = terrain;
            // The swipe controller sits on the race object, not on the cube, although the cube is
            // the one that holds it.
            cube.swipeController_ = raceObject.AddComponent<PageSwipeController>();
            cube.radius_ = 0.1f;
            // Trail and particles are children of the cube, so they move with its transform.
            cube.trailRenderer_ = Build.Go("Trail", cube.transform).AddComponent<TrailRenderer>();
            cube.particleSystem_ = Build.Go("Particles", cube.transform).AddComponent<ParticleSystem>();
            cube.particleSystemRotationAngleMax_ = 30f;
            RectTransform canvas = MakeCanvas("Canvas", null);
            Build.Go("EventSystem").AddComponent<EventSystem>();
            // Both buttons sit at y 560, near the top of the 1280-high canvas, at x -200 and 200
            // with width 300, so they do not overlap.
            Btn("RestartButton", canvas, "RESTART", race.RestartButton, -200, 560, 300);
            Btn("ExitButton", canvas, "EXIT", race.ExitGame, 200, 560, 300);
        }
    }
}
