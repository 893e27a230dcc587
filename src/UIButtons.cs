/*
 * Runs the onClick delegate list when the chosen NGUI trigger fires, with no colour effect. Each
 * callback checks enabled and the trigger, and Send sets the static current only while delegates
 * run, so handlers can read this button and its valueToSend.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Interaction/UIButtons with no colour effect")]
public class UIButtons : MonoBehaviour
{
	static public UIButtons current;

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public Trigger trigger = Trigger.OnClick;
	public int valueToSend;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress (bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)))
		{
			Send();
		}
	}

	void OnHover (bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)))
		{
			Send();
		}
	}

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void Send ()
	{
		// A touch that has started a drag suppresses the event, so releasing after a drag fires
		// nothing.
		if (!UICamera.currentTouch.dragStarted)
		{
			current = this;
			
			EventDelegate.Execute(onClick);
			
			current = null;
		}
	}
}
