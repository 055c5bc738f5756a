/*
 * Unity component whose Start and Update bodies are both empty.
 */
using UnityEngine;
using M_Defines;

public class GalleryTableScript : MonoBehaviour 
{	
	void Start()
	{

	}
	
	void Update()
	{
	
	}

	
}
