/*
 * Toggles a settings panel by sliding Pivot 420 units left, cross-fading the standard and settings
 * button groups, and spinning and scaling the icon and button. ChangeSettingsMenu flips IsOpen and
 * starts AnimateOpen or AnimateClose as a repeating invoke every 0.01 seconds. Toggles are ignored
 * while Animating, and each animation cancels itself when done.
 */
using UnityEngine;
using UnityEngine.UI;
using SolvaVo.Serialization;
using SolvaVo.SceneManagement;
using SolvaVo.Audio;

public class BottomOptionsMenu : MonoBehaviour
{
	const float IconRot = -270f;
	const float IconScale = 1.2f;
	const float ButtonRot = 135f;
	const float ButtonScale = 1.3f;

	public bool IsOpen;
	public bool Animating;

	public RectTransform Pivot;
	public CanvasGroup StandardBtns;
	public CanvasGroup SettingsBtns;
	public RectTransform Button;
	public Image Icon;
	public Color OpenColor;

	private float Lerp;

	private void OnEnable ()
	{
		// Restart also clears Animating, so a disable in mid-animation, which cancels the invoke,
		// does not leave the menu refusing toggles once it is re-enabled.
		Restart();
	}
	private void OnDisable ()
	{
		CancelInvoke();
	}

	const float animateFrameTime_ = 0.01f;
	// ----------------------------------------------------------

	public void ChangeSettingsMenu ()
	{
		if (Animating)
		{
			return;
		}
		CancelInvoke();
		Lerp = 0f;

		if (IsOpen)
		{
			IsOpen = false;
			InvokeRepeating("AnimateClose",0f,animateFrameTime_);
		}
		else
		{
			IsOpen = true;
			InvokeRepeating("AnimateOpen",0f,animateFrameTime_);
		}
		Animating = true;
	}
	public void Restart ()
	{
		Animating = false;
		IsOpen = false;
		Lerp = 0f;
		
		CancelInvoke();
		Pivot.localPosition = Vector3.zero;
		Icon.rectTransform.localRotation = Quaternion.identity;
		Icon.rectTransform.localScale = Vector3.one;
		Icon.color = Color.white;
		StandardBtns.alpha = 1f;
		SettingsBtns.alpha = 0f;
		Button.localRotation = Quaternion.identity;
		Button.localScale = Vector3.one;
	}

	private void AnimateOpen ()
	{
		// Each call adds 0.02, so the animation ends after about 75 calls; SmoothStep of Lerp /
		// 1.5 eases the motion over that whole span.
		Lerp += 2f/100f;
		float Smooth = Mathf.SmoothStep(0f,1f,Lerp/1.5f);

		Pivot.localPosition = Vector3.right * Mathf.Lerp(0f,-420f,Smooth);
		// Mathf.Lerp clamps its factor, so the old group fades over Lerp 0 to 1 and the new group
		// appears over 0.5 to 1.5, with the two overlapping in the middle.
		StandardBtns.alpha = Mathf.Lerp(1f,0f,Lerp);
		SettingsBtns.alpha = Mathf.Lerp(0f,1f,Lerp-0.5f);
		// The icon colour tracks the settings group's alpha and reaches OpenColor once the
		// settings buttons are fully shown.
		Icon.color = Color.Lerp(Color.white,OpenColor,SettingsBtns.alpha);
		
		Icon.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * Smooth*IconRot);
		Icon.rectTransform.localScale = Vector3.one * Mathf.Lerp(1f,IconScale,Smooth);
		Button.localRotation = Quaternion.Euler(Vector3.forward * Mathf.Lerp(0f,ButtonRot,Smooth));
		Button.localScale = Vector3.one * Mathf.Lerp(1f,ButtonScale,Smooth);
		
		if (Lerp >= 1.5f)
		{
			Animating = false;
			CancelInvoke();
			Icon.rectTransform.localRotation = Quaternion.identity;
		}
	}
	private void AnimateClose ()
	{
		Lerp += 2f/100f;
		float Smooth = Mathf.SmoothStep(0f,1f,Lerp/1.5f);

		Pivot.localPosition = Vector3.right * Mathf.Lerp(-420f,0f,Smooth);
		SettingsBtns.alpha = Mathf.Lerp(1f,0f,Lerp);
		StandardBtns.alpha = Mathf.Lerp(0f,1f,Lerp-0.5f);
		Icon.color = Color.Lerp(Color.white,OpenColor,SettingsBtns.alpha);

		// Runs the icon's spin backwards from IconRot to zero as Smooth rises.
		Icon.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * (1f-Smooth)*IconRot);
		Icon.rectTransform.localScale = Vector3.one * Mathf.Lerp(IconScale,1f,Smooth);
		Button.localRotation = Quaternion.Euler(Vector3.forward * Mathf.Lerp(ButtonRot,0f,Smooth));
		Button.localScale = Vector3.one * Mathf.Lerp(ButtonScale,1f,Smooth);
		
		if (Lerp >= 1.5f)
		{
			Animating = false;
			CancelInvoke();
			Icon.rectTransform.localRotation = Quaternion.identity;
		}
	}
}
