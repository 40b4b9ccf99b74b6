using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SolvaVo.AdMob;
using SolvaVo.Audio;
using SolvaVo.Domain;
using SolvaVo.Save;
using SolvaVo.SceneManagement;

/// <summary>
/// Start and Update have empty bodies, so this component does nothing per frame.
/// </summary>
public class ExecuteMenuButtons : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
