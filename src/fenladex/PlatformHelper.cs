using UnityEngine;

namespace fenladex
{
	public static class PlatformHelper
	{
		/// <summary>
		/// A Windows, macOS or Linux player or editor.
		/// </summary>
		public static bool IsPC
		{
			get
			{
				var p = Application.platform;
				return p == RuntimePlatform.WindowsPlayer || p == RuntimePlatform.WindowsEditor
					|| p == RuntimePlatform.OSXPlayer || p == RuntimePlatform.OSXEditor
					|| p == RuntimePlatform.LinuxPlayer || p == RuntimePlatform.LinuxEditor;
			}
		}
	}
}
