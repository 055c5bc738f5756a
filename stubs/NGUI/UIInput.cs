// Stand-in for NGUI's UIInput: a text field. Its value shows in its label (the UILabel on the
// same object unless one is set); a new value runs onChange with
// current set to this input.
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = string.Empty;

	public string value
	{
		get { return mValue; }
		set { Set(value, true); }
	}

	public void Set(string value, bool notify = true)
	{
		if (value == null) value = string.Empty;
		if (value == mValue) return;
		mValue = value;
		if (label == null) label = GetComponent<UILabel>();
		if (label != null) label.text = mValue;
		if (notify) Run(onChange);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = prev; }
	}
}
