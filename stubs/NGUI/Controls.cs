// Stand-ins for NGUI's UIButton, UIToggle, UISlider, UIPopupList and UITable: values with onChange/onClick delegates.
using UnityEngine;
using System.Collections.Generic;

public class UIButton : MonoBehaviour
{
	static public UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	// shown on the widget of the button's object
	public Color defaultColor
	{
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	void OnClick ()
	{
		if (current == null && enabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}

public class UIToggle : MonoBehaviour
{
	static public UIToggle current;

	public int group = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mValue;

	// A toggle in a group cannot be switched off directly; switching another one on does it.
	public bool value
	{
		get { return mValue; }
		set { if (group == 0 || value) Set(value); }
	}

	void OnClick () { if (enabled) value = !value; }

	void Set (bool state)
	{
		if (mValue == state) return;
		if (state && group != 0)
			foreach (UIToggle t in FindObjectsOfType(typeof(UIToggle))) if (t != this && t.group == group) t.Set(false);
		mValue = state;
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}
}

public class UISlider : MonoBehaviour
{
	static public UISlider current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			UISlider prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	static public UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelected;

	public string value
	{
		get { return mSelected; }
		set
		{
			mSelected = value;
			if (value == null) return;
			UIPopupList prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

/// <summary>
/// Empty here: NGUI's UITable has Reposition and lays out its children, while this one has neither.
/// </summary>
public class UITable : MonoBehaviour
{
}
