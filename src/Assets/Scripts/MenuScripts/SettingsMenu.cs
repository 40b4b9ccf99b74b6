/*
 * Shows the settings panel on top of its siblings, or hides it by deactivating its object.
 */
using UnityEngine;

namespace CubeTube
{
	public class SettingsMenu : MonoBehaviour
	{
		public void ShowMenu()
		{
			gameObject.SetActive(true);
			gameObject.transform.SetAsLastSibling();
		}

		public void HideMenu()
		{
			gameObject.SetActive(false);
		}
	}
}
