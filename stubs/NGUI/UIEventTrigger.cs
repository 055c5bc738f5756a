// Stand-in for NGUI's UIEventTrigger: runs its onClick delegates when the object is clicked
// (the OnClick message), with current set to this trigger.
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	public void OnClick()
	{
		if (current != null || !enabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
