// The prefab set the scenes share: terrain tiles, the coin, the effects and the skins' cubes, with blank placeholder art.
using System;
using CubeTube;
using UnityEngine;

namespace CubeTubePlayer
{
    /// <summary>
    /// The constructor is private, so instances come only from Get.
    /// </summary>
    public sealed class Prefabs
    {
        /// <summary>
        /// Caches the set returned by Get.
        /// </summary>
        static Prefabs current_;

        /// <summary>The prefabs of the running engine, built once after each engine reset.</summary>
        public static Prefabs Get() { return current_ != null && current_.Ground ? current_ : current_ = new Prefabs(); }

        public readonly GameObject Ground, Empty, Enemy, Coin, Collect, DeathHit, DeathFall, Unlock;
        public readonly GameObject[] Cubes;
        /// <summary>
        /// Four vertices form the unit square on the XZ plane at y 0, and triangles (0, 2, 1) and
        /// (2, 3, 1) cover it. Every Model shares this one mesh.
        /// </summary>
        public readonly Mesh Quad = new Mesh { name = "Quad", vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward, new Vector3(1, 0, 1) }, triangles = new[] { 0, 2, 1, 2, 3, 1 } };
        /// <summary>
        /// All four materials use the Standard shader and differ only in name.
        /// </summary>
        public readonly Material TileDefault = Build.Mat("TileDefault"), TileEnemy = Build.Mat("TileEnemy"), TileHole = Build.Mat("TileHole"), Plain = Build.Mat("Plain");
        public readonly RuntimeAnimatorController CubeAnimator = new RuntimeAnimatorController { name = "Cube" };
        /// <summary>
        /// This order fixes the skin ids: Classic 0, Gold 1, Neon 2, Ghost 3. It also fixes the
        /// cube object names, such as "CubeClassic".
        /// </summary>
        public static readonly string[] SkinNames = { "Classic", "Gold", "Neon", "Ghost" };

        Prefabs()
        {
            // Every prefab is created inside the EngineHost.Prefabs() scope, which is disposed
            // when the constructor ends.
            using (EngineHost.Prefabs())
            {
                Ground = Tile("Ground", GameTerrainElement.ElementType.GROUND, TileDefault);
                Empty = Tile("Empty", GameTerrainElement.ElementType.EMPTY, TileHole);
                Enemy = Tile("Enemy", GameTerrainElement.ElementType.ENEMY, TileEnemy);
                // Collect is built before Coin because the coin's collectPrefab_ refers to it.
                Collect = Build.Go("CoinCollect");
                GameCubeCollect collect = Collect.AddComponent<GameCubeCollect>();
                collect.particleSystem_ = Collect.AddComponent<ParticleSystem>();
                collect.deathAnimationTime_ = 0.5f;
                Coin = Model("Coin", Plain);
                GameCollectable coin = Coin.AddComponent<GameCollectable>();
                coin.type_ = GameCollectable.Type.COINS;
                coin.amount_ = 1;
                // (0.5, 0.6, 0.5) is the centre of the unit tile, 0.6 above the quad's plane.
                coin.position_ = new Vector3(0.5f, 0.6f, 0.5f);
                coin.radius_ = 1f;
                coin.collectPrefab_ = Collect;
                coin.rotateCubeAround_ = Coin.AddComponent<RotateCubeAround>();
                DeathHit = Death("DeathHit");
                DeathFall = Death("DeathFall");
                Unlock = Death("Unlock");
                // ConvertAll keeps the SkinNames order, so Cubes[i] is the cube for skin id i.
                Cubes = Array.ConvertAll(SkinNames, Cube);
            }
        }

        internal GameObject Model(string name, Material m, Transform parent = null)
        {
            GameObject g = Build.Go(name, parent);
            g.AddComponent<MeshFilter>().sharedMesh = Quad;
            g.AddComponent<MeshRenderer>().sharedMaterial = m;
            return g;
        }

        GameObject Tile(string name, GameTerrainElement.ElementType type, Material m)
        {
            GameObject g = Build.Go(name);
            GameTerrainElement e = g.AddComponent<GameTerrainElement>();
            e.elementType_ = type;
            // The tile's id is its element type's enum value.
            e.id_ = (int)type;
            // The visible quad is a child named "Mesh", and its MeshFilter is stored on the
            // terrain element.
            e.meshFilter2_ = Model("Mesh", m, g.transform).GetComponent<MeshFilter>();
            return g;
        }

        static GameObject Death(string name)
        {
            GameObject g = Build.Go(name);
            GameCubeDeath d = g.AddComponent<GameCubeDeath>();
            d.particleSystem_ = g.AddComponent<ParticleSystem>();
            // DeathHit, DeathFall and Unlock all share this 1-second animation time; the coin
            // collect effect uses 0.5.
            d.deathAnimationTime_ = 1f;
            return g;
        }

        GameObject Cube(string name)
        {
            GameObject g = Build.Go("Cube" + name);
            g.AddComponent<Animator>();
            GameCubeSkin s = g.AddComponent<GameCubeSkin>();
            // Body and glow are separate Plain-material quads under the cube. The three marker
            // objects below are empty transforms.
            s.cubeRenderer_ = Model("Body", Plain, g.transform).GetComponent<Renderer>();
            s.cubeGlowRenderer_ = Model("Glow", Plain, g.transform).GetComponent<Renderer>();
            s.trailTarget_ = Build.Go("TrailTarget", g.transform).transform;
            s.quadPosition_ = Build.Go("QuadPosition", g.transform).transform;
            s.quad_ = Build.Go("Quad", g.transform).transform;
            return g;
        }
    }

    /// <summary>Small helpers for building scene objects as the editor held them.</summary>
    static class Build
    {
        public static GameObject Go(string name, Transform parent = null)
        {
            var g = new GameObject(name);
            // SetParent with false keeps the new object's local position and rotation relative to
            // the parent.
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        public static Material Mat(string name) { return new Material(Shader.Find("Standard")) { name = name }; }

        /// <summary>
        /// Clips are mono at 44100 Hz, with seconds × 44100 samples, truncated to an int: 1 second
        /// gives 44100 samples, and 0.25 gives 11025.
        /// </summary>
        public static AudioClip Clip(string name, float seconds = 1f) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }
    }
}
