/*
 * Bends a terrain mesh into one curved slice of a tube between two rings and animates an offset of
 * its child mesh. SetTerrainPosition centres the element between the rings, builds four corners,
 * their normals and a collision plane, and rewrites the mesh from vertices cached by Preload.
 * UpdateNow then steps the offset once per call for the current animation type and reports whether
 * more calls are needed; SetAnimationType switches type and re-seeds what UpdateNow uses.
 * ColideWithSphere and GetDistanceFromPosition read the plane and corners left by the last
 * placement.
 */
using UnityEngine;

public class GameTerrainElement : MonoBehaviour
{
	#region CONSTANTS
	private const float MinCamDist = 45;
	private const float MaxCamDist = 70;	
	/// <summary>
	/// GAME and MENU_START move the offset to rest once and stop, MENU bobs it without end, and
	/// NONE or any other value stops updating.
	/// </summary>
	public const int ANIMATION_TYPE_GAME = 0;
	public const int ANIMATION_TYPE_MENU = 10;
	public const int ANIMATION_TYPE_MENU_START = 20;
	public const int ANIMATION_TYPE_NONE = -1;
	#endregion	--------------------------------------------------------------------------------------
	#region VARIABLES

	public bool			AnimCreation				= false;
	public ElementType	elementType_				= ElementType.GROUND;
	public MeshFilter	meshFilter2_				= null;
	private Mesh		mesh_						= null;
	private Vector3[]	originalVertices_			= null;
	private Vector3[]	vertices2_					= null;
	/// <summary>
	/// The mean of the four corner normals, set when AnimCreation is on and scaled by RandomPos to
	/// give the offset.
	/// </summary>
	private Vector3		CreationVector				= Vector3.one;
	private float		RandomPos					= -7f;
	private Transform	meshFilter2Transform_		= null;
	public int			id_							= 0;

	/// <summary>
	/// Both map to an offset factor by (v - 50) * 0.02: 100 gives 1, the full offset, and 50 gives
	/// 0, the mesh at rest.
	/// </summary>
	private float		Lerp						= 100f;
	private float		LerpMenu					= 100f;
	private Vector3		_rightStart;
	private Vector3		_rightEnd;
	private Vector3		_upStart;
	private Vector3		_upEnd;
	private Vector3		point0;
	private Vector3		point1;
	private Vector3		point2;
	private Vector3		point3;

	private int			animationType_				= ANIMATION_TYPE_GAME;
	private bool		animationDown_				= false;
	private float		animationSpeed_				= 0f;
	[HideInInspector]
	public bool isUpdating_							= false;
	private float		distance_					= 0f;
	private bool		isPreloaded_				= false;
	#endregion	--------------------------------------------------------------------------------------
	#region UPDATE VARIABLES

	/// <summary>
	/// Shared by every instance and rewritten by each call, so they carry nothing between calls.
	/// </summary>
	private static Vector3	_positionCenter		= Vector3.zero;
	private static Vector3	_normal0			= Vector3.zero;
	private static Vector3	_normal1			= Vector3.zero;
	private static Vector3	_normal2			= Vector3.zero;
	private static Vector3	_normal3			= Vector3.zero;
	private static Vector3	_temp0				= Vector3.zero;
	private static Vector3	_temp1				= Vector3.zero;
	private static Vector3	_temp2				= Vector3.zero;
	private static Vector3	_temp3				= Vector3.zero;
	private static Vector3	_posStart			= Vector3.zero;
	private static Vector3	_posEnd				= Vector3.zero;
	private static Vector3	_startX				= Vector3.zero;
	private static Vector3	_endX				= Vector3.zero;

	private static float	_mag				= 0f;
	private static float	_ftempX				= 0f;
	private static float	_ftempZ				= 0f;
	private static float	_ftempX1			= 0f;
	private static float	_ftempZ1			= 0f;
	private static float	_ftempY				= 0f;
	private static float	_x					= 0f;
	private static float	_x1					= 0f;
	private static float	_x2					= 0f;

	private Plane plane_						= new Plane();
	private static Ray ray					= new Ray();
	#endregion	--------------------------------------------------------------------------------------

	private void StartUpdating()
	{
		isUpdating_ = true;
	}

	private void EndUpdating()
	{
		isUpdating_ = false;
	}

