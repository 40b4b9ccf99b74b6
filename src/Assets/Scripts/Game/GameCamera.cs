/*
 * Positions the gameplay camera relative to a GameCube that rides a terrain, and blends between a
 * menu pose and the game pose. UpdateCamera builds a target pose behind the cube's terrain
 * position and eases 70% of the way toward it on each call. Before that, MoveCameraRight adds to a
 * sideways offset whenever the cube drifts near a screen edge. UpdateCameraMenuStart interpolates
 * from the menu pose to the game pose by a percent. The two Restart methods snap the camera and
 * the background ambient object to their menu or game anchors; currentCameraRight_ is shared state
 * that only RestartMenuCamera clears.
 */
using UnityEngine;
using CubeTube;

namespace CubeTube
{
    public class GameCamera: MonoBehaviour
    {
		public GameCube target_;

		public float cameraDistance_ = 10.0f;
        public float cameraAngleX_ = 0.0f;
        public float cameraPositionX_ = 0.0f;
		public float cameraMoveRight_ = 0.0f;
		public float positionOnScreenMax_ = 0.25f;
		/// <summary>
		/// Sideways offset along the terrain's right axis, accumulated by MoveCameraRight across
		/// calls and added to the camera's target position.
		/// </summary>
		private float currentCameraRight_ = 0.0f;

		private Camera camera_;

        public GameTerrain gameTerrain_;
		public Vector3 menuCameraPosition_;
		public Vector3 menuCameraRotationAngles_;

		public Transform backgroundAmbient_;
		public Transform backgroundAmbientMenuPosition_;
		public Transform backgroundAmbientGamePosition_;

		private void Start()
		{
			camera_ = GetComponent<Camera>();
		}

		/// <summary>
		/// OnEnable runs before Start, so the Camera reference is ready as soon as the component
		/// becomes active.
		/// </summary>
		private void OnEnable()
		{
			camera_ = GetComponent<Camera>();
		}

        public void RestartCamera()
        {
			// Copies the world transform of the game anchor onto the background object; this is
			// skipped if either reference is unassigned.
			if (null != backgroundAmbient_ && null != backgroundAmbientGamePosition_) {
				backgroundAmbient_.transform.position = backgroundAmbientGamePosition_.transform.position;
				backgroundAmbient_.transform.rotation = backgroundAmbientGamePosition_.transform.rotation;
				backgroundAmbient_.transform.localScale = backgroundAmbientGamePosition_.transform.localScale;
			}
        }

        public void RestartMenuCamera()
        {
            currentCameraRight_ = 0.0f;
            transform.position = menuCameraPosition_;
            transform.eulerAngles = menuCameraRotationAngles_;

			if (null != backgroundAmbient_ && null != backgroundAmbientMenuPosition_) {
				backgroundAmbient_.transform.position = backgroundAmbientMenuPosition_.transform.position;
				backgroundAmbient_.transform.rotation = backgroundAmbientMenuPosition_.transform.rotation;
				backgroundAmbient_.transform.localScale = backgroundAmbientMenuPosition_.transform.localScale;
			}

        }

		/// <summary>
		/// Shifts the sideways offset when the cube leaves a centre band in viewport space. The
		/// band's width depends on the aspect ratio relative to 0.5625. Example: with
		/// positionOnScreenMax_ 0.25 and an aspect of 0.5625, the normalized value is 1 and the
		/// band is 0.25..0.75; at an aspect of 1.125 it is 0.375..0.625.
		/// </summary>
		private void MoveCameraRight(float _time)
		{
			Vector3 cubeViewportPoint = camera_.WorldToViewportPoint(target_.transform.position);

			float aspectRatio = ((float) Screen.width) / ((float) Screen.height);
			float aspectRatioNormalized = aspectRatio / 0.5625f;
			float centerPositionOnScreen = 0.5f - positionOnScreenMax_ / aspectRatioNormalized;

			// Left of the band the difference is negative, so the offset shrinks; right of it the
			// difference is positive, so it grows; inside the band nothing changes.
			if (cubeViewportPoint.x < centerPositionOnScreen) {
				float cameraMoveRight = (cubeViewportPoint.x - centerPositionOnScreen) * cameraMoveRight_ * _time;
				currentCameraRight_ += cameraMoveRight;
			} else if (cubeViewportPoint.x > (1.0f - centerPositionOnScreen)) {
				float cameraMoveLeft = (cubeViewportPoint.x - (1.0f - centerPositionOnScreen)) * cameraMoveRight_ * _time;
				currentCameraRight_ += cameraMoveLeft;
			}
		}

