/*
 * Empty component: Start and Update have no body, so nothing runs.
 */
using M_Defines;
using UnityEngine;

public class PackagePopupScript : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
