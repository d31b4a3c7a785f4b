// Stand-in for LeanTween, plain: move, scale and delayedCall run over the simulated (scaled) clock on one runner object, then call back.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInBack }

public class LTDescr
{
	internal char kind; // 'm' move (position), 's' scale (localScale), 'd' delayed call
	internal GameObject target;
	internal Vector3 from, to;
	internal float time, elapsed;
	internal Action onComplete;
	internal LeanTweenType ease = LeanTweenType.linear;

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}
}

public class LeanTween : MonoBehaviour
{
	static LeanTween runner;
	List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr { kind = 'm', target = gameObject, from = gameObject.transform.position, to = to, time = time });
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr { kind = 's', target = gameObject, from = gameObject.transform.localScale, to = to, time = time });
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Add(new LTDescr { kind = 'd', time = delayTime, onComplete = callback });
	}

	// The tweens live on a "~LeanTween" object kept across scene loads, made when first needed.
	static LTDescr Add(LTDescr d)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		runner.tweens.Add(d);
		return d;
	}

	void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.kind != 'd' && d.target == null)
			{
				tweens.Remove(d);
				continue;
			}
			d.elapsed += Time.deltaTime;
			float t = d.time > 0f ? Math.Min(1f, d.elapsed / d.time) : 1f;
			float k = d.ease == LeanTweenType.easeInBack ? t * t * (2.70158f * t - 1.70158f) : t;
			Vector3 v = d.from + (d.to - d.from) * k;
			if (d.kind == 'm') d.target.transform.position = v;
			else if (d.kind == 's') d.target.transform.localScale = v;
			if (t < 1f) continue;
			tweens.Remove(d);
			if (d.onComplete != null) d.onComplete();
		}
	}
}