        public void UpdateCamera(float _time)
        {
			MoveCameraRight(_time);

            Quaternion q0 = Quaternion.AngleAxis(0, target_.currentTerrainRotation_ * Vector3.forward);
            Quaternion q = q0 * target_.currentTerrainRotation_;
            Vector3 cameraViewDirection = q * Vector3.forward;
            Vector3 cameraUp = q * Vector3.up;
            Vector3 cameraRight = q * Vector3.right;
            Vector3 pos0 = target_.terrainPosition_;
            Vector3 pos = pos0 - cameraViewDirection * cameraDistance_;
            pos += cameraPositionX_ * cameraUp;
            pos += currentCameraRight_ * cameraRight;
            Vector3 refPos = target_.transform.position;

            // Eases the offset from the cube rather than the position itself, so Slerp turns and
            // rescales that offset 70% of the way toward the target on each call.
            Vector3 offPos = transform.position - refPos;
            Vector3 newOffPos = pos - refPos;
            newOffPos = Vector3.Slerp(offPos, newOffPos, 0.7f);
            transform.position = refPos + newOffPos;

            Quaternion targetRotation = q * Quaternion.Euler(cameraAngleX_, 0.0f, 0.0f);
            targetRotation = Quaternion.Slerp(transform.rotation, targetRotation, 0.7f);
            transform.rotation = targetRotation;
        }

        /// <summary>
        /// A _percent of 0 gives a menu pose derived from menuCameraPosition_ and
        /// MainMenu.startSkinPosition_ along the terrain axes; 1 gives the game pose. Scaling the
        /// frame time by _percent fades in the sideways tracking.
        /// </summary>
        public void UpdateCameraMenuStart(float _percent)
        {
            MoveCameraRight(_percent * QuaneRen.GetFrameTime(Time.smoothDeltaTime));

            Quaternion q0 = Quaternion.AngleAxis(0, target_.currentTerrainRotation_ * Vector3.forward);
            Quaternion q = q0 * target_.currentTerrainRotation_;
            Vector3 cameraViewDirection = q * Vector3.forward;
            Vector3 cameraUp = q * Vector3.up;
            Vector3 cameraRight = q * Vector3.right;
            Vector3 pos0 = target_.terrainPosition_;
            Vector3 pos = pos0 - cameraViewDirection * cameraDistance_ 
								+ cameraPositionX_ * cameraUp
								+ currentCameraRight_ * cameraRight; ;
            Vector3 posEnd = pos0 + cameraViewDirection * (menuCameraPosition_.z - MainMenu.startSkinPosition_.z)
								+ cameraUp * menuCameraPosition_.y;

			Quaternion rotation0 = q * Quaternion.Euler(menuCameraRotationAngles_);
			Quaternion rotation = q * Quaternion.Euler(cameraAngleX_, 0.0f, 0.0f);

            transform.position = Vector3.Lerp(posEnd, pos, _percent);
			transform.rotation = Quaternion.Slerp(rotation0, rotation, _percent);

			// Unlike the Restart methods, this blends local transforms, and it needs all three
			// references.
			if (null != backgroundAmbient_ && null != backgroundAmbientGamePosition_ && null != backgroundAmbientMenuPosition_) {
				backgroundAmbient_.transform.localPosition = Vector3.Lerp(backgroundAmbientMenuPosition_.transform.localPosition,
																		backgroundAmbientGamePosition_.transform.localPosition,
																		_percent);
				backgroundAmbient_.transform.localRotation = Quaternion.Slerp(backgroundAmbientMenuPosition_.transform.localRotation,
																			backgroundAmbientGamePosition_.transform.localRotation,
																			_percent);
				backgroundAmbient_.transform.localScale = Vector3.Lerp(backgroundAmbientMenuPosition_.transform.localScale,
																		backgroundAmbientGamePosition_.transform.localScale,
																		_percent);
			}
        }
    }
}
