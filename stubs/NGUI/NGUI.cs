// Stand-in for the NGUI interface kit: widgets keep their text, colour and alpha (nothing is drawn);
// a button keeps isEnabled and the list of actions a scene wires to its click; tweens play forward when
// enabled, PlayReverse plays back, and onFinished runs when they end. Written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get => color.a;
		set => color.a = value;
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public UIAtlas atlas;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIButton : MonoBehaviour
{
	/// <summary>
	/// In NGUI isEnabled is a property that also switches the button's collider and colour state;
	/// here it is a plain field with no effect.
	/// </summary>
	public bool isEnabled = true;
	public List<Action> onClick = new List<Action>();
}

public class UIKeyNavigation : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
	public bool useMouse = true;
}

// Lays its children out in a column, one cell under the other.
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 60f;

	public List<Transform> GetChildList() => Enumerable.Range(0, transform.childCount).Select(transform.GetChild).ToList();

	/// <summary>
	/// Real NGUI grids can also lay out horizontally, wrap rows by maxPerLine and sort children;
	/// this one always stacks every child in one column at -i * cellHeight.
	/// </summary>
	public void Reposition()
	{
		List<Transform> children = GetChildList();
		for (int i = 0; i < children.Count; i++)
			children[i].localPosition = new Vector3(0, -i * cellHeight, 0);
	}
}

// The content's offset is the object's local position.
public class UIScrollView : MonoBehaviour
{
	public float scrollWheelFactor = 100f;

	public void ResetPosition() => transform.localPosition = Vector3.zero;
	public void Scroll(float delta) => transform.localPosition += new Vector3(0, -delta * scrollWheelFactor, 0);
}

public class UICenterOnChild : MonoBehaviour
{
	public Transform centeredObject;

	public void CenterOn(Transform target) => centeredObject = target;
}

public class UISpriteData
{
	public string name;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name) => spriteList.FirstOrDefault(s => s.name == name);

	public BetterList<string> GetListOfSprites()
	{
		var list = new BetterList<string>();
		foreach (UISpriteData sprite in spriteList)
			list.Add(sprite.name);
		return list;
	}
}

public class BetterList<T> : IEnumerable<T>
{
	readonly List<T> items = new List<T>();

	public int size => items.Count;
	public T this[int i] => items[i];
	public void Add(T item) => items.Add(item);
	public int IndexOf(T item) => items.IndexOf(item);
	public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
	IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject child = Engine.Clone(prefab, parent.transform);
		child.name = prefab.name;
		Engine.Activate(child);
		return child;
	}

	public static void DestroyChildren(Transform t)
	{
		foreach (Transform child in Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList())
		{
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	/// <summary>
	/// NGUI keeps EventDelegate entries in onFinished and onClick; these lists hold plain Actions.
	/// </summary>
	public List<Action> onFinished = new List<Action>();
	public float tweenFactor;
	float direction = 1f;

	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() => Play(true);
	public void PlayReverse() => Play(false);

	void Update()
	{
		tweenFactor += duration > 0 ? direction * Time.deltaTime / duration : direction;
		if (style == Style.Once && (tweenFactor >= 1f || tweenFactor <= 0f))
		{
			tweenFactor = Mathf.Clamp01(tweenFactor);
			Sample(tweenFactor);
			enabled = false;
			foreach (Action finished in onFinished.ToArray())
				finished();
			return;
		}
		if (style == Style.Loop && tweenFactor > 1f)
			tweenFactor -= 1f;
		if (style == Style.PingPong && (tweenFactor > 1f || tweenFactor < 0f))
		{
			tweenFactor = tweenFactor > 1f ? 2f - tweenFactor : -tweenFactor;
			direction = -direction;
		}
		Sample(tweenFactor);
	}

	protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		float value = Mathf.Lerp(from, to, factor);
		UIPanel panel = GetComponent<UIPanel>();
		UIWidget widget = GetComponent<UIWidget>();
		if (panel != null)
			panel.alpha = value;
		if (widget != null)
			widget.alpha = value;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1, 1, 1);
	public Vector3 to = new Vector3(1, 1, 1);

	protected override void Sample(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) => transform.localPosition = Vector3.Lerp(from, to, factor);
}
