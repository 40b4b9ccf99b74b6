// Builds MainMenuScene, its gameplay half: save, skins, terrain, cube, cameras, colours, optimisation and sound.
using System;
using System.Linq;
using CubeTube;
using UnityEngine;
using UnityEngine.Audio;
using UnityStandardAssets.ImageEffects;
using SkinCost = GameCubeSkinConfig.SkinCostType;

namespace CubeTubePlayer
{
    public static partial class Scenes
    {
        /// <summary>
        /// Every gameplay object of the menu scene is wired by hand, and each one exists before
        /// another object's field points at it. The menus follow the race because Menus takes the
        /// race. The colours follow the menus because the logo is read from them. Sound and
        /// optimisation come last because they take the cube, the colours and the terrain. The
        /// developer flag is used here only to pass on to Menus.
        /// </summary>
        static void MainMenuScene(bool developer)
        {
            Prefabs p = Prefabs.Get();
            Build.Go("GameSave").AddComponent<GameSave>();
            // The skin list is built once here, and the cube further down gets this same
            // component.
            GameCubeSkinConfig skins = Build.Go("GameCubeSkinConfig").AddComponent<GameCubeSkinConfig>();
            skins.skins = Skins(p);
            // The terrain config gets its own GameObject and is shared by the terrain and, further
            // down, by GameOptimization.
            GameTerrainConfig terrainConfig = TerrainConfig(p);

            GameObject cameraObject = Build.Go("GameCamera");
            Camera camera = cameraObject.AddComponent<Camera>();
            // The background is a child of the camera's object, so it moves and turns with the
            // game camera. Its material is read back below as the colours' tunnel background.
            GameObject background = p.Model("Background", Build.Mat("TunelBg"), cameraObject.transform);
            QuadFillScreen fill = background.AddComponent<QuadFillScreen>();
            fill.camera_ = camera;
            fill.distance_ = 100f;
            Camera uiCamera = Build.Go("UiCamera").AddComponent<Camera>();
            uiCamera.transform.position = new Vector3(0f, 0f, -100f);

            GameObject raceObject = Build.Go("GameRace");
            GameRace race = raceObject.AddComponent<GameRace>();
            PageSwipeController swipe = raceObject.AddComponent<PageSwipeController>();
            // The chained assignment stores the new component in the race's field and keeps it in
            // a local for the wiring below. Cube and terrain are children of the race object, so
            // they move with it.
            GameCube cube = race.gameCube_ = Build.Go("GameCube", raceObject.transform).AddComponent<GameCube>();
            GameTerrain terrain = race.gameTerrain_ = Build.Go("GameTerrain", raceObject.transform).AddComponent<GameTerrain>();
            terrain.gameTerrainConfig_ = terrainConfig;
            terrain.tubeAngleMin_ = 0.5f;
            terrain.tubeAngleMax_ = 2f;
            terrain.tubeAngleStep_ = 0.25f;
            terrain.tubeAngleLength_ = 16;
            terrain.terrainBackground_ = Build.Go("TerrainBackground", terrain.transform).transform;

            // The GameCamera sits on the same object as the Camera and the background. It and the
            // cube point at each other: cube.gameCamera_ here, target_ on the next line.
            GameCamera gameCamera = cube.gameCamera_ = cameraObject.AddComponent<GameCamera>();
            gameCamera.target_ = cube;
            gameCamera.cameraAngleX_ = 10f;
            gameCamera.cameraPositionX_ = 1f;
            gameCamera.cameraMoveRight_ = 60f;
            gameCamera.menuCameraPosition_ = new Vector3(0f, -1f, -12f);
            gameCamera.menuCameraRotationAngles_ = new Vector3(5f, 0f, 0f);

            cube.gameType_ = GameCube.GameType.TYPE_STOP_MOVE_GRAVITY;
            cube.radius_ = 0.1f;
            cube.gameCubeSkinConfig_ = skins;
            cube.swipeController_ = swipe;
            cube.gameTerrain_ = terrain;
            // Both particle systems are children of the cube, so they follow it. The trail is a
            // child of the race object instead, so its own transform does not follow the cube's.
            cube.menuParticleSystem_ = Build.Go("MenuParticles", cube.transform).AddComponent<ParticleSystem>();
            cube.gameParticleSystem_ = Build.Go("GameParticles", cube.transform).AddComponent<ParticleSystem>();
            cube.realTrailRenderer_ = Build.Go("Trail", raceObject.transform).AddComponent<RealTrailRenderer>();
            // This config has the same shape as each skin's trailConfig_ in Skins and uses the
            // same plain material.
            cube.realTrailRenderer_.config_ = new RealTrailRenderer.RealTrailRendererConfig { material_ = p.Plain };

            // This must run before the colours block, because the logo image is taken from
            // flow.mainMenu_.
            MenuFlow flow = Menus(race, uiCamera, developer);

            GameTerrainColors colors = Build.Go("GameTerrainColors").AddComponent<GameTerrainColors>();
            // There are two colour sets, each made from a tile colour and an enemy colour. For the
            // first, tile (0.2, 0.5, 1) gives a dark of (0.06, 0.15, 0.3), used for tunnel,
            // camera, fog and holes, and a tile shadow of (0.1, 0.25, 0.5).
            colors.TerrainColorSets = new[] { ColorSet(new Color(0.2f, 0.5f, 1f, 1f), new Color(1f, 0.2f, 0.3f, 1f)), ColorSet(new Color(1f, 0.6f, 0.1f, 1f), new Color(0.5f, 0f, 1f, 1f)) };
            colors.Kamera = camera;
            // sharedMaterial is the material asset the renderer uses, so reading it does not make
            // a per-renderer copy as reading .material would.
            colors.TunelBg = background.GetComponent<MeshRenderer>().sharedMaterial;
            colors.KameraGradient = Build.Mat("KameraGradient");
            colors.Gradient = Build.Go("Gradient", cameraObject.transform).transform;
            colors.TileDefault = p.TileDefault;
            colors.TileEnemy = p.TileEnemy;
            colors.TileHole = p.TileHole;
            colors.OverlayStandardMaterial = Build.Mat("OverlayStandard");
            // The logo is taken from the main menu's first child. If that child has no Image,
            // GetComponent gives null. If the menu has no children, GetChild throws.
            colors.Logo = flow.mainMenu_.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();

            // Sound takes the cube and the colours, so it is built after both.
            GameSoundManager sound = Sound(cube, colors);
            GameOptimization optimization = Build.Go("GameOptimization").AddComponent<GameOptimization>();
            optimization.terrainConfig_ = terrainConfig;
            // The one colour component is wrapped in a single-entry array.
            optimization.terrainColor_ = new[] { colors };
            optimization.gameTerrain_ = terrain;
            optimization.bloomOptimized_ = cameraObject.AddComponent<BloomOptimized>();
            optimization.gameSoundManager_ = sound;
            // Index 0 sets only low terrain, 1 sets low terrain plus bloom, and 2 sets only bloom.
            // Any field not named keeps the value the class gives it.
            optimization.optimizationLevels_ = new[]
            {
                new GameOptimization.OptimizationLevel { terrainConfigIsLow_ = true },
                new GameOptimization.OptimizationLevel { terrainConfigIsLow_ = true, bloomEnabled_ = true },
                new GameOptimization.OptimizationLevel { bloomEnabled_ = true },
            };
        }

