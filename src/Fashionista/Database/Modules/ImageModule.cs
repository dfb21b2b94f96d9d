/*
 * Keeps the images database loaded and turns its entries into ImageTemplate objects on request;
 * revision events are received but leave the data unchanged.
 */
using System.Collections.ObjectModel;
using Backend.IO;
using Fashionista.Assets;
using Backend.Serialization;
using Foundation.Events;


namespace Fashionista.Database
{
	public class ImageModule : DatabaseModule
	{
		private static ImageModule instance;
		private ImagesDatabase database;
		


		public ImageModule()
		{
			// To prevent from destroying the old instance, we just don't replace it. Commonly because of changing scenes.
			if (instance == null)
			{
				instance = this;
			}
		}


		public override int Revision
		{
			get { return database.Revision; }
		}


		public override bool Load(ISaveManager save)
		{
			// An unreadable file leaves an empty database.
			if (!save.TryLoadFromFile(FilePath, string.Empty, ref database))
			{
				database = new ImagesDatabase();
			}

			return true;
		}

		public override void Save(ISaveManager save)
		{
			save.SaveToFile(FilePath, string.Empty, database, JsonSerializerMode.SkipWriteRoot);
		}

		protected override void OnDataReceived(EventBase e)
		{


		}



		private ReadOnlyCollection<ImagesDatabase.Image> AllImages()
		{
			return database.Images.AsReadOnly();
		}


		/// <summary>
		/// Builds a fresh array of new templates on every call, with no cache. Callers may
		/// therefore keep or change the result without affecting later calls.
		/// </summary>
		public static ImageTemplate[] AllImageTemplates()
		{
			ReadOnlyCollection<ImagesDatabase.Image> images = instance.AllImages();
			ImageTemplate[] templates = new ImageTemplate[images.Count];

			for (int i = 0; i < images.Count; ++i)
			{
				templates[i] = new ImageTemplate(images[i]);
			}

			return templates;
		}



	}
}
