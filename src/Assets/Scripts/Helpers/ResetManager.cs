/*
 * Keeps a static list of IResetable objects and calls Reset on each, in registration order;
 * Register does not reject duplicates.
 */
using System.Collections.Generic;

namespace Fashionista.Helpers
{
	public static class ResetManager
	{
		private static List<IResetable> resetables = new List<IResetable> ();

		public static void Register (IResetable resetable)
		{
			resetables.Add (resetable);
		}

		public static void Unregister (IResetable resetable)
		{
			resetables.Remove (resetable);
		}

		public static void Reset ()
		{
			for (int i = 0; i < resetables.Count; i++) {
				resetables [i].Reset ();
			}
		}
	}
}
