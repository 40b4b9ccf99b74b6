using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using SolvaVo.Serialization;

[ExecuteInEditMode]
public class CubeSkins : MonoBehaviour
{
	public enum CubeType
	{
		Led,
		Lamp,
		Neon
	};
	[System.Serializable]
	public class CubeColorSet
	{
		public Color LightColor;
		public Color DarkColor;
		public Color GlowColor;
		public GameObject ParticlePrefab;
		public GameObject TrailPrefab;
	}

	public CubeType LoadCubeAtStart;
	public int ColorIdAtStart;
	public bool RunInEditor;

	public CubeColorSet[] LedColorSets;
	public CubeColorSet[] LampColorSets;
	public CubeColorSet[] NeonColorSets;

	public GameObject[] Cubes;
	public Material[] Mats;

	private void OnEnable ()
	{
#if UNITY_EDITOR
		if (!Application.isPlaying && !RunInEditor)
			return;
#endif
		LoadCubeSkin (LoadCubeAtStart,ColorIdAtStart);
	}
	
	public void LoadCubeSkin (CubeType Cube = CubeType.Led,int skinId = 0)
	{
		Cubes[0].SetActive(Cube==CubeType.Led);
		Cubes[1].SetActive(Cube==CubeType.Lamp);
		Cubes[2].SetActive(Cube==CubeType.Neon);
		
		switch (Cube)
		{
			case CubeType.Led:
			if (skinId >= LedColorSets.Length)
				skinId = 0;
			Mats[0].SetColor("_Light",LedColorSets[skinId].GlowColor);
			Mats[1].SetColor("_Light",LedColorSets[skinId].LightColor);
			Mats[1].SetColor("_Dark",LedColorSets[skinId].DarkColor);
			break;
			
			case CubeType.Lamp:
			if (skinId >= LampColorSets.Length)
				skinId = 0;
			Mats[0].SetColor("_Light",LampColorSets[skinId].GlowColor);
			Mats[2].SetColor("_Light",LampColorSets[skinId].LightColor);
			Mats[2].SetColor("_Dark",LampColorSets[skinId].DarkColor);
			break;
			
			case CubeType.Neon:
			if (skinId >= NeonColorSets.Length)
				skinId = 0;
			Mats[0].SetColor("_Light",NeonColorSets[skinId].GlowColor);
			Mats[3].SetColor("_Light",NeonColorSets[skinId].LightColor);
			Mats[3].SetColor("_Dark",NeonColorSets[skinId].DarkColor);
			break;
		}
	}
}
