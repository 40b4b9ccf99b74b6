/*
 * Pulses NewBest's scale between 1 and 1.2, about 0.64 times per second.
 */
using UnityEngine;

public class NewBestGfx : MonoBehaviour
{
	public RectTransform NewBest;
	
	private void Update ()
	{
		NewBest.localScale = Vector3.one * Mathf.Lerp(1f,1.2f,Mathf.Sin(Time.time*4f)*0.5f+0.5f);
	}
}
