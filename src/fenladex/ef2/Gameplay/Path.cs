using System;
using System.Collections.Generic;
using UnityEngine;

namespace fenladex.ef2.Gameplay
{
	/// <summary>
	/// A recorded route; pathData holds PathEntry samples, seven ints each.
	/// </summary>
	public class Path
	{
		public DateTime creationDate;
		public string countryCode;
		public string userId;
		public List<int> pathData;
	}

	public class PathEntry
	{
		public Vector3 Pos;
		public Vector3 Rotation;
		public float Fork;
		public float DeltaTime;
		public bool HasPallet;

		/// <summary>
		/// Appends position x, y, z, yaw and fork in hundredths, delta time in milliseconds and
		/// the pallet flag (0 or 1).
		/// </summary>
		public static void AddEntry(List<int> data, PathEntry entry)
		{
			data.Add(Mathf.RoundToInt(entry.Pos.x * 100));
			data.Add(Mathf.RoundToInt(entry.Pos.y * 100));
			data.Add(Mathf.RoundToInt(entry.Pos.z * 100));
			data.Add(Mathf.RoundToInt(entry.Rotation.y * 100));
			data.Add(Mathf.RoundToInt(entry.Fork * 100));
			data.Add(Mathf.RoundToInt(entry.DeltaTime * 1000));
			data.Add(entry.HasPallet ? 1 : 0);
		}
	}
}
