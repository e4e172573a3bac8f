/*
 * Each frame, shows _Text while neither tracked remote is connected and hides it once either one
 * is.
 */
using UnityEngine;
using UnityEngine.UI;
using BayatGames.SaveGamePro;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

public class OculusGamepadCheck : MonoBehaviour {

	/// <summary>
	/// Remembers the last state applied, so SetActive runs only on a change; starting false lets
	/// Start show the text.
	/// </summary>
	bool _ShowText = false;
	public GameObject _Text;

	void Start () 
	{
		Activate();
	}
	
	void Update () 
	{
		if(OVRInput.IsControllerConnected(OVRInput.Controller.LTrackedRemote) == false && OVRInput.IsControllerConnected(OVRInput.Controller.RTrackedRemote) == false)
		{
			Activate();
		}
		else
		{
			Deactivate();
		}
	}

	void Activate()
	{
		if(_ShowText == false)
		{
			_ShowText = true;

			if(_Text)
			{
				_Text.SetActive(true);
			}
		}
	}

	void Deactivate()
	{
		if(_ShowText == true)
		{
			_ShowText = false;

			if(_Text)
			{
				_Text.SetActive(false);
			}
		}
	}

}
