/*
 * Removes this barrier at start when the Settings object reports the ultimate edition; otherwise
 * it stays in place.
 */
using UnityEngine;

public class DemoBarrier : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject settings = GameObject.FindGameObjectWithTag("Settings");
		if (settings != null)
		{
			Settings gameSettings =settings.GetComponent<Settings>();
			if (gameSettings._UltimateEdition == true)
			{
				Destroy(gameObject);
			}
		}
		else
		{
			Debug.Log("Cant find Settings");
		}
	}
}