	public void SetAnimationType(int _animationType)
	{
		if (animationType_ != _animationType)
		{
			if (animationType_ == ANIMATION_TYPE_MENU)
			{
				if (_animationType == ANIMATION_TYPE_GAME || _animationType == ANIMATION_TYPE_MENU_START)
				{
					// Inverts distance_ = (Lerp - 50) * 0.02 so the glide back starts from the
					// current menu offset: distance_ 0.4 gives Lerp 70.
					Lerp = distance_/0.02f + 50f;
				}
			}

			if (animationType_ == ANIMATION_TYPE_GAME || animationType_ == ANIMATION_TYPE_MENU_START)
			{
				if (_animationType == ANIMATION_TYPE_MENU)
				{
					// fTemp is 0.3 once Lerp reaches 50 and smaller below that, e.g. Lerp 20 gives
					// 0.12; it scales the bob amplitude.
					float fTemp = Lerp * 0.01f;
					fTemp = Mathf.Clamp01(2 * fTemp)*0.3f;
					animationSpeed_ = Random.Range(0.8f, 2.6f);
					animationDown_ = true;
					// Integer Random.Range excludes 100, so 11 in 100 switches set fTemp to 0 and
					// leave the element still; 49 in 100 start upward and the rest downward.
					if (Random.Range(0, 100) > 10)
					{
						if (Random.Range(0, 100) > 50)
						{
							animationDown_ = false;
						}
					}
					else
					{
						fTemp = 0;
					}
					// RandomPos is scaled in place, so each switch into MENU shrinks it further
					// until SetTerrainPosition picks a new one.
					RandomPos = RandomPos * fTemp;
					LerpMenu = Random.Range(0, Lerp);
				}
			}
		}
		
		animationType_ = _animationType;
	}

	/// <summary>
	/// Tells the caller whether to keep calling; once isUpdating_ is false nothing moves until
	/// SetTerrainPosition starts updating again.
	/// </summary>
	public bool UpdateNow (float _time)
	{
		if (!isUpdating_)
		{
			return isUpdating_;
		}

		if (animationType_ == ANIMATION_TYPE_NONE)
		{
			isUpdating_ = false;
		}
		else if (animationType_ == ANIMATION_TYPE_MENU_START)
		{
			// While Lerp is above 100 nothing moves; a Lerp of 80 then reaches rest in (80 - 50) /
			// 120 = 0.25 s here, or 0.5 s in GAME at 60 per second.
			Lerp -= 120 * _time;
			if (Lerp > 100 )
			{
				return isUpdating_;
			}
			distance_ = (Lerp - 50)*0.02f;
			_x = RandomPos * distance_;
			_positionCenter.x = CreationVector.x * _x;
			_positionCenter.y = CreationVector.y * _x;
			_positionCenter.z = CreationVector.z * _x;
			
			meshFilter2Transform_.localPosition = _positionCenter;
			
			if (distance_ <= 0)
			{
				EndUpdating();
			}
		}
		else if (animationType_ == ANIMATION_TYPE_GAME)
		{
			Lerp -= 60 * _time;
			if (Lerp > 100 )
			{
				return isUpdating_;
			}
			distance_ = (Lerp - 50)*0.02f;
			_x = RandomPos*distance_;
			_positionCenter.x = CreationVector.x * _x;
			_positionCenter.y = CreationVector.y * _x;
			_positionCenter.z = CreationVector.z * _x;
			
			meshFilter2Transform_.localPosition = _positionCenter;
			
			if (distance_ <= 0)
			{
				EndUpdating();
			}
		}
		else if (animationType_ == ANIMATION_TYPE_MENU)
		{
			// Bounces LerpMenu between 50 and 100 at 48 to 156 per second, so distance_ swings
			// between about 0 and 1.
			if (animationDown_)
			{
				LerpMenu = LerpMenu - animationSpeed_ * 60*_time;
			}
			else
			{
				LerpMenu = LerpMenu+ animationSpeed_ * 60*_time;
			}
			
			if (LerpMenu > 100 )
			{
				animationDown_ = true;
			}
			else if (LerpMenu < 50)
			{
				animationDown_ = false;
			}
			distance_ = (LerpMenu - 50)*0.02f;
			_x = RandomPos*distance_;
			_positionCenter.x = CreationVector.x * _x;
			_positionCenter.y = CreationVector.y * _x;
			_positionCenter.z = CreationVector.z * _x;
			meshFilter2Transform_.localPosition = _positionCenter;
		}
		else
		{
			isUpdating_ = false;
			return isUpdating_;
		}
		return isUpdating_;
	}

