using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Facts about the build that is running.
	/// </summary>
	public static class BuildInfo
	{
		/// <summary>
		/// The platform the game was built for.
		/// </summary>
		public static PlatformId Platform
		{
			get
			{
				switch (Application.platform)
				{
					case RuntimePlatform.Android:
						return PlatformId.Android;
					case RuntimePlatform.IPhonePlayer:
						return PlatformId.iOS;
					case RuntimePlatform.WindowsPlayer:
					case RuntimePlatform.WindowsEditor:
						return PlatformId.Windows;
					case RuntimePlatform.OSXPlayer:
					case RuntimePlatform.OSXEditor:
						return PlatformId.Mac;
					default:
						return PlatformId.Undefined;
				}
			}
		}
	}
}
