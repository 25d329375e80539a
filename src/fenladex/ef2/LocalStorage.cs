using System.IO;
using LitJson;
using UnityEngine;

namespace fenladex.ef2
{
	/// <summary>
	/// Writes objects as JSON files under Application.persistentDataPath.
	/// </summary>
	public class LocalStorage
	{
		public void Save(object obj, string name)
		{
			File.WriteAllText(Path.Combine(Application.persistentDataPath, name), JsonMapper.ToJson(obj));
		}
	}
}
