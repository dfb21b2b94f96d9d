/*
 * Wraps one images-database record read-only, building its resource path as "Webp", then the
 * folder, a slash and the name.
 */
namespace Fashionista.Assets
{
	using Database = Fashionista.Database.ImagesDatabase;

	public class ImageTemplate
	{
		private Database.Image data;

		public ImageTemplate(Database.Image data)
		{
			this.data = data;
		}

		public int Id
		{
			get
			{
				return data.Id;
			}
		}

		public string Name
		{
			get
			{
				return data.Name;
			}
		}
		
		public string Folder
		{
			get
			{
				return data.Folder;
			}
		}

		public string ResourcePath
		{
			get
			{
				return "Webp" + data.Folder + "/" + data.Name;
			}
		}
	}
}
