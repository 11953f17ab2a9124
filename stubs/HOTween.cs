// Stand-in for the HOTween tween plug-in: tweens of Vector3 fields over Time.time, with an
// ease-out-quint curve, ids to kill them by, and a completion callback. Like the plug-in, it
// steps them from a hidden "HOTween" GameObject it makes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { EaseOutQuint }

	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	public class TweenParms
	{
		internal List<string> names = new List<string>();
		internal List<object> endValues = new List<object>();
		internal string id;
		internal TweenDelegate.TweenCallback onComplete;

		/// <summary>The game's tweens are all absolute (isRelative false).</summary>
		public TweenParms Prop(string propertyName, object endValue, bool isRelative = false)
		{
			names.Add(propertyName);
			endValues.Add(endValue);
			return this;
		}

		/// <summary>The game eases every tween out (quint), the one curve here.</summary>
		public TweenParms Ease(EaseType easeType) { return this; }
		public TweenParms Id(string id) { this.id = id; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
	}

	public class Tweener
	{
		internal class Property
		{
			internal FieldInfo field;
			internal Vector3 start, end;
		}

		internal object target;
		internal float duration, startTime;
		internal string id;
		internal TweenDelegate.TweenCallback onComplete;
		internal List<Property> properties = new List<Property>();

		/// <summary>Sets the values for the current time; true once the end is reached.</summary>
		internal bool Step(float time)
		{
			// A small allowance for the float clock, so a tween of n frames ends on the n-th.
			float t = duration <= 0f ? 1f : (time - startTime) / duration;
			bool done = t >= 0.9999f;
			float k = 1f - (float)Math.Pow(1f - t, 5);
			foreach (Property p in properties)
				p.field.SetValue(target, done ? p.end : p.start + (p.end - p.start) * k);
			return done;
		}
	}

	public static class HOTween
	{
		static List<Tweener> tweens = new List<Tweener>();
		static GameObject runner;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			CheckRunner();
			if (runner == null)
			{
				runner = new GameObject("HOTween");
				runner.AddComponent<HOTweenRunner>();
			}
			var tweener = new Tweener
			{
				target = target,
				duration = duration,
				startTime = Time.time,
				id = parms.id,
				onComplete = parms.onComplete
			};
			for (int i = 0; i < parms.names.Count; i++)
			{
				Tweener.Property p = MakeProperty(target, parms.names[i], parms.endValues[i]);
				if (p != null)
					tweener.properties.Add(p);
			}
			tweens.Add(tweener);
			return tweener;
		}

		/// <summary>Removes the running tweens with that id without completing them.</summary>
		public static int Kill(string id)
		{
			CheckRunner();
			return tweens.RemoveAll(t => id != null && t.id == id);
		}

		/// <summary>When the scene was emptied (or the object destroyed), the old tweens go too.</summary>
		static void CheckRunner()
		{
			if (runner != null && GameObject.Find("HOTween") == runner)
				return;
			runner = null;
			tweens.Clear();
		}

		static Tweener.Property MakeProperty(object target, string name, object endValue)
		{
			FieldInfo field = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (field == null || field.FieldType != typeof(Vector3) || !(endValue is Vector3))
			{
				Debug.LogError("HOTween: cannot tween " + name + " of " + target.GetType().Name + " to " + endValue);
				return null;
			}
			return new Tweener.Property { field = field, start = (Vector3)field.GetValue(target), end = (Vector3)endValue };
		}

		internal static void Update()
		{
			foreach (Tweener tweener in tweens.ToArray())
			{
				// A callback earlier in this frame may have killed it.
				if (!tweens.Contains(tweener))
					continue;
				if (tweener.Step(Time.time))
				{
					tweens.Remove(tweener);
					if (tweener.onComplete != null)
						tweener.onComplete();
				}
			}
		}
	}

	class HOTweenRunner : MonoBehaviour
	{
		void Update() { HOTween.Update(); }
	}
}
