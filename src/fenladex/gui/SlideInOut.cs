using DG.Tweening;
using UnityEngine;

namespace fenladex.gui
{
	/// <summary>
	/// Slides the anchored x from From to its original place on In, and back to From on Out.
	/// </summary>
	public class SlideInOut : Anim
	{
		public float From;
		public float DelayOut;

		RectTransform rectTransform;
		float original;

		protected override Tween Play(InOut inOut)
		{
			Init();
			if (inOut == InOut.In)
			{
				SetX(From);
				return rectTransform.DOAnchorPosX(original, Duration).SetEase(Ease.OutCubic).SetDelay(Delay);
			}
			return rectTransform.DOAnchorPosX(From, Duration).SetEase(Ease.InOutCubic).SetDelay(DelayOut);
		}

		protected override void Jump(InOut inOut)
		{
			Init();
			SetX(inOut == InOut.In ? original : From);
		}

		// The original place is taken on the first animation, after the owner has laid the object out.
		void Init()
		{
			if (rectTransform != null)
				return;
			rectTransform = GetComponent<RectTransform>();
			original = rectTransform.anchoredPosition.x;
		}

		void SetX(float x)
		{
			Vector2 pos = rectTransform.anchoredPosition;
			pos.x = x;
			rectTransform.anchoredPosition = pos;
		}
	}
}