        /// <summary>
        /// Four skins are built from parallel arrays indexed by i. Index 1, for example, is a BUY
        /// skin with value 50 and a gold tint, using Cubes[1] and SkinNames[1]. Prefabs.SkinNames
        /// and p.Cubes need at least four entries, or the indexing throws.
        /// </summary>
        static GameCubeSkinConfig.CubeSkin[] Skins(Prefabs p)
        {
            SkinCost[] costs = { SkinCost.FREE, SkinCost.BUY, SkinCost.RENT_IN_MENU, SkinCost.RENT_IN_SUMMARY };
            int[] values = { 0, 50, 3, 3 };
            Color[] tints = { Color.white, new Color(1f, 0.8f, 0.2f, 1f), new Color(0.2f, 1f, 0.6f, 1f), new Color(0.7f, 0.7f, 1f, 1f) };
            // ToArray runs the Select at once, so every Build.Mat call happens here. Every skin
            // except index 0, the free one, is marked unknown. Each material is named from the
            // skin name plus the MaterialType name, as in SkinNames[2] + "CubeGlow".
            return Enumerable.Range(0, costs.Length).Select(i => new GameCubeSkinConfig.CubeSkin
            {
                id_ = i,
                name_ = Prefabs.SkinNames[i],
                cubePrefab_ = p.Cubes[i],
                cubeDeathHitPrefab_ = Death(p.DeathHit, tints[i]),
                cubeDeathFallPrefab_ = Death(p.DeathFall, tints[i]),
                cubeUnknownUnlockPrefab_ = Death(p.Unlock, tints[i]),
                materials_ = new[] { GameCubeSkinConfig.MaterialType.Cube, GameCubeSkinConfig.MaterialType.CubeGlow, GameCubeSkinConfig.MaterialType.CubeUnknown }
                    .Select(t => new GameCubeSkinConfig.MaterialConfig { type_ = t, material_ = Build.Mat(Prefabs.SkinNames[i] + t), materialColors_ = Tint(tints[i]) }).ToArray(),
                trailConfig_ = new RealTrailRenderer.RealTrailRendererConfig { material_ = p.Plain },
                animatorController_ = p.CubeAnimator,
                costType_ = costs[i],
                value_ = values[i],
                idleAnimation_ = "idle",
                isUnknown_ = i > 0,
            }).ToArray();
        }

