/*
 * Shows an in-game window, only while GamePlayUI.withCreator is set, that downloads level XML
 * files one by one from a server and writes them over the local copies. OnGUI draws either a small
 * opener button or the window. The window's buttons start or stop the ReplaceAllLevelsFromRemote
 * coroutine. The GUI and the coroutine share toggle, isrunning and text to show progress and to
 * close the window when the run ends.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

public class CopyLevels : MonoBehaviour
{
	bool toggle = false;
	bool isrunning = false;
	string text = "REPLACE LEVELS";
	int TotalLevels = 1000;

	bool doLoadRemoteLevels=true;
	/// <summary>
	/// The base URL of the level server, ending in "/". The LEVELS_SERVER_URL setting (an
	/// environment variable), when set, takes its place, so that levels can be served from this
	/// machine.
	/// </summary>
	string remoteLocation = "http://203.0.113.10/and-apk/Unity/CountMatch3/";
	string folderName = "RemoteLevels";

	Rect windowRect = new Rect (10, 40, 220, 220);

	void OnGUI()
	{
		if (GamePlayUI.withCreator) {
			// Scales a 320x480 layout to the screen, so on a 640x960 screen every rect, the window
			// included, is drawn at twice its size.
			GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis (0, new Vector3 (1, 1, 1)), new Vector3 (Screen.width / 320.0f, Screen.height / 480.0f, 1));
			if (toggle) {
				windowRect=GUI.Window (0, windowRect, DoMyWindow, "Update Levels");
			} else if (GUI.Button (new Rect (10, 40, 20, 20), string.Empty)) {
				toggle = !toggle;
			}
		}
	}

	void DoMyWindow(int windowID)
	{
		doLoadRemoteLevels = GUI.Toggle (new Rect (10, 20, 200, 30),doLoadRemoteLevels," LoadFrom RemoteLevels?");
		if (doLoadRemoteLevels) {
			// The remote option always uses the RemoteLevels folder; only the other branch lets
			// the folder name be edited.
			folderName = "RemoteLevels";
			if (GUI.Button (new Rect (10, 50, 180, 40), text)) {
				// Started by name so that StopCoroutine with the same name can end it.
				StartCoroutine ("ReplaceAllLevelsFromRemote");
			}
			if (isrunning) {
				if (GUI.Button (new Rect (10, 100, 180, 40), "STOP")) {
					StopCoroutine ("ReplaceAllLevelsFromRemote");
					toggle = !toggle;
					isrunning = false;
					text = "REPLACE LEVELS";
				}
			} else {
				if (GUI.Button (new Rect (10, 100, 180, 40), "CANCEL")) {
					toggle = !toggle;
				}
			}
		} else {
			GUI.Label(new Rect(20,50,220,40),"Load Level From : "+folderName);
			folderName=GUI.TextField(new Rect(10,70,180,40),folderName);
			if (GUI.Button (new Rect (10, 115, 180, 40), text)) {
				StartCoroutine ("ReplaceAllLevelsFromRemote");
			}
			if (isrunning) {
				if (GUI.Button (new Rect (10, 165, 180, 40), "STOP")) {
					StopCoroutine ("ReplaceAllLevelsFromRemote");
					toggle = !toggle;
					isrunning = false;
					text = "REPLACE LEVELS";
				}
			} else {
				if (GUI.Button (new Rect (10, 165, 180, 40), "CANCEL")) {
					toggle = !toggle;
				}
			}
		}
	}

	IEnumerator ReplaceAllLevelsFromRemote()
	{
		text="REPLACING...";
		// Waits a frame before marking the run as started, so the STOP button appears from a later
		// GUI pass.
		yield return new WaitForSeconds (0.0f);
		isrunning = true;
		string levelServer = System.Environment.GetEnvironmentVariable ("LEVELS_SERVER_URL");
		if (!string.IsNullOrEmpty (levelServer)) {
			// The base is joined to the folder with no separator, so the override also needs its
			// trailing slash.
			remoteLocation = levelServer;
		}
		// Fetches two files per level, Level-N.xml and Level-N_1.xml, one request at a time: 2000
		// requests for 1000 levels. For folder Test and level 5 the first path is base +
		// creatorsTestingLevels/Test/Levels/Level-5.xml.
		for (int level=1;level <= TotalLevels;level++) {
			string path = null;
			if (folderName == "RemoteLevels") {
				path = remoteLocation + folderName + "/Level-" + level.ToString () + ".xml";
			}
			else {
				path = remoteLocation + "creatorsTestingLevels/" +folderName+"/Levels/"+"Level-" + level.ToString () + ".xml";
			}
			WWW www = new WWW (path);

			yield return www;

			if (www.error == null) {
				text="REPLACING : " + level.ToString ();
				// Overwrites the file of the same name in persistentDataPath. A failed request
				// writes nothing, and the loop moves on to the next file.
				System.IO.File.WriteAllText(Application.persistentDataPath+"/"+"Level-" + level.ToString ()+ ".xml",www.text);
			} else {
				text="ERROR : "+level.ToString();
			}
			if (folderName == "RemoteLevels") {
				path = remoteLocation + folderName + "/Level-" + level.ToString () + "_1.xml";
			}
			else {
				path = remoteLocation + "creatorsTestingLevels/" +folderName+"/Levels/"+"Level-" + level.ToString () + "_1.xml";
			}
			www = new WWW (path);
			yield return www;

			if (www.error == null) {
				text="REPLACING : " + level.ToString ();
				System.IO.File.WriteAllText(Application.persistentDataPath+"/"+"Level-" + level.ToString ()+ "_1.xml",www.text);
			} else {
				text="ERROR : "+level.ToString();
			}
		}
			
		yield return new WaitForSeconds (0.0f);
		text="REPLACE DONE";
		yield return new WaitForSeconds (0.0f);
		toggle = !toggle;
		text = "REPLACE LEVELS";
		isrunning = false;
	}
}
