// Stand-ins for NGUI's UIRect, UIWidget, UILabel, UISprite, UITexture and UIPanel: they keep their state, draw nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
	}

	/// <summary>
	/// Only target is kept; NGUI's AnchorPoint also has relative and absolute offsets, and nothing
	/// here moves the rect by its anchors.
	/// </summary>
	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public int fontSize = 16;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	// Monospace layout: cells fontSize/2 wide and fontSize high from the local origin downwards; [..] markup takes no room.
	public string GetUrlAtPosition (Vector3 worldPos)
	{
		Vector3 p = transform.InverseTransformPoint(worldPos);
		// NGUI finds the character from the font's real glyph layout; here, with fontSize 16,
		// local point (20, -5) is line floor(5/16) = 0, column floor(20/8) = 2.
		int line = (int)System.Math.Floor(-p.y / fontSize), col = (int)System.Math.Floor(p.x / (fontSize * 0.5f));
		int l = 0, c = 0, at = -1;
		for (int i = 0; i < mText.Length && at < 0; ++i)
		{
			int end = mText[i] == '[' ? mText.IndexOf(']', i) : -1;
			if (end > 0) { i = end; continue; }
			if (mText[i] == '\n') { ++l; c = 0; continue; }
			if (l == line && c == col) at = i;
			++c;
		}
		if (at < 0) return null;
		int start = mText.LastIndexOf("[url=", at);
		if (start < 0) return null;
		int close = mText.IndexOf("[/url]", start);
		if (close >= 0 && close < at) return null;
		int q = mText.IndexOf(']', start);
		return mText.Substring(start + 5, q - start - 5);
	}
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
