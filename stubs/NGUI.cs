// Stand-in for the NGUI 2.x UI kit (global namespace): widgets that keep their values (a UILabel prints its
// text changes: that is the program's screen), tweens and springs that run in the engine's frame loop and
// report by SendMessage, and the NGUITools helpers. Written from how src/ calls it.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

static class NGUIUtil
{
	// An existing component of type T on g, without adding one (GetComponent adds missing stand-in components).
	internal static T Find<T>(GameObject g) where T : class
	{
		var all = g.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}

	// True when g lies in a prefab (kept out of the scene).
	internal static bool InPrefab(GameObject g)
	{
		for (var t = g.tr; t != null; t = t.parentTr) if (t.go.prefab) return true;
		return false;
	}
}

// ---------- Widgets ----------
public abstract class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;
	public Color color { get => mColor; set => mColor = value; }
	public float alpha { get => mColor.a; set => mColor.a = value; }
	public int depth { get; set; }
}

public class UILabel : UIWidget
{
	string mText = "";
	public bool multiLine { get; set; } = true;

	// A change of text is printed as "<path> = <text>" (objects in prefabs print nothing).
	public string text
	{
		get => mText;
		set
		{
			value ??= "";
			if (value == mText) return;
			mText = value;
			if (!NGUIUtil.InPrefab(gameObject)) Host.Output?.Invoke(Host.PathOf(gameObject) + " = " + value);
		}
	}
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
	public UIAtlas atlas { get; set; }
	public string spriteName { get; set; }
	float mFill = 1f;
	public float fillAmount { get => mFill; set => mFill = Mathf.Clamp01(value); }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

// Frame animation of a sprite; only its frame counter is kept here.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public int frameIndex;
	float mDelta;
	void Update()
	{
		if (framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		while (mDelta >= 1f / framesPerSecond) { mDelta -= 1f / framesPerSecond; frameIndex++; }
	}
	public void Reset() { frameIndex = 0; mDelta = 0; }
}

// Sends functionName (OnSliderChange) to eventReceiver whenever the value changes.
public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps;
	float mValue = 1f;

	public float sliderValue
	{
		get => mValue;
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == mValue) return;
			mValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public bool isChecked { get; set; } = true;
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIPanel : MonoBehaviour
{
	public float alpha { get; set; } = 1f;
	public Vector4 clipRange { get; set; }
	public Transform cachedTransform => transform;

	// Moves the panel while its clip area stays over the same content (as dragging does).
	internal void MoveRelative(Vector3 offset)
	{
		transform.localPosition += offset;
		var cr = clipRange;
		cr.x -= offset.x; cr.y -= offset.y;
		clipRange = cr;
	}
}

// A scroll view: keeps its values; Scroll moves the panel along its scale axes and reports the drag finished.
public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();
	public OnDragFinished onDragFinished;
	public Vector3 scale = new Vector3(1f, 0f, 0f);
	public float momentumAmount = 35f;
	public float scrollWheelFactor = 50f;
	public Vector3 currentMomentum { get; set; }
	public UIPanel panel => GetComponent<UIPanel>();

	public void Scroll(float delta)
	{
		panel.MoveRelative(Vector3.Scale(scale, new Vector3(delta, delta, delta)) * scrollWheelFactor);
		onDragFinished?.Invoke();
	}
}

// ---------- Tweens ----------
// Runs once for duration seconds (after delay) when enabled, then disables itself and sends
// callWhenFinished (with itself as argument) to eventReceiver. Time is unscaled, as NGUI's default.
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor, mStartAt;
	bool mStarted;

	// A new tween starts at the object's current value (as NGUI's editor sets it), so an unset one is harmless.
	protected void Awake() { if (Unset) Capture(); }

	// Re-enabled after finishing: plays again from its start.
	protected void OnEnable() { if (mFactor >= 1f) { mFactor = 0f; mStarted = false; } }

	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		if (!mStarted) { mStarted = true; mStartAt = now + delay; return; }
		if (now < mStartAt) return;
		mFactor = duration > 0f ? mFactor + Time.unscaledDeltaTime / duration : 1f;
		if (mFactor < 1f) { Sample(Ease(mFactor)); return; }
		mFactor = 1f;
		Sample(1f);
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	// Back to the start: the object takes the from value and the next run begins after delay.
	public void Reset()
	{
		mStarted = false;
		mFactor = 0f;
		Sample(0f);
	}

	float Ease(float t)
	{
		switch (method)
		{
			case Method.EaseIn: return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - t));
			case Method.EaseOut: return Mathf.Sin(0.5f * Mathf.PI * t);
			case Method.EaseInOut: return t - Mathf.Sin(2f * Mathf.PI * t) / (2f * Mathf.PI);
			default: return t;
		}
	}

	protected abstract bool Unset { get; }   // from equals to
	protected abstract void Capture();       // from = to = current value
	protected abstract void Sample(float f); // sets the value at f (0 = from, 1 = to)
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override bool Unset => from == to;
	protected override void Capture() => from = to = transform.localPosition;
	protected override void Sample(float f) => transform.localPosition = from + (to - from) * f;
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override bool Unset => from == to;
	protected override void Capture() => from = to = transform.localScale;
	protected override void Sample(float f) => transform.localScale = from + (to - from) * f;
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;   // Euler angles
	protected override bool Unset => from == to;
	protected override void Capture() => from = to = transform.localEulerAngles;
	protected override void Sample(float f) => transform.localEulerAngles = from + (to - from) * f;
}