	/// <summary>
	/// Does its work once, and only when meshFilter2_ is set.
	/// </summary>
	public void Preload()
	{
		if (isPreloaded_ == false && meshFilter2_ != null)
		{
			if (mesh_ == null)
			{
				mesh_ = meshFilter2_.mesh;
			}
			if (meshFilter2Transform_ == null)
			{
				meshFilter2Transform_ = meshFilter2_.transform;
			}

			if (originalVertices_ == null || originalVertices_.Length == 0)
			{
				// Each read of mesh_.vertices returns a new array, so originalVertices_ stays the
				// undeformed source and vertices2_ is the buffer each placement rewrites.
				originalVertices_ = mesh_.vertices;
				vertices2_ = mesh_.vertices;
			}
				
			isPreloaded_ = true;
			plane_ = new Plane(Vector3.up, Vector3.forward, Vector3.right);
		}
	}

	/// <summary>
	/// Sets animationType_ directly, so none of SetAnimationType's re-seeding runs. Corners are
	/// kept relative to the element's position, the midpoint of the two ring centres.
	/// </summary>
	public void SetTerrainPosition(Vector3 _cameraPosition, int _id, int _idMax, 
		Vector3 _positionStart, Vector3 _positionEnd,
		Quaternion _rotationStart, Quaternion _rotationEnd,
		float _radiusStart, float _radiusEnd,
		int _animationType = ANIMATION_TYPE_MENU)
	{
		animationType_ = _animationType;
		
		if (meshFilter2_ != null)
		{
			if (isPreloaded_ == false)
			{
				Preload();
			}

			// center
			_positionCenter.x = (_positionStart.x + _positionEnd.x)*0.5f;
			_positionCenter.y = (_positionStart.y + _positionEnd.y)*0.5f;
			_positionCenter.z = (_positionStart.z + _positionEnd.z)*0.5f;
			transform.position = _positionCenter;
			
			// points
			_rightStart = (_rotationStart * Vector3.right);
			_rightEnd = (_rotationEnd * Vector3.right);
			_upStart = (_rotationStart * Vector3.up);
			_upEnd = (_rotationEnd * Vector3.up);
			// Slice _id of _idMax spans angle ± PI/_idMax; e.g. _id 2 of 8 covers 3PI/8 to 5PI/8.
			float angle = Mathf.PI *2 * _id/_idMax;
			float angleMin = angle - Mathf.PI/_idMax;
			float cosMin = Mathf.Cos(angleMin);
			float sinMin = Mathf.Sin(angleMin);
			float angleMax = angle + Mathf.PI/_idMax;
			float cosMax = Mathf.Cos(angleMax);
			float sinMax = Mathf.Sin(angleMax);

			float _x = _radiusStart * cosMin;
			float _y = _radiusStart * sinMin;
			// point0 and point2 lie on the start ring at angleMin and angleMax, point3 and point1
			// on the end ring at angleMin and angleMax.
			point0.x = _positionStart.x - _positionCenter.x + _x*_rightStart.x + _y*_upStart.x;
			point0.y = _positionStart.y - _positionCenter.y + _x*_rightStart.y + _y*_upStart.y;
			point0.z = _positionStart.z - _positionCenter.z + _x*_rightStart.z + _y*_upStart.z;
			
			_x = _radiusStart * cosMax;
			_y = _radiusStart * sinMax;
			point2.x = _positionStart.x - _positionCenter.x + _x*_rightStart.x + _y*_upStart.x;
			point2.y = _positionStart.y - _positionCenter.y + _x*_rightStart.y + _y*_upStart.y;
			point2.z = _positionStart.z - _positionCenter.z + _x*_rightStart.z + _y*_upStart.z;
			
			_x = _radiusEnd * cosMin;
			_y = _radiusEnd * sinMin;
			point3.x = _positionEnd.x - _positionCenter.x + _x*_rightEnd.x + _y*_upEnd.x;
			point3.y = _positionEnd.y - _positionCenter.y + _x*_rightEnd.y + _y*_upEnd.y;
			point3.z = _positionEnd.z - _positionCenter.z + _x*_rightEnd.z + _y*_upEnd.z;
			
			_x = _radiusEnd * cosMax;
			_y = _radiusEnd * sinMax;
			point1.x = _positionEnd.x - _positionCenter.x + _x*_rightEnd.x + _y*_upEnd.x;
			point1.y = _positionEnd.y - _positionCenter.y + _x*_rightEnd.y + _y*_upEnd.y;
			point1.z = _positionEnd.z - _positionCenter.z + _x*_rightEnd.z + _y*_upEnd.z;

			// normals
			float r = 1/_radiusStart;
			float rEnd = 1/_radiusEnd;

			// Ring centre minus corner, divided by the radius, is the unit vector from each corner
			// toward its ring centre when the rotations are pure.
			_normal0.x = (_positionStart.x - _positionCenter.x - point0.x)*r;
			_normal0.y = (_positionStart.y - _positionCenter.y - point0.y)*r;
			_normal0.z = (_positionStart.z - _positionCenter.z - point0.z)*r;
			
			_normal1.x = (_positionEnd.x - _positionCenter.x - point1.x)*rEnd;
			_normal1.y = (_positionEnd.y - _positionCenter.y - point1.y)*rEnd;
			_normal1.z = (_positionEnd.z - _positionCenter.z - point1.z)*rEnd;
			
			_normal2.x = (_positionStart.x - _positionCenter.x - point2.x)*r;
			_normal2.y = (_positionStart.y - _positionCenter.y - point2.y)*r;
			_normal2.z = (_positionStart.z - _positionCenter.z - point2.z)*r;
			
			_normal3.x = (_positionEnd.x - _positionCenter.x - point3.x)*rEnd;
			_normal3.y = (_positionEnd.y - _positionCenter.y - point3.y)*rEnd;
			_normal3.z = (_positionEnd.z - _positionCenter.z - point3.z)*rEnd;

			// posStart
			_temp1.x = point2.x-point0.x;
			_temp1.y = point2.y-point0.y;
			_temp1.z = point2.z-point0.z;
			
			_temp2.x = point2.x-point3.x;
			_temp2.y = point2.y-point3.y;
			_temp2.z = point2.z-point3.z;
			
			// Cross product of the start-ring edge and the diagonal from point3 to point2,
			// normalised below to give the plane normal.
			_posStart.x = _temp1.y*_temp2.z - _temp1.z*_temp2.y;
			_posStart.y = _temp1.z*_temp2.x - _temp1.x*_temp2.z;
			_posStart.z = _temp1.x*_temp2.y - _temp1.y*_temp2.x;
			
			float fNormalizeMag = 1/Mathf.Sqrt(_posStart.x*_posStart.x + _posStart.y*_posStart.y + _posStart.z*_posStart.z);
			_posStart.x *= fNormalizeMag;
			_posStart.y *= fNormalizeMag;
			_posStart.z *= fNormalizeMag;
			
			// create plane
			_temp1.x = _positionCenter.x + point0.x;
			_temp1.y = _positionCenter.y + point0.y;
			_temp1.z = _positionCenter.z + point0.z;
			// Unity planes satisfy dot(normal, p) + distance = 0, so distance is minus the
			// normal's dot with point0 in world space.
			plane_.distance = -(_posStart.x*_temp1.x + _posStart.y*_temp1.y + _posStart.z*_temp1.z);
			plane_.normal = _posStart;
			
			// points in relation to start and end center
			_posStart.x = _positionStart.x - _positionCenter.x;
			_posStart.y = _positionStart.y - _positionCenter.y;
			_posStart.z = _positionStart.z - _positionCenter.z;
			_posEnd.x = _positionEnd.x - _positionCenter.x;
			_posEnd.y = _positionEnd.y - _positionCenter.y;
			_posEnd.z = _positionEnd.z - _positionCenter.z;
			
			_temp0.x = point0.x - _posStart.x;
			_temp0.y = point0.y - _posStart.y;
			_temp0.z = point0.z - _posStart.z;
			_temp1.x = point1.x - _posEnd.x;
			_temp1.y = point1.y - _posEnd.y;
			_temp1.z = point1.z - _posEnd.z;
			_temp2.x = point2.x - _posStart.x;
			_temp2.y = point2.y - _posStart.y;
			_temp2.z = point2.z - _posStart.z;
			_temp3.x = point3.x - _posEnd.x;
			_temp3.y = point3.y - _posEnd.y;
			_temp3.z = point3.z - _posEnd.z;
			
			float arcBulge = 0.0365f;

			for (int i = vertices2_.Length - 1; i >= 0; --i)
			{
				// Each source vertex is read as weights: x from angleMin (0) to angleMax (1), z
				// from start ring (0) to end ring (1), and y as a push of 2y along the blended
				// corner normals.
				_x = originalVertices_[i].x;
				_ftempX = _x;
				_ftempX1 = 1f - _ftempX;
				_x1 = _x;
				_x2 = _ftempX1;
				_ftempZ = originalVertices_[i].z;
				_ftempZ1 = 1f - _ftempZ;
				_ftempY = originalVertices_[i].y*2;
				_ftempX *= _ftempY;
				_ftempX1 *= _ftempY;
				// _t is arcBulge * x * (x - 1): zero at both edges and -0.009125 at x = 0.5, where
				// both weights become 0.509125 and the point sits about 1.8% farther from the ring
				// centre than the flat chord.
				float _t = arcBulge*_x*_x - arcBulge*_x;
				_x1 -= _t;
				_x2 -= _t;

				// postions
				_startX.x = _posStart.x + _temp2.x*_x1 + _temp0.x*_x2;
				_startX.y = _posStart.y + _temp2.y*_x1 + _temp0.y*_x2;
				_startX.z = _posStart.z + _temp2.z*_x1 + _temp0.z*_x2;
				
				_endX.x = _posEnd.x + _temp1.x*_x1 + _temp3.x*_x2;
				_endX.y = _posEnd.y + _temp1.y*_x1 + _temp3.y*_x2;
				_endX.z = _posEnd.z + _temp1.z*_x1 + _temp3.z*_x2;
				
				// Blends the start and end cross-sections by z; a vertex at x 0, y 0, z 0 lands
				// exactly on point0.
				vertices2_[i].x = 
					(_startX.x + _normal0.x*_ftempX1 + _normal2.x*_ftempX)*_ftempZ1 + 
					(_endX.x + _normal3.x*_ftempX1 + _normal1.x*_ftempX)*_ftempZ;
				
				vertices2_[i].y = 
					(_startX.y + _normal0.y*_ftempX1 + _normal2.y*_ftempX)*_ftempZ1 + 
					(_endX.y + _normal3.y*_ftempX1 + _normal1.y*_ftempX)*_ftempZ;
				
				vertices2_[i].z = 
					(_startX.z + _normal0.z*_ftempX1 + _normal2.z*_ftempX)*_ftempZ1 + 
					(_endX.z + _normal3.z*_ftempX1 + _normal1.z*_ftempX)*_ftempZ;
			}
			// Bounds are recomputed so culling follows the new shape.
			mesh_.vertices = vertices2_;
			mesh_.RecalculateBounds();

			// menu animations
			if (animationType_ == ANIMATION_TYPE_NONE)
			{
				// none
				meshFilter2Transform_.localPosition = Vector3.zero;
				EndUpdating();
			}
			else if (AnimCreation)
			{
				// Starting from the camera distance, elements within 50 units stop on the first
				// GAME or MENU_START update, and those beyond 100 wait before moving.
				Lerp = Vector3.Distance(_positionCenter, _cameraPosition);
				LerpMenu = Lerp;
				RandomPos = Random.Range(1, 2.4f);
				
				CreationVector.x= (_normal0.x + _normal1.x + _normal2.x + _normal3.x)*0.25f;
				CreationVector.y= (_normal0.y + _normal1.y + _normal2.y + _normal3.y)*0.25f;
				CreationVector.z= (_normal0.z + _normal1.z + _normal2.z + _normal3.z)*0.25f;
				_posEnd.x = CreationVector.x * RandomPos;
				_posEnd.y = CreationVector.y * RandomPos;
				_posEnd.z = CreationVector.z * RandomPos;
				meshFilter2Transform_.localPosition = _posEnd;
				StartUpdating();
			}
			else
			{
				meshFilter2Transform_.localPosition = Vector3.zero;
				EndUpdating();
			}
		}
	}

	/// <summary>
	/// Plane.Raycast reports only hits ahead of the ray, so this is true when the plane lies within
	/// _radius of _position in the -_up direction.
	/// </summary>
	public bool ColideWithSphere(Vector3 _position, Vector3 _up, float _radius)
	{
		ray.origin = _position;
		ray.direction = -_up;
		float distance;
		if (plane_.Raycast(ray, out distance))
		{
			if (distance <= _radius && distance >= -_radius)
			{
				return true;
			}
		}
		return false;
	}

	public float GetDistanceFromPosition(Vector3 _position)
	{
		// Squared distance to the midpoint of the point0-point1 diagonal, so compare it against
		// squared thresholds.
		return (_position - (transform.position + (point0+point1)*0.5f)).sqrMagnitude;
	}

	public enum ElementType
	{
		GROUND	= 0,
		EMPTY	= 1,
		ENEMY	= 2,
		UNKNOWN	= 3,
	}
}
