/*
 * A UI button that cross-fades its base and pressed canvas groups and its text colour on pointer
 * down and up. On click it sends Function to Reciver through SendMessage, passing Value when that
 * is not empty. Update animates only while Active is set, and Lock swaps in the locked look and
 * blocks input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Valleto_CustomButton : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerClickHandler
{
	public bool Locked;
	public GameObject Reciver;
	public string Function;
	public string Value;

	public bool HoldOver;
	public CanvasGroup PressGroup;
	public CanvasGroup OverGroup;
	public CanvasGroup BaseGroup;
	public GameObject LockGroup;
	
	private bool Active;
	private bool Pressed;
	private bool Overed;
	private float Lerp;
	private float LerpOver;
	
	public Text TextField;
	public Color TextPressColor = Color.white;
	public Color TextOverColor = Color.white;
	public Color TextBaseColor = Color.white;
	public Color TextLockColor = Color.white;
	
	private static float SpeedPress = 6f;
	private static float SpeedOver = 6f;
	
	public void OnPointerDown (PointerEventData eventData)
	{
		Press(true);
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		Press(false);
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (Locked)
		{
			return;
		}
		if (Reciver)
		{
			if (string.IsNullOrEmpty(Value))
			{
				// RequireReceiver makes Unity log an error when no component on Reciver has a
				// method named Function.
				Reciver.SendMessage(Function,SendMessageOptions.RequireReceiver);
			}
			else
			{
				Reciver.SendMessage(Function,Value,SendMessageOptions.RequireReceiver);
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		if (Locked)
		{
			Lock(true);
		}
		else
		{
			ResetButt();
		}
	}
	
	private void OnEnable ()
	{
		
	}
	// Update is called once per frame
	void Update ()
	{
		if (!Active)
		{
			return;
		}
		if (Locked)
		{
			Active = false;
			return;
		}
		
		if (Pressed)
		{
			// At SpeedPress 6 the press blend goes from 0 to 1 in about a sixth of a second. It
			// uses unscaled time, so it also runs while game time is paused.
			Lerp += Time.unscaledDeltaTime*SpeedPress;
			// The unbraced ifs nest, so Active clears only when the over blend has settled and
			// Lerp has reached its end.
			if ((Overed && LerpOver>=1f) || (!Overed && LerpOver<=0f))
			if (Lerp >= 1f)
			{
				Active = false;
			}
		}
		else
		{
			Lerp -= Time.unscaledDeltaTime*SpeedPress;
			if ((Overed && LerpOver>=1f) || (!Overed && LerpOver<=0f))
			if (Lerp <= 0f)
			{
				Active = false;
			}
		}
		
		Lerp = Mathf.Clamp01(Lerp);
		UpdateColors();
	}
	
	public void Lock (bool on)
	{
		Lerp = 0f;
		LerpOver = 0f;
		Locked = on;
		if (LockGroup)
		{
			LockGroup.SetActive(on);
		}
		if (PressGroup)
		{
			PressGroup.gameObject.SetActive(!on);
		}
		if (BaseGroup)
		{
			BaseGroup.gameObject.SetActive(!on);
		}
		if (!on)
		{
			ResetButt();
		}
		else
		if (TextField)
		{
			TextField.color = TextLockColor;
		}
		Active = false;
	}

	public void ResetButt ()
	{
		Lerp = 0f;
		LerpOver = 0f;
		Pressed = false;
		Overed = false;
		UpdateColors();
		Active = false;
		if (TextField)
		{
			TextField.color = TextBaseColor;
		}
	}

	public void Press (bool on)
	{
		if (Locked)
		{
			return;
		}
		Active = true;
		if (on)
		{
			Lerp = 0f;
		}
		else
		if (Lerp < 0.7f)
		{
			Lerp = 1f;
		}
		Pressed = on;
	}
	
	private void UpdateColors ()
	{
		if (Locked)
		{
			return;
		}
		if (BaseGroup)
		{
			// Base alpha drops as the press and over blends rise; for example, Lerp 0.4 and
			// LerpOver 0 give 0.6.
			BaseGroup.alpha = 1f-Lerp-LerpOver;
		}
		if (PressGroup)
		{
			PressGroup.alpha = Lerp;
		}
		if (TextField)
		{
			TextField.color = Color.Lerp(Color.Lerp(TextBaseColor,TextOverColor,LerpOver),TextPressColor,Lerp);
		}
	}
}
