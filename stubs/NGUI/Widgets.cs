// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture, UIPanel, UIRoot), plain: they hold their state; nothing is drawn.
using System;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

public class UIRect : MonoBehaviour
{
	Transform mAnchor;

	// The UIRoot on this object or the nearest parent.
	public UIRoot root
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIRoot r = t.GetComponent<UIRoot>();
				if (r != null) return r;
			}
			return null;
		}
	}

	// Anchors the rect's sides to t (kept; no layout follows from it here).
	public void SetAnchor(Transform t)
	{
		mAnchor = t;
	}
}

public class UIWidget : UIRect
{
	Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;

	// Snaps the local position to whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z));
	}

	// NGUI rebuilds the widget's geometry; there is no geometry here.
	public virtual void MarkAsChanged()
	{
	}
}

public class UIBasicSprite : UIWidget
{
	float mFill = 1f;

	public float fillAmount { get { return mFill; } set { mFill = Math.Clamp(value, 0f, 1f); } }
}

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture { get; set; }

	// Also takes the texture's size, as NGUI does for a simple texture.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

public class UILabel : UIWidget
{
	// The renderer's stand-in: raised whenever a label's text changes (the start prints it).
	public static Action<UILabel> onTextChanged;

	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (value == mText) return;
			mText = value;
			if (onTextChanged != null) onTextChanged(this);
		}
	}
}

public class UIPanel : UIRect
{
	public Vector2 clipOffset { get; set; }
}
