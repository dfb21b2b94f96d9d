// Stand-in for Unity: UnityEngine.Profiling.Profiler. Nothing is measured.
namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static void BeginSample(string name)
		{
		}

		public static void BeginSample(string name, Object targetObject)
		{
		}

		public static void EndSample()
		{
		}
	}
}
