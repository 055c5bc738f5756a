/*
 * Shows the logo, waits two seconds, then initializes the app, data, character and audio managers
 * in that order. After three more seconds it pushes the next scene and destroys the logo. The next
 * scene is the intro, or the permission scene when the Android permission check fails.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SA.Common.Pattern.Template;
using SA.Common.Pattern;
using M_Defines;

public class Logo : BCScene
{
	public GameObject goLogo;

	void Awake ()
	{
	}

	IEnumerator Start ()
	{
		yield return new WaitForSeconds(2f);

		AppManager.Instance.Initalize();
		DataManager.Instance.Initalize();
		CharacterManager.Instance.Initalize();
		AudioManager.Instance.Initalize ();

		yield return new WaitForSeconds(3f);

		initAdComplete (true);
	}

	// Update is called once per frame
	void Update ()
	{

	}

	void initAdComplete (bool flag)
	{
		if (flag && Day7ADLib.Instance.isInitSuccess) {
		}

		Debug.Log ("initAdComplete : " + flag + " // BecomeAdPlugin.Instance.isInitSuccess : " + Day7ADLib.Instance.isInitSuccess);

		string targetScene = Common.SCENE_INTRO;
		if (!Day7AdPlugin.AndroidInterface.checkPermission ()) {
			targetScene = Common.SCENE_PERMISSION;
		}
		BCSceneManager.Instance.Action (BCSceneManager.ACTION.ACTION_PUSH, targetScene);

		goLogo.SetActive(false);
		DestroyObject (goLogo);
	}
}
