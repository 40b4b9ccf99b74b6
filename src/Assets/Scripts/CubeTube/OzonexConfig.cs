using UnityEngine;

public class OzonexConfig : MonoBehaviour
{
	//min cube height when speed is big (distance)
	public const float MinCubeHeight = 1.0f;
	//max cube height
	public const float MaxCubeHeight = 2.4f;
	//distance between start and marks on the top udder
	public const float MinDistance = 50.0f;
	//max distance is needed to get the difference between height at the end of the game
	public const float MaxDistance = 50.0f;

	/// <summary>
	/// Reciprocal of MaxDistance (1 / 50 = 0.02), so callers can multiply instead of divide.
	/// </summary>
	public const float MaxDistanceDiv = 1.0f / MaxDistance;

	/// <summary>
	/// Sum of both distances: 50 + 50 = 100.
	/// </summary>
	public const float TotalDistance = MinDistance + MaxDistance;

	public const float MaxDistanceMultipler = 1.0f;

	public const float BoxSpeed = 60.0f;
	
	//menu multiplier
	public const float MenuMaxCubeHeightMultiplier = 0.30f;

	public const float MenuStartPosition = 0.0f;
	public const float MenuStartPositionLinear = 2.0f;
	public const float MenuEnabledPercent = 90.0f;
	
	public const float MenuAnimationSpeedMin = 0.80f;
	public const float MenuAnimationSpeedMax = 2.60f;
}
