// Stand-in for NGUI's TypewriterEffect: reveals its UILabel's text at charsPerSecond after ResetToBeginning.
using UnityEngine;
using System.Collections.Generic;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText = "";
	string mShown;
	int mOffset = 0;
	float mAccum = 0f;
	bool mActive = false;

	public bool isActive { get { return mActive; } }

	// Types the label's current text again from the start (the text being typed, if the game has not changed it).
	public void ResetToBeginning ()
	{
		if (mLabel == null) mLabel = GetComponent<UILabel>();
		string text = (mActive && mLabel.text == mShown) ? mFullText : mLabel.text;
		Finish();
		mFullText = text;
		mOffset = 0;
		mAccum = 0f;
		mActive = true;
		Show();
	}

	public void Finish ()
	{
		if (!mActive) return;
		mOffset = mFullText.Length;
		Show();
		Done();
	}

	void Update ()
	{
		if (!mActive) return;
		mAccum += Time.deltaTime * charsPerSecond;
		while (mAccum >= 1f && mOffset < mFullText.Length)
		{
			int end = mFullText[mOffset] == '[' ? mFullText.IndexOf(']', mOffset) : -1;
			if (end < 0) { mAccum -= 1f; ++mOffset; }
			else mOffset = end + 1;
		}
		Show();
		if (mOffset >= mFullText.Length) Done();
	}

	void Show ()
	{
		mShown = mFullText.Substring(0, mOffset);
		mLabel.text = mShown;
	}

	void Done ()
	{
		mActive = false;
		EventDelegate.Execute(onFinished);
	}
}
