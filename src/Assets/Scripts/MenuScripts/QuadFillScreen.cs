/*
 * Keeps a quad filling a perspective camera's view at a set distance past its near plane. It
 * checks once a second and recomputes only when the near plane, field of view or aspect has
 * changed.
 */
using UnityEngine;

public class QuadFillScreen : MonoBehaviour
{
	public Camera camera_;
	public float distance_;

	private float previousNearClipPlane_;
	private float previousFieldOfView_;
	private float previousAspect_;

	void Start()
	{
		
	}

	private void OnEnable()
	{
		UpdateCamera();

		CancelInvoke("UpdateCamera");
		InvokeRepeating("UpdateCamera", 1.0f, 1.0f);
	}
	
	private void OnDisable()
	{
		CancelInvoke("UpdateCamera");
	}

	private void UpdateCamera()
	{
		if (camera_ == null)
		{
			return;
		}

		float nearClipPlane = camera_.nearClipPlane;
		float fieldOfView = camera_.fieldOfView;
		float aspect = camera_.aspect;
		if (previousNearClipPlane_ == nearClipPlane && previousFieldOfView_ == fieldOfView && previousAspect_ == aspect)
		{
			return;
		}

		previousNearClipPlane_ = nearClipPlane;
		previousFieldOfView_ = fieldOfView;
		previousAspect_ = aspect;

		float distance = previousNearClipPlane_ + distance_;
		transform.localPosition = Vector3.forward * distance;

		const float RADIANS_MULTIPLIER = Mathf.PI / 180.0f;
		// The visible height at distance d is 2·tan(fov/2)·d for a vertical field of view. With
		// fov 60 and d 10, height is about 11.55 and width at 16:9 about 20.53, each enlarged by
		// 1%.
		float height =  (Mathf.Tan(previousFieldOfView_ * RADIANS_MULTIPLIER * 0.5f) * distance * 2.0f);
		transform.localScale = new Vector3(height * previousAspect_ * 1.01f, height * 1.01f, 0.0f);
	}
}
