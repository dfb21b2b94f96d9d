// Stand-in for the Adjust SDK (com.adjust.sdk): an analytics service, not rebuilt. Each call writes one log line and
// nothing else.
using UnityEngine;

namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox
	}

	public class AdjustConfig
	{
		internal readonly string appToken;
		internal readonly AdjustEnvironment environment;

		public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
		{
			this.appToken = appToken;
			this.environment = environment;
		}
	}

	public static class Adjust
	{
		public static void start(AdjustConfig adjustConfig)
		{
			Debug.Log(string.Format("[Adjust] start: app token {0}, environment {1}", adjustConfig.appToken, adjustConfig.environment));
		}
	}
}
