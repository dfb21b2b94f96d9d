namespace Fashionista.Onboarding {
	/// <summary>
	/// Helper with completed events
	/// </summary>
	public static class OnboardingHelper {
		/// <summary>
		/// True if runway voting completed, false otherwise
		/// </summary>
		public static bool IsRunwayVotingCompleted {
			get {
				// Each property reads OnboardingManager.Instance on every access, so the manager
				// must exist first; ids must match the onboarding node ids exactly.
				return OnboardingManager.Instance.IsNodeCompleted("node14");
			}
		}

		/// <summary>
		/// True if event hurry completed, false otherwise
		/// </summary>
		public static bool IsEventHurryCompleted {
			get {
				return OnboardingManager.Instance.IsNodeCompleted("node15");
			}
		}

		/// <summary>
		/// True if makeup how to complete, false otherwise
		/// </summary>
		public static bool IsMakeupCompleted {
			get {
				return OnboardingManager.Instance.IsNodeCompleted("node36_2");
			}
		}
	}
}
