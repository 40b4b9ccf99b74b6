/*
 * Blends the scene's look between entries of TerrainColorSets: camera background, tunnel and
 * gradient materials, fog, tile materials, overlay, logo tint and, when the camera has one, bloom
 * settings. A new random set is chosen whenever MassGameCustomActions reports a distance inside
 * the 380–400 window of each 400 units, and whenever the summary menu starts. ChangeColor records
 * the previous and current ids, notifies subscribers, then repeats Updating every 0.02 s until the
 * transition time has passed. Each tick passes the elapsed fraction to UpdateColors.
 * ForceChangeColor applies one set at once with no transition, as Start does with set 0.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;
using System;

namespace CubeTube
{
	public class GameTerrainColors : MonoBehaviour
	{
		const int MinSec = 15;
		const int MaxSec = 15;

		const float colorChangedDistanceMin_ = 380f;
		const float colorChangedDistanceMax_ = 400f;
		/// <summary>
		/// The distance is reduced modulo this value and compared with the two bounds above, so the
		/// window repeats: 380–400, 780–800, 1180–1200 and so on.
		/// </summary>
		const float colorChangedDistanceMod_ = 400f;

		public int PreviousColorId;
		public int CurrentColorId;

		public TerrainColorSet[] TerrainColorSets;

		/// <summary>
		/// Seconds elapsed in the current transition, advanced by 0.02 per Updating tick;
		/// ChangeTime holds the transition's total length.
		/// </summary>
		float Lerp;
		float ChangeTime;

		public Camera Kamera;

		public Material TunelBg,
		KameraBg,
		KameraGradient;

		public Transform Gradient;

		public Material TileDefault,TileEnemy,TileHole,OverlayStandardMaterial;

		public Image Logo;

		/// <summary>
		/// Latch that is set on entering the distance window and cleared on leaving it, so only one
		/// change fires per window.
		/// </summary>
		private bool colorChanged_;
		private BloomOptimized bloomScript;

		private Action<int, int, bool> eventChangeColor_;

		void Start ()
		{
			bloomScript = Kamera.GetComponent<BloomOptimized>();
			ForceChangeColor(0);

			EnableListeners();
		}

		void OnDisable()
		{
			// Stops a transition in progress along with unsubscribing.
			CancelInvoke("Updating");

			DisableListeners();
		}

		private void OnEnable()
		{
			EnableListeners();
		}

		public void EnableListeners()
		{
			MassGameCustomActions.AddStartSummaryMenuListener(StartSummaryMenu);
			MassGameCustomActions.AddChangeDistanceListener(EventChangeDistance);
		}

		private void DisableListeners()
		{
			MassGameCustomActions.RemoveStartSummaryMenuListener(StartSummaryMenu);
			MassGameCustomActions.RemoveChangeDistanceListener(EventChangeDistance);
		}

		private void StartSummaryMenu(int _score, bool _canShowAds)
		{
			InvokedChangeColor(true);
		}

		private void EventChangeDistance(float _distance)
		{
			// Example: distance 1185 gives 1185 % 400 = 385, which is inside the window, so a
			// change fires once; at 1201 the remainder is 1 and the latch resets.
			float _currentDiv = _distance % colorChangedDistanceMod_;
			if (_currentDiv >= colorChangedDistanceMin_ && _currentDiv <= colorChangedDistanceMax_)
			{
				if (!colorChanged_)
				{
					colorChanged_ = true;
					InvokedChangeColor(false);
				}
			}
			else
				colorChanged_ = false;
		}

		/// <summary>
		/// Last randomly picked set id, -1 before any pick; ForceChangeColor also sets it so the
		/// next random pick differs from the forced set.
		/// </summary>
		private int _previousColor = - 1;
		private void InvokedChangeColor(bool _inSummary)
		{
			int _newColor = UnityEngine.Random.Range(0, TerrainColorSets.Length);

			// Steps to the next index with wrap-around, so consecutive picks differ when there are
			// at least two sets; with 3 sets, a repeated 2 becomes 0.
			if (_newColor == _previousColor)
				_newColor = (_newColor + 1) % TerrainColorSets.Length;

			_previousColor = _newColor;

			// Random.Range(0.5f, 0.5f) yields 0.5, so random changes take half a second, which is
			// 25 ticks of 0.02 s.
			ChangeColor(_previousColor, UnityEngine.Random.Range(0.5f,0.5f), _inSummary);
		}

		public void ChangeColor(int id,float ChangeColorTime = 1.5f, bool _inSummary = false)
		{
			// Cancelling first keeps a second repeating Updating from running alongside the new
			// one.
			CancelInvoke("Updating");

			// A zero or negative duration becomes 3 s, which also keeps Lerp/ChangeTime from
			// dividing by zero.
			if(ChangeColorTime<=0)ChangeColorTime=3;

			PreviousColorId = CurrentColorId;
			CurrentColorId = id;
			// Subscribers receive the new id first, then the previous one.
			EventChangeColor(CurrentColorId, PreviousColorId, _inSummary);

			Lerp=0;
			ChangeTime=ChangeColorTime;
			InvokeRepeating("Updating",0.02f,0.02f);
		}

		public void ForceChangeColor(int id)
		{
			_previousColor = id;
			CancelInvoke("Updating");
			// With from equal to to, every interpolation returns that set's values directly.
			UpdateColors(id,id,0);
		}

		void Updating()
		{
			Lerp+=0.02f;
			// Color.Lerp and Mathf.Lerp clamp the fraction to 0–1, so a final tick that overshoots
			// ChangeTime still lands exactly on the target set.
			UpdateColors(PreviousColorId,CurrentColorId,Lerp/ChangeTime);
			if(Lerp>=ChangeTime)CancelInvoke("Updating");
		}

		/// <summary>
		/// Every property is interpolated between the same field of two sets, so both ids must be
		/// valid indexes into TerrainColorSets.
		/// </summary>
		void UpdateColors(int from=0,int to=0,float colorLerp = 0)
		{

        	Kamera.backgroundColor = Color.Lerp(TerrainColorSets[from].CameraBg,TerrainColorSets[to].CameraBg,colorLerp);

			TunelBg.SetColor("_Color",Color.Lerp(TerrainColorSets[from].TunelBg,TerrainColorSets[to].TunelBg,colorLerp));

			KameraGradient.SetColor("_Light",Color.Lerp(TerrainColorSets[from].CameraGradient,TerrainColorSets[to].CameraGradient,colorLerp));
			KameraGradient.SetColor("_Dark",Color.Lerp(TerrainColorSets[from].CameraGradientUp,TerrainColorSets[to].CameraGradientUp,colorLerp));
			// Only the z scale of the gradient follows the set's CameraGradientSize; x and y stay
			// 1.
			Gradient.localScale = new Vector3(1,1,Mathf.Lerp(TerrainColorSets[from].CameraGradientSize,TerrainColorSets[to].CameraGradientSize,colorLerp));

			RenderSettings.fogColor = Color.Lerp(TerrainColorSets[from].FogColor,TerrainColorSets[to].FogColor,colorLerp);
			// FogDistance.x is the fog start and FogDistance.y the fog end.
			RenderSettings.fogStartDistance = Mathf.Lerp(TerrainColorSets[from].FogDistance.x,TerrainColorSets[to].FogDistance.x,colorLerp);
			RenderSettings.fogEndDistance = Mathf.Lerp(TerrainColorSets[from].FogDistance.y,TerrainColorSets[to].FogDistance.y,colorLerp);

			TileDefault.SetColor("_Light",Color.Lerp(TerrainColorSets[from].TileDefault,TerrainColorSets[to].TileDefault,colorLerp));
			TileEnemy.SetColor("_Light",Color.Lerp(TerrainColorSets[from].TileEnemy,TerrainColorSets[to].TileEnemy,colorLerp));
			TileHole.SetColor("_Light",Color.Lerp(TerrainColorSets[from].TileHole,TerrainColorSets[to].TileHole,colorLerp));

			TileDefault.SetColor("_Dark",Color.Lerp(TerrainColorSets[from].TileDefaultShadow,TerrainColorSets[to].TileDefaultShadow,colorLerp));
			TileEnemy.SetColor("_Dark",Color.Lerp(TerrainColorSets[from].TileEnemyShadow,TerrainColorSets[to].TileEnemyShadow,colorLerp));
			TileHole.SetColor("_Dark",Color.Lerp(TerrainColorSets[from].TileHoleShadow,TerrainColorSets[to].TileHoleShadow,colorLerp));

			OverlayStandardMaterial.SetColor("_Color",Color.Lerp(TerrainColorSets[from].OverlayStandard,TerrainColorSets[to].OverlayStandard,colorLerp));

			Logo.color = Color.Lerp(TerrainColorSets[from].Logo,TerrainColorSets[to].Logo,colorLerp);


			// The bloom component is looked up once in Start and may be absent, in which case
			// bloom is left untouched.
			if(bloomScript!=null)
			{
				bloomScript.threshold = Mathf.Lerp(TerrainColorSets[from].BloomThreshhold,TerrainColorSets[to].BloomThreshhold,colorLerp);
				bloomScript.intensity = Mathf.Lerp(TerrainColorSets[from].BloomIntensivity,TerrainColorSets[to].BloomIntensivity,colorLerp);
				bloomScript.blurSize = Mathf.Lerp(TerrainColorSets[from].BloomBlurSize,TerrainColorSets[to].BloomBlurSize,colorLerp);
			}
		}

		private void EventChangeColor(int _colorId, int _previousColorId, bool _summary)
		{
			if (eventChangeColor_ != null)
				eventChangeColor_(_colorId, _previousColorId, _summary);
		}

		public void AddChangeColorListener (Action<int, int, bool> _eventChangeColor)
		{
			// Removing before adding keeps a delegate subscribed at most once even if it is added
			// repeatedly.
			RemoveChangeColorListener(_eventChangeColor);

			eventChangeColor_ += _eventChangeColor;
		}

		public void RemoveChangeColorListener(Action<int, int, bool> _eventChangeColor)
		{
			eventChangeColor_ -= _eventChangeColor;
		}

		/// <summary>
		/// One palette that UpdateColors blends toward; colours default to white, and fog defaults
		/// to 20–140.
		/// </summary>
		[Serializable]
		public class TerrainColorSet
		{
			public float BloomThreshhold;
			public float BloomIntensivity;
			public float BloomBlurSize;

			public Color TunelBg = Color.white;
			public Color CameraBg = Color.white;
			public Color CameraGradient = Color.white;
			public Color CameraGradientUp = Color.white;
			public float CameraGradientSize = 1.1f;
			public Color FogColor = Color.white;
			public Vector2 FogDistance = new Vector2(20,140);

			public Color TileDefault = Color.white,
			TileDefaultShadow = Color.white,
			TileEnemy = Color.white,
			TileEnemyShadow = Color.white,
			TileHole = Color.white,
			TileHoleShadow = Color.white,
			OverlayAdditive = Color.white,
			OverlayStandard = Color.white,
			Logo = Color.white;
		}
	}
}
