/*
 * Wraps one LevelsDatabase.Level record read-only, exposing its Id as Level together with its Fame
 * and BaseFans values.
 */
using Fashionista.Database;

namespace Fashionista.PlayerResources
{
	public class LevelTemplate 
	{
		private LevelsDatabase.Level data;

		public LevelTemplate(LevelsDatabase.Level data)
		{
			this.data = data;
		}

		public int Level
		{
			get { return data.Id; }
		}

		public long Fame
		{
			get { return data.Fame; }
		}

		public int BaseFans
		{
			get { return data.BaseFans; }
		}
	}
}
