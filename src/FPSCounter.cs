/*
 * Shows a smoothed frame time and frame rate in a text field every 0.1 seconds, and survives scene
 * loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{

	float deltaTime = 0.0f;

	[SerializeField]Text txtFPS;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	// Update is called once per frame
	void Update()
	{
		// Moving average with weight 0.1: from 0.020 s, a 0.030 s frame gives 0.021 s.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnEnable(){
		if(!IsInvoking("CountFPS")){
		InvokeRepeating("CountFPS",0.1f,0.1f);
		}
	}

	void CountFPS(){
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		 txtFPS.text = string.Format("FPS : {0:0.0} . ({1:0.})", msec, fps);
	}
}
