/*
 * A MonoBehaviour with empty Start and Update, so it does nothing.
 */
using UnityEngine;

public class VisualStudioTest : MonoBehaviour
{
	void Start () {
		
	}
	
	void Update () {
		
	}
}
