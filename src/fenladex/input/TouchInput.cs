/*
 * Copies Input's touches into TouchPoints at most once per frame, on the first read of TouchCount
 * or Touches, so every reader in that frame gets the same list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fenladex.input
{
	/// <summary>
	/// This frame's touches, read once a frame from Input so every reader sees the same list.
	/// </summary>
	public class TouchInput : MonoBehaviour
	{
		public class TouchPoint
		{
			public TouchPhase Phase;
			public Vector2 Position;
			public int FingerId;
		}

		List<TouchPoint> touches = new List<TouchPoint>();
		int frame = -1;

		void Awake()
		{
			Dependencies.Set(this);
		}

		public int TouchCount
		{
			get
			{
				Refresh();
				return touches.Count;
			}
		}

		public List<TouchPoint> Touches
		{
			get
			{
				Refresh();
				return touches;
			}
		}

		void Refresh()
		{
			if (frame == Time.frameCount)
				return;
			frame = Time.frameCount;

			// A fresh list is built rather than the old one cleared, so a list a caller kept from
			// an earlier frame stays unchanged.
			touches = new List<TouchPoint>();
			for (int i = 0; i < Input.touchCount; ++i)
			{
				Touch t = Input.GetTouch(i);
				touches.Add(new TouchPoint { Phase = t.phase, Position = t.position, FingerId = t.fingerId });
			}
		}
	}
}
