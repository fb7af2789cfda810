// Stands in for NGUI's widgets (UIWidget, UISprite, UISlicedSprite, UILabel, UITexture): no drawing; as in NGUI 2.x a widget's size is its transform.localScale times its relativeSize.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public enum Pivot {TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight}

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha {
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}

	// Top-left corner of the widget's rectangle from its pivot, in relative units (x right, y up).
	public Vector2 pivotOffset {
		get {
			int p = (int)pivot;
			return new Vector2(-(p % 3) * 0.5f, (p / 3) * 0.5f);
		}
	}

	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// The widget's rectangle in world space: its centre and its (positive) size.
	public void GetWorldRect(out Vector3 centre, out Vector3 size) {
		Vector2 rs = relativeSize, po = pivotOffset;
		Vector3 a = transform.TransformPoint(new Vector3(po.x * rs.x, (po.y - 1) * rs.y, 0));
		Vector3 b = transform.TransformPoint(new Vector3((po.x + 1) * rs.x, po.y * rs.y, 0));
		centre = (a + b) / 2;
		size = new Vector3(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y), 0);
	}
}

public class UISprite : UIWidget {
	public enum Type {Simple, Sliced, Tiled, Filled}

	public UIAtlas atlas;
	public string spriteName = "";
	Type mType;

	public virtual Type type {
		get { return mType; }
		set { mType = value; }
	}
}

public class UISlicedSprite : UISprite {
	public override Type type {
		get { return Type.Sliced; }
	}
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

// A label's text is measured in font units: a line is one unit high, a character half a unit wide.
public class UILabel : UIWidget {
	const float CharWidth = 0.5f;

	public UIFont font;
	public string text = "";
	public int lineWidth;
	public int lineHeight;
	public int maxLineCount;
	public bool multiLine = true;

	// The text wrapped at word breaks to lineWidth and cut to maxLineCount lines (one when not
	// multiLine) and to the lines that lineHeight holds; both widths are in the parent's units.
	public string processedText {
		get {
			Vector3 s = transform.localScale;
			int perLine = lineWidth > 0 && s.x > 0 ? Mathf.Max(1, (int)(lineWidth / (CharWidth * s.x))) : int.MaxValue;
			int max = multiLine ? maxLineCount : 1;
			if (lineHeight > 0 && s.y > 0) {
				int h = Mathf.Max(1, (int)(lineHeight / s.y));
				if (max <= 0 || h < max) max = h;
			}
			List<string> lines = new List<string>();
			foreach (string para in (text ?? "").Split('\n')) {
				string line = null;
				foreach (string word in para.Split(' ')) {
					if (line == null) line = word;
					else if (line.Length + 1 + word.Length <= perLine) line += " " + word;
					else {
						lines.Add(line);
						line = word;
					}
				}
				lines.Add(line);
			}
			if (max > 0 && lines.Count > max) lines.RemoveRange(max, lines.Count - max);
			return string.Join("\n", lines);
		}
	}

	public override Vector2 relativeSize {
		get {
			string[] lines = processedText.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * CharWidth, lines.Length);
		}
	}
}
