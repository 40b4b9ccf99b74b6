/*
 * Preloads a fixed ad URL with the default device form from the MassPack singleton, and shows the
 * MassWebView; each callback only logs.
 */
using UnityEngine;
using SolvaVo.Collections;

public class MassWebViewExample: MonoBehaviour {
	public void PreloadWebView()
	{
		string _url = "https://ads.example/ad";
		MassWebView.PreloadWebView(
			_url, 
			Singleton<MassPack>.Instance.DefaultDeviceServerDataForm(),
			() => {
				Debug.Log("PreloadWebView success: " + _url);
			},
			() => {
				Debug.Log("PreloadWebView failure: " + _url);
			}
		);
	}

	public void ShowWebView()
	{
		MassWebView.ShowWebView(
			() => {
				Debug.Log("ShowWebView start");
			},
			() => {
				Debug.Log("ShowWebView end");
			}
		);
	}
}