        /// <summary>
        /// Tint gives two entries: _Light is the colour as given, and _Dark is half its RGB with
        /// alpha 1. White gives a dark of (0.5, 0.5, 0.5, 1).
        /// </summary>
        static GameCubeSkinConfig.MaterialColor[] Tint(Color c)
        {
            return new[] { new GameCubeSkinConfig.MaterialColor { colorName_ = GameCubeSkinConfig.MaterialColorName._Light, color_ = c }, new GameCubeSkinConfig.MaterialColor { colorName_ = GameCubeSkinConfig.MaterialColorName._Dark, color_ = Dim(c, 0.5f) } };
        }

        /// <summary>
        /// Each death config gets one material named after the prefab and tinted by Tint. The
        /// prefab must not be null, since its name is read.
        /// </summary>
        static GameCubeSkinConfig.DeathConfig Death(GameObject prefab, Color c)
        {
            return new GameCubeSkinConfig.DeathConfig { deathPrefab_ = prefab, materials_ = new[] { new GameCubeSkinConfig.MaterialDeathConfig { material_ = Build.Mat(prefab.name), materialColors_ = Tint(c) } } };
        }

        // Pattern rows are 9 tiles across the half-pipe: E enemy, H hole, C coin on ground, anything else ground.
        static GameTerrainConfig TerrainConfig(Prefabs p)
        {
            GameTerrainConfig c = Build.Go("GameTerrainConfig").AddComponent<GameTerrainConfig>();
            c.collectableStartDistanceMin_ = 4;
            c.collectableStartDistanceMax_ = 8;
            c.collectableDistanceMin_ = 10;
            c.collectableDistanceMax_ = 20;
            // The chained assignment gives both fields the same one-element array instance, so the
            // low and standard sets share it.
            c.standardTerrainPrefabs = c.standardTerrainPrefabsLow = new[] { p.Ground };
            // E maps to the enemy prefab and H to p.Empty. C is a collectable and goes in its own
            // list on the next line. Char gives prefabLow the same prefab as prefab.
            c.customPrefabs = new[] { Char("E", p.Enemy), Char("H", p.Empty) };
            c.collectablePrefabs = new[] { Char("C", p.Coin) };
            // These start values, 10 and 20, equal the difficulties of the two all-ground line
            // groups in c.config below.
            c.difficultyStartLeft_ = 10;
            c.difficultyStartRight_ = 20;
            // Band stores its first argument as distanceMax. The first band has distanceMax 0 and
            // difficulties 1, 2 and -1; the second has distanceMax 60 and difficulties 1 to 4 plus
            // -1. -1 is also the difficulty of the coin rows in c.config.
            c.difficultyConfig = new[] { Band(0, 1, 2, -1), Band(60, 1, 2, 3, 4, -1) };
            // Each Rows entry repeats one row. Difficulties 1 and 2 put three enemies at the left
            // or right end, and 3 and 4 do the same with holes, six rows each. Difficulties 10 and
            // 20 are four plain rows each, and -1 is ten rows with five coins in the middle.
            c.config = new[] { Rows(10, 4, "........."), Rows(20, 4, "........."), Rows(1, 6, "EEE......"), Rows(2, 6, "......EEE"), Rows(3, 6, "HHH......"), Rows(4, 6, "......HHH"), Rows(-1, 10, "..CCCCC..") };
            return c;
        }

