using UnityEngine;
using System.Collections.Generic;

namespace Webp
{
	/** Stores the internal structures of the WEBP utility package. */
	public class WebpUtilityData
	{
		/// <summary>
		/// Keyed by asset name; resources holds the same objects as a flat list.
		/// </summary>
		public Dictionary<string, WebpTexture> textures = new Dictionary<string, WebpTexture>();
		public Dictionary<string, WebpSprite> sprites = new Dictionary<string, WebpSprite>();
		/// <summary>
		/// Same 2048 starting capacity as WebpUtility's removal list.
		/// </summary>
		public List<WebpRequest> requests = new List<WebpRequest>(2048);
		public List<WebpResource> resources = new List<WebpResource>(256);
	}
}
