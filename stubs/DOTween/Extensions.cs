// Stand-in for DOTween's shortcut and tween-control extension methods (DG.Tweening); eases are all linear.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => DOTween.Vector(t, () => t.position, v => t.position = v, endValue, duration);

		public static Tweener DOMoveX(this Transform t, float endValue, float duration) => DOTween.Float(t, () => t.position.x, v => { Vector3 p = t.position; p.x = v; t.position = p; }, endValue, duration);

		public static Tweener DOMoveY(this Transform t, float endValue, float duration) => DOTween.Float(t, () => t.position.y, v => { Vector3 p = t.position; p.y = v; t.position = p; }, endValue, duration);

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => DOTween.Vector(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) => DOTween.Float(t, () => t.localPosition.x, v => { Vector3 p = t.localPosition; p.x = v; t.localPosition = p; }, endValue, duration, snapping);

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) => DOTween.Float(t, () => t.localPosition.y, v => { Vector3 p = t.localPosition; p.y = v; t.localPosition = p; }, endValue, duration, snapping);

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => DOTween.Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);

		public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DOScaleY(this Transform t, float endValue, float duration) => DOTween.Float(t, () => t.localScale.y, v => { Vector3 s = t.localScale; s.y = v; t.localScale = s; }, endValue, duration);

		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, false, endValue, duration, mode);

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, true, endValue, duration, mode);

		static Tweener Rotate(Transform t, bool local, Vector3 endValue, float duration, RotateMode mode)
		{
			Vector3 a = Vector3.zero, b = endValue;
			return DOTween.Add(new Tweener(t, duration, tw =>
			{
				a = local ? t.localEulerAngles : t.eulerAngles;
				b = mode == RotateMode.LocalAxisAdd ? a + endValue : mode == RotateMode.Fast ? a + Wrap(endValue - a) : endValue;
			}, r =>
			{
				if (local)
				{
					t.localEulerAngles = a + (b - a) * r;
				}
				else
				{
					t.eulerAngles = a + (b - a) * r;
				}
			}));
		}

		static Vector3 Wrap(Vector3 d) => new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));

		static float Wrap(float x) => ((x % 360f) + 540f) % 360f - 180f;

		public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Vector3 a = Vector3.zero;
			return DOTween.Add(new Tweener(t, duration, tw => a = t.localEulerAngles, r =>
			{
				float s = Mathf.Sin(r * vibrato * Mathf.PI) * (1f - r);
				t.localEulerAngles = a + punch * (s < 0 ? s * elasticity : s);
			}));
		}

		public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			Vector3 a = Vector3.zero;
			return DOTween.Add(new Tweener(t, duration, tw => a = t.localPosition, r =>
			{
				Vector3 p = a + (endValue - a) * r;
				p.y += jumpPower * Mathf.Abs(Mathf.Sin(r * numJumps * Mathf.PI));
				t.localPosition = snapping ? new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z)) : p;
			}));
		}

		public static Tweener DOFade(this Graphic g, float endValue, float duration) => DOTween.Alpha(g, () => g.color, c => g.color = c, endValue, duration);

		public static Tweener DOFade(this SpriteRenderer s, float endValue, float duration) => DOTween.Alpha(s, () => s.color, c => s.color = c, endValue, duration);

		public static int DOKill(this Component target, bool complete = false) => DOTween.Each(target, t => t.Kill(complete));

		public static int DOPause(this Component target) => DOTween.Each(target, t => t.playing = false);

		public static int DOPlay(this Component target) => DOTween.Each(target, t => t.playing = true);

		public static int DORestart(this Component target, bool includeDelay = true) => DOTween.Each(target, t => t.Restart(includeDelay));
	}

	public static class TweenExtensions
	{
		/// <summary>
		/// The ease is ignored in this stub, unlike DOTween, which applies it; every tween here
		/// moves linearly.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

		/// <summary>
		/// The overshoot is dropped as well, so OutBack and InOutBack tweens never pass their end
		/// value here.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween => t;

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
		{
			t.relative = isRelative;
			return t;
		}

		public static T OnComplete<T>(this T t, Action action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static float Duration(this Tween t, bool includeLoops = true) => includeLoops ? t.Full : t.duration;

		public static void Pause(this Tween t)
		{
			if (t != null)
			{
				t.playing = false;
			}
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active)
			{
				return;
			}
			if (complete && t.loops >= 0)
			{
				t.Goto(t.Full);
			}
			t.active = false;
		}
	}
}