        static GameTerrainConfig.TerrainPrefab Char(string type, GameObject prefab) { return new GameTerrainConfig.TerrainPrefab { type = type, prefab = prefab, prefabLow = prefab }; }
        static GameTerrainConfig.TerrainDifficultyConfig Band(int from, params int[] difficulties) { return new GameTerrainConfig.TerrainDifficultyConfig { distanceMax = from, difficulty = difficulties }; }
        /// <summary>
        /// Enumerable.Repeat gives count references to the same string, and a count of 0 gives an
        /// empty line array.
        /// </summary>
        static GameTerrainConfig.TerrainLineConfig Rows(int difficulty, int count, string row) { return new GameTerrainConfig.TerrainLineConfig { difficulty = difficulty, line = Enumerable.Repeat(row, count).ToArray() }; }

        /// <summary>
        /// The three-argument Color constructor sets alpha to 1, so a dimmed colour is opaque
        /// whatever c.a was.
        /// </summary>
        static Color Dim(Color c, float f) { return new Color(c.r * f, c.g * f, c.b * f); }

        /// <summary>
        /// All sixteen fields come from two inputs plus fixed bloom values. Dark is the tile colour
        /// at 30 % and serves as tunnel, camera, fog and hole colour, and the shadows are at 50 %.
        /// </summary>
        static GameTerrainColors.TerrainColorSet ColorSet(Color tile, Color enemy)
        {
            Color dark = Dim(tile, 0.3f);
            return new GameTerrainColors.TerrainColorSet
            {
                TunelBg = dark, CameraBg = dark, CameraGradient = tile, CameraGradientUp = dark, FogColor = dark,
                TileDefault = tile, TileDefaultShadow = Dim(tile, 0.5f), TileEnemy = enemy, TileEnemyShadow = Dim(enemy, 0.5f), TileHole = dark, TileHoleShadow = dark,
                OverlayStandard = tile, Logo = tile, BloomThreshhold = 0.5f, BloomIntensivity = 1f, BloomBlurSize = 1f,
            };
        }

        static GameSoundManager Sound(GameCube cube, GameTerrainColors colors)
        {
            GameObject g = Build.Go("GameSoundManager");
            GameSoundManager s = g.AddComponent<GameSoundManager>();
            // The helper makes one child object per sound, named like its clip. Names starting
            // with "Music" pass 122.88 as Build.Clip's second argument and loop. Every other name
            // passes 1 and does not loop.
            Func<string, AudioSource> source = name =>
            {
                AudioSource a = Build.Go(name, g.transform).AddComponent<AudioSource>();
                a.clip = Build.Clip(name, name.StartsWith("Music") ? 122.88f : 1f);
                a.loop = name.StartsWith("Music");
                return a;
            };
            s.gameCube_ = cube;
            s.gameTerrainColors_ = colors;
            s.audioMixer_ = new AudioMixer { name = "GameMixer" };
            // -80 is the bottom of a Unity audio mixer's decibel range, which is silence.
            s.master_volume_off = -80f;
            s.tube_curve_max = 1f;
            s.drums_volume_min = -80f;
            s.musicMainLoop_ = source("MusicMainLoop");
            // The main loop is the same AudioSource as the first entry of musicLoops_, not a
            // second source.
            s.musicLoops_ = new[] { s.musicMainLoop_, source("MusicDrums") };
            // The direction-change sound is one collection holding one source.
            s.soundChangeDirection_ = new[] { new GameSoundManager.AudioSourceCollection { sounds_ = new[] { source("SoundChangeDirection") } } };
            s.soundChangeColor_ = new[] { source("SoundChangeColor") };
            s.soundStart_ = new[] { source("SoundStart") };
            s.soundDeath_ = new[] { source("SoundDeath") };
            s.soundMenuButtonPressed_ = source("SoundMenuButton");
            s.soundCollideWithCollectableSound_ = source("SoundCoin");
            return s;
        }
    }
}