// Alpha of the object's widget, or else of its panel.
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	protected override bool Unset => from == to;
	protected override void Capture() => from = to = Current;
	protected override void Sample(float f) => Current = from + (to - from) * f;
	float Current
	{
		get
		{
			var w = NGUIUtil.Find<UIWidget>(gameObject);
			if (w != null) return w.alpha;
			var p = NGUIUtil.Find<UIPanel>(gameObject);
			return p != null ? p.alpha : 1f;
		}
		set
		{
			var w = NGUIUtil.Find<UIWidget>(gameObject);
			if (w != null) { w.alpha = value; return; }
			var p = NGUIUtil.Find<UIPanel>(gameObject);
			if (p != null) p.alpha = value;
		}
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	protected override bool Unset => from == to;
	protected override void Capture()
	{
		var w = NGUIUtil.Find<UIWidget>(gameObject);
		from = to = w != null ? w.color : Color.white;
	}
	protected override void Sample(float f)
	{
		var w = NGUIUtil.Find<UIWidget>(gameObject);
		if (w != null) w.color = Color.Lerp(from, to, f);
	}
}

// ---------- Springs ----------
// Moves its object to target when enabled (settles within about half a second), then disables itself and
// sends callWhenFinished to eventReceiver, or to its own object when none is set.
public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float mElapsed;

	void OnEnable() => mElapsed = 0f;

	void Update()
	{
		float dt = Time.deltaTime;
		mElapsed += dt;
		var pos = transform.localPosition;
		pos = Vector3.Lerp(pos, target, 1f - (float)Math.Exp(-strength * dt));
		if (mElapsed < 0.5f && (pos - target).sqrMagnitude > 0.25f) { transform.localPosition = pos; return; }
		transform.localPosition = target;
		enabled = false;
		if (!string.IsNullOrEmpty(callWhenFinished))
			(eventReceiver != null ? eventReceiver : gameObject).SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}
}

// Springs a panel to a position (its clip area moving the other way, as a drag does), then calls onFinished.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
	public OnFinished onFinished;
	public Vector3 target;
	public float strength = 10f;
	float mElapsed;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		var sp = go.GetComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.mElapsed = 0f;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		mElapsed += dt;
		var before = transform.localPosition;
		var after = Vector3.Lerp(before, target, 1f - (float)Math.Exp(-strength * dt));
		bool done = mElapsed >= 0.5f || (after - target).sqrMagnitude <= 0.25f;
		if (done) after = target;
		var panel = NGUIUtil.Find<UIPanel>(gameObject);
		if (panel != null) panel.MoveRelative(after - before); else transform.localPosition = after;
		if (!done) return;
		enabled = false;
		onFinished?.Invoke();
	}
}

// Turns its object steadily (rotations per second around each axis).
public class Spin : MonoBehaviour
{
	public Vector3 rotationsPerSecond = new Vector3(0f, 0f, 0.1f);
	void Update() => transform.localEulerAngles += rotationsPerSecond * (360f * Time.deltaTime);
}

// ---------- Helpers ----------
public static class NGUITools
{
	// A copy of prefab under parent, keeping the prefab's local position, rotation and scale.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab, parent != null ? parent.transform : null);
		if (parent != null) go.layer = parent.layer;
		return go;
	}

	// A new child object of go carrying a widget of type T, drawn above the widgets already there.
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = -1;
		foreach (var w in go.GetComponentsInChildren<UIWidget>(true)) depth = Math.Max(depth, w.depth);
		var child = new GameObject(typeof(T).Name);
		child.transform.parent = go.transform;
		child.layer = go.layer;
		var widget = child.AddComponent<T>();
		widget.depth = depth + 1;
		return widget;
	}
}
