using UnityEngine;

/// <summary>
/// A toggle that shows one of two objects: objectWhenOn while its value is true, objectWhenOff while it is false.
/// </summary>
public class UIToggle2Objects : UIToggle
{
	public GameObject objectWhenOn;
	public GameObject objectWhenOff;

	void Start()
	{
		EventDelegate.Add(onChange, ShowObjects);
		ShowObjects();
	}

	private void ShowObjects()
	{
		objectWhenOn.SetActive(value);
		objectWhenOff.SetActive(!value);
	}
}
