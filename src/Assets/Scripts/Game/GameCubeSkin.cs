/*
 * Holds a cube skin's anchor transforms and renderers, and keeps quad_ on quadPosition_.
 */
using UnityEngine;

namespace CubeTube
{
	public class GameCubeSkin : MonoBehaviour
	{
		public Transform trailTarget_;
		public Transform particleSystemPosition_;
		[HideInInspector] public Transform particleSystem_;
		public Transform quad_;
		public Transform quadPosition_;
		public Renderer cubeRenderer_;
		public Renderer cubeGlowRenderer_;

		void LateUpdate()
		{
			// Skipped when either transform is unassigned.
			if (quad_ == null || quadPosition_ == null)
				return;

			quad_.position = quadPosition_.position;
		}
	}
}
