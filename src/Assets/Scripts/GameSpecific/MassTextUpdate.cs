/*
 * Each time the component is enabled, writes the translation for textId_ into the UI Text, leaving
 * it unchanged when the reference, id or translation is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class MassTextUpdate : MonoBehaviour
{
	public Text text_;
	public string textId_;

	string previousText_ = string.Empty;

	private void OnEnable()
	{
		if(text_ == null)
		{
			return;
		}

		if(string.IsNullOrEmpty(textId_))
		{
			return;
		}

		string text = MassText.Text(textId_);
		if(string.IsNullOrEmpty(text))
		{
			return;
		}

		if (previousText_.CompareTo(text) == 0)
		{
			return;
		}

		text_.text = text;
	}
}
