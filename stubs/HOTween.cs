// Stand-in for the HOTween tween plug-in: tweens of Vector3 and float fields or properties over
// Time.time, with a linear or ease-out-quint curve, ids to kill them by, and a completion
// callback. Like the plug-in, it steps them from a hidden "HOTween" GameObject it makes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutQuint }

	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	public class TweenParms
	{
		internal List<string> names = new List<string>();
		internal List<object> endValues = new List<object>();
		internal List<bool> relatives = new List<bool>();
		internal EaseType easeType = EaseType.EaseOutQuint;
		internal string id;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string propertyName, object endValue) { return Prop(propertyName, endValue, false); }

		/// <summary>Relative: the end value is the start value plus endValue.</summary>
		public TweenParms Prop(string propertyName, object endValue, bool isRelative)
		{
			names.Add(propertyName);
			endValues.Add(endValue);
			relatives.Add(isRelative);
			return this;
		}

		public TweenParms Ease(EaseType easeType) { this.easeType = easeType; return this; }
		public TweenParms Id(string id) { this.id = id; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
	}

	public class Tweener
	{
		internal class Property
		{
			internal FieldInfo field;
			internal PropertyInfo property;
			internal object start, end;
		}

		internal object target;
		internal float duration, startTime;
		internal EaseType easeType;
		internal string id;
		internal TweenDelegate.TweenCallback onComplete;
		internal List<Property> properties = new List<Property>();

		/// <summary>Sets the values for the current time; true once the end is reached.</summary>
		internal bool Step(float time)
		{
			// A small allowance for the float clock, so a tween of n frames ends on the n-th.
			float t = duration <= 0f ? 1f : (time - startTime) / duration;
			bool done = t >= 0.9999f;
			if (done)
				t = 1f;
			float k = easeType == EaseType.Linear ? t : 1f - (float)Math.Pow(1f - t, 5);
			foreach (Property p in properties)
			{
				object value;
				if (done)
					value = p.end;
				else if (p.start is Vector3)
					value = (Vector3)p.start + ((Vector3)p.end - (Vector3)p.start) * k;
				else
					value = (float)p.start + ((float)p.end - (float)p.start) * k;
				if (p.field != null)
					p.field.SetValue(target, value);
				else
					p.property.SetValue(target, value, null);
			}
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
				easeType = parms.easeType,
				id = parms.id,
				onComplete = parms.onComplete
			};
			for (int i = 0; i < parms.names.Count; i++)
			{
				Tweener.Property p = MakeProperty(target, parms.names[i], parms.endValues[i], parms.relatives[i]);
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

		static Tweener.Property MakeProperty(object target, string name, object endValue, bool isRelative)
		{
			var p = new Tweener.Property();
			p.field = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (p.field == null)
				p.property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (p.field == null && (p.property == null || !p.property.CanRead || !p.property.CanWrite))
			{
				Debug.LogError("HOTween: " + target.GetType().Name + " has no property " + name);
				return null;
			}
			Type type = p.field != null ? p.field.FieldType : p.property.PropertyType;
			p.start = p.field != null ? p.field.GetValue(target) : p.property.GetValue(target, null);
			if (type == typeof(Vector3) && endValue is Vector3)
				p.end = isRelative ? (Vector3)p.start + (Vector3)endValue : (Vector3)endValue;
			else if (type == typeof(float) && endValue is IConvertible)
				p.end = isRelative ? (float)p.start + Convert.ToSingle(endValue) : Convert.ToSingle(endValue);
			else
			{
				Debug.LogError("HOTween: cannot tween " + name + " of type " + type.Name + " to " + endValue);
				return null;
			}
			return p;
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
