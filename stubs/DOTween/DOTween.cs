// Stand-in for DOTween (DG.Tweening): tweens and sequences moved on the engine's frames, with loops, delays, kill and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, OutBack, InOutBack, OutBounce }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
	public enum LogBehaviour { ErrorsOnly }

	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, elapsedDelay, pos, seqStart;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool active = true, playing = true, started, done, relative, nested;
		internal Action onComplete;

		internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;

		internal int LoopOf(float p) => duration <= 0 ? 0 : (int)Math.Min(p / duration, loops < 0 ? int.MaxValue : loops - 1);

		internal float Flip(float x, int loop) => loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - x : x;

		internal float Local(float p, int loop) => Flip(Math.Min(p - loop * duration, duration), loop);

		internal abstract void Goto(float p);

		internal abstract void Rewind();

		internal abstract bool TargetGone();

		internal void Done(bool d)
		{
			bool was = done;
			done = d;
			if (d && !was && onComplete != null)
			{
				DOTween.Call(onComplete);
			}
		}

		internal void Step(float dt)
		{
			if (!playing)
			{
				return;
			}
			if (elapsedDelay < delay)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay)
				{
					return;
				}
				dt = elapsedDelay - delay;
			}
			Goto(pos + dt);
			if (done)
			{
				active = false;
			}
			else if (loops < 0 && duration > 0 && pos >= 2 * duration)
			{
				pos -= 2 * duration * (int)(pos / (2 * duration));
			}
		}

		internal void Restart(bool includeDelay)
		{
			if (includeDelay)
			{
				elapsedDelay = 0;
			}
			Rewind();
			playing = true;
		}
	}

	public class Tweener : Tween
	{
		readonly Action<Tweener> setup;
		readonly Action<float> apply;

		internal Tweener(object target, float duration, Action<Tweener> setup, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.setup = setup;
			this.apply = apply;
		}

		internal override void Goto(float p)
		{
			pos = p = Math.Min(p, Full);
			if (!started)
			{
				started = true;
				setup(this);
			}
			apply(duration > 0 ? Local(p, LoopOf(p)) / duration : 1f);
			Done(p >= Full);
		}

		internal override void Rewind()
		{
			if (started)
			{
				Goto(0);
			}
			pos = 0;
			done = false;
		}

		internal override bool TargetGone() => target is UnityEngine.Object o && o == null;
	}

	public sealed class Sequence : Tween
	{
		readonly List<Tween> items = new List<Tween>();
		float lastInsert, at;

		public Sequence Append(Tween t) => Insert(duration, t);

		public Sequence Join(Tween t) => Insert(lastInsert, t);

		public Sequence Insert(float atPosition, Tween t)
		{
			t.nested = true;
			lastInsert = atPosition;
			t.seqStart = atPosition + t.delay;
			t.delay = 0;
			items.Add(t);
			duration = Math.Max(duration, t.seqStart + t.Full);
			return this;
		}

		internal override void Goto(float p)
		{
			p = Math.Min(p, Full);
			int from = LoopOf(pos), to = LoopOf(p);
			pos = p;
			started = true;
			for (int l = from; l < to && active; l++)
			{
				Play(Flip(duration, l));
				if (loopType == LoopType.Restart)
				{
					RewindItems();
				}
			}
			Play(Local(p, to));
			Done(p >= Full);
		}

		void Play(float to)
		{
			bool forward = to >= at;
			at = to;
			for (int k = 0; k < items.Count && active; k++)
			{
				Tween c = items[forward ? k : items.Count - 1 - k];
				if (!c.started && (!forward || to < c.seqStart))
				{
					continue;
				}
				float cp = Math.Clamp(to - c.seqStart, 0f, c.Full);
				if (!c.started || cp != c.pos)
				{
					c.Goto(cp);
				}
			}
		}

		void RewindItems()
		{
			for (int k = items.Count - 1; k >= 0; k--)
			{
				items[k].Rewind();
			}
			at = 0;
		}

		internal override void Rewind()
		{
			RewindItems();
			pos = 0;
			done = false;
		}

		internal override bool TargetGone() => items.Exists(c => c.TargetGone());
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		/// <summary>
		/// All three arguments are ignored in this stub, unlike DOTween, which applies recycling,
		/// safe mode and log behaviour from them; here Init only hooks the shared update onto the
		/// engine's frames, once.
		/// </summary>
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			if (!hooked)
			{
				hooked = true;
				Engine.onFrame += Update;
			}
		}

		static void Update()
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.active || t.nested)
				{
					continue;
				}
				try
				{
					if (t.TargetGone())
					{
						t.active = false;
						continue;
					}
					t.Step(Time.deltaTime);
				}
				catch (Exception e)
				{
					t.active = false;
					Debug.LogWarning("DOTween: a tween was killed after an error while updating it: " + e.Message);
				}
			}
			tweens.RemoveAll(t => !t.active || t.nested);
		}

		internal static void Call(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Engine.LogException(e);
			}
		}

		internal static void Clear() => tweens.Clear();

		internal static T Add<T>(T t) where T : Tween
		{
			Init();
			tweens.Add(t);
			return t;
		}

		internal static int Each(object target, Action<Tween> op)
		{
			if (target == null || (target is UnityEngine.Object o && o == null))
			{
				return 0;
			}
			int n = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.active && !t.nested && ReferenceEquals(t.target, target))
				{
					op(t);
					n++;
				}
			}
			return n;
		}

		internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snapping = false)
		{
			float a = 0f, b = end;
			return Add(new Tweener(target, duration, t => { a = get(); b = t.relative ? a + end : end; },
				r => { float v = a + (b - a) * r; set(snapping ? Mathf.Round(v) : v); }));
		}

		internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
		{
			Vector3 a = Vector3.zero, b = end;
			return Add(new Tweener(target, duration, t => { a = get(); b = t.relative ? a + end : end; }, r => set(a + (b - a) * r)));
		}

		internal static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration)
		{
			float a = 0f;
			return Add(new Tweener(target, duration, t => a = get().a, r => { Color c = get(); c.a = a + (end - a) * r; set(c); }));
		}

		public static Sequence Sequence() => Add(new Sequence());

		public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) => Vector(null, getter, setter, endValue, duration);

		public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
		{
			int a = 0, b = endValue;
			return Add(new Tweener(null, duration, t => { a = getter(); b = t.relative ? a + endValue : endValue; },
				r => setter((int)Math.Round(a + (b - a) * (double)r))));
		}

		public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
		{
			Color a = default;
			return Add(new Tweener(null, duration, t => a = getter(),
				r => setter(a + (endValue - a) * r)));
		}

		public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration) => Alpha(null, getter, setter, endValue, duration);
	}

	public static class DOVirtual
	{
		/// <summary>
		/// ignoreTimeScale is ignored in this stub, unlike DOTween, where true makes the delay run
		/// on unscaled time; here the delay counts down with Time.deltaTime like every other tween.
		/// </summary>
		public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = true) => DOTween.Add(new Tweener(null, delay, t => { }, r => { if (r >= 1f) DOTween.Call(callback); }));
	}
}
