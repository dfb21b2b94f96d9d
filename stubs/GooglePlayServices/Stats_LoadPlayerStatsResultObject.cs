// Stand-in for the Google Play services Java bindings (Com.Google.Android.Gms.Games.Stats): the type only, as Stats.cs
// in src/Com/Google/Android/Gms/Games/Stats names it.
namespace Com.Google.Android.Gms.Games.Stats
{
	public sealed class Stats_LoadPlayerStatsResultObject
	{
	}
}
