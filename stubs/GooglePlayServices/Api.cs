// Stand-in for the Google Play services Java bindings (Com.Google.Android.Gms.Common.Api): the types only, as
// Result.cs and Stats.cs under src/Com/Google/Android/Gms name them. Nothing in the game calls into them.
namespace Com.Google.Android.Gms.Common.Api
{
	public abstract class GoogleApiClient
	{
	}

	public abstract class PendingResult<R>
	{
	}

	public sealed class Status
	{
	}
}
