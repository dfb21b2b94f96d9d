// Stand-in for BestHTTP's ConnectionBase (missing from src/Assets/BestHTTP): the type only, as
// HTTPConnectionRecycledDelegate names it. The stand-in's HTTPRequest leaves its connections to System.Net.Http.
namespace BestHTTP
{
	public abstract class ConnectionBase
	{
	}
}
