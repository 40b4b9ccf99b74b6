/*
 * Copies the local z of eight driver transforms into blend shapes 0 to 7 of Rend each LateUpdate,
 * scaled by 100, so a z of 0.35 gives a weight of 35. LateUpdate runs after animation, so the
 * weights follow the drivers' posed positions for the current frame.
 */
using UnityEngine;

public class BonesToBlends : MonoBehaviour
{
	public SkinnedMeshRenderer Rend;

	public Transform Blend0;
	public Transform Blend1;
	public Transform Blend2;
	public Transform Blend3;
	public Transform Blend4;
	public Transform Blend5;
	public Transform Blend6;
	public Transform Blend7;

	private void LateUpdate ()
	{
		Rend.SetBlendShapeWeight(0,Blend0.localPosition.z*100f);
		Rend.SetBlendShapeWeight(1,Blend1.localPosition.z*100f);
		Rend.SetBlendShapeWeight(2,Blend2.localPosition.z*100f);
		Rend.SetBlendShapeWeight(3,Blend3.localPosition.z*100f);
		Rend.SetBlendShapeWeight(4,Blend4.localPosition.z*100f);
		Rend.SetBlendShapeWeight(5,Blend5.localPosition.z*100f);
		Rend.SetBlendShapeWeight(6,Blend6.localPosition.z*100f);
		Rend.SetBlendShapeWeight(7,Blend7.localPosition.z*100f);
	}
}
