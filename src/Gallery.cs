using UnityEngine;
using SA.Common.Pattern;

/// <summary>
/// Scene with no behaviour of its own beyond BCScene.
/// </summary>
public class Gallery : BCScene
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
