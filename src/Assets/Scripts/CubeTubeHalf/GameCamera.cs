/*
 * Places the camera behind and above a GameCube on each update and eases it toward a target built
 * from the cube's terrain position and a base rotation; the two branches differ only in where that
 * base rotation comes from.
 */
using UnityEngine;

namespace CubeTubeHalf
{
	public class GameCamera : MonoBehaviour
	{
		public float cameraDistance_ = 10.0f;
		public GameCube target_;
		public float cameraAngleX_;
		public float cameraPositionX_;
		public GameTerrain gameTerrain_;
		void Start()
		{
			
		}
		
		public void RestartCamera()
		{
			// After a reset, the next UpdateCamera eases from the origin.
			this.transform.position = Vector3.zero;
			this.transform.rotation = Quaternion.identity;
		}
		
		public void UpdateCamera(float _time)
		{
			if(target_.gameType_ == GameCube.GameType.TYPE_MOVE_ALWAYS_CAMERA_STATIC ||
			   target_.gameType_ == GameCube.GameType.TYPE_STOP_MOVE ||
			   target_.gameType_ == GameCube.GameType.TYPE_STOP_MOVE_GRAVITY)
			{
				// For these game types, the view uses the terrain rotation rolled 170 degrees
				// about its forward axis instead of the cube's own rotation.
				Quaternion rotationOriginal = Quaternion.AngleAxis(170.0f, target_.currentTerrainRotation_ * Vector3.forward);
				Quaternion rotation = rotationOriginal * target_.currentTerrainRotation_;
				
				Vector3 forward = rotation * Vector3.forward;
				Vector3 up = rotation * Vector3.up;
				
				Vector3 terrainForward = this.target_.terrainPosition_;
				// The target sits cameraDistance_ behind the terrain point along the view's
				// forward axis and cameraPositionX_ along its up axis.
				Vector3 position = terrainForward - forward * cameraDistance_;
				position = position + cameraPositionX_ * up;
				
				Vector3 position0 = this.transform.position - this.target_.transform.position;
				Vector3 position1 = position - this.target_.transform.position;
				
				// Slerping offsets measured from the cube swings the camera around it. Each call
				// covers 70% of the remaining gap, so two calls cover 91%.
				position1 = Vector3.Slerp(position0, position1, 0.7f);
				
				this.transform.position = this.target_.transform.position + position1;
				
				// cameraAngleX_ pitches the view about its local X axis, and the result is eased
				// by the same 70% per call.
				Quaternion qua = rotation * Quaternion.Euler(cameraAngleX_, 0.0f, 0.0f);
				qua = Quaternion.Slerp(this.transform.rotation, qua, 0.7f);
				
				this.transform.rotation = qua;
			}
			else
			{
				Quaternion rotation = this.target_.transform.rotation;
				
				Vector3 forward = rotation * Vector3.forward;
				Vector3 up = rotation * Vector3.up;
				
				Vector3 terrainForward = this.target_.terrainPosition_;
				Vector3 position = terrainForward - forward * cameraDistance_;
				position = position + cameraPositionX_ * up;

				Vector3 position0 = this.transform.position - this.target_.transform.position;
				Vector3 position1 = position - this.target_.transform.position;
				
				position1 = Vector3.Slerp(position0, position1, 0.7f);
				
				this.transform.position = this.target_.transform.position + position1;
				
				Quaternion qua = rotation * Quaternion.Euler(cameraAngleX_, 0.0f, 0.0f);
				qua = Quaternion.Slerp(this.transform.rotation, qua, 0.7f);
				
				this.transform.rotation = qua;
			}
		}
		
	}
}
