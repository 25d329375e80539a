using System.Collections.Generic;
using UnityEngine;

namespace fenladex
{
	public static class Math3d
	{
		static List<Vector3> positions = new List<Vector3>();

		/// <summary>
		/// Keeps the last positions (one per call); once it has samples of them, gives the mean
		/// acceleration over them: the change of velocity from the first step to the last, over
		/// the time between.
		/// </summary>
		public static bool LinearAcceleration(out Vector3 acceleration, Vector3 position, int samples)
		{
			positions.Add(position);
			if (positions.Count > samples)
				positions.RemoveAt(0);

			acceleration = Vector3.zero;
			if (positions.Count < samples)
				return false;

			float dt = Time.deltaTime;
			int n = positions.Count;
			Vector3 firstVelocity = (positions[1] - positions[0]) / dt;
			Vector3 lastVelocity = (positions[n - 1] - positions[n - 2]) / dt;
			acceleration = (lastVelocity - firstVelocity) / ((n - 2) * dt);
			return true;
		}
	}
}
