using System;
using DG.Tweening;
using UnityEngine;

namespace fenladex.gui
{
	/// <summary>
	/// Plays an in or out animation after Delay, then raises Done. This base plays nothing visible:
	/// it only waits Duration. Runs on unscaled time, so menus animate while the game is paused.
	/// </summary>
	public class Anim : MonoBehaviour
	{
		public enum InOut { In, Out }

		public float Delay;

		protected const float Duration = 0.3f;

		public event Action Done;

		Tween tween;

		public void StartAnim(InOut inOut, bool doInstantly = false)
		{
			// A running animation is cut short without Done, so the newest one decides the end state.
			if (tween != null)
			{
				tween.Kill();
				tween = null;
			}

			if (doInstantly)
			{
				Jump(inOut);
				RaiseDone();
				return;
			}

			tween = Play(inOut).SetUpdate(true).OnComplete(() =>
			{
				tween = null;
				RaiseDone();
			});
		}

		void OnDestroy()
		{
			if (tween != null)
				tween.Kill();
		}

		protected virtual Tween Play(InOut inOut)
		{
			float t = 0;
			return DOTween.To(() => t, x => t = x, 1f, Duration).SetDelay(Delay);
		}

		protected virtual void Jump(InOut inOut)
		{
		}

		void RaiseDone()
		{
			if (Done != null)
				Done();
		}
	}
}
