// Stand-in for Unity: Ping. It contacts no address: it is done at once, with no time measured (-1).
namespace UnityEngine
{
	public sealed class Ping
	{
		readonly string address;

		public Ping(string address)
		{
			this.address = address;
		}

		public string ip
		{
			get { return address; }
		}

		public bool isDone
		{
			get { return true; }
		}

		public int time
		{
			get { return -1; }
		}

		public void DestroyPing()
		{
		}
	}
}
