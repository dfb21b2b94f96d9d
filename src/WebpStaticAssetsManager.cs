/*
 * Gets a sprite from WebpManager for each listed asset in Start and releases those same sprites in
 * OnDestroy. The component therefore holds the sprites only while it is alive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Webp
{
	/** Loads, keeps, and unloads a list of sprites. */
	public class WebpStaticAssetsManager : MonoBehaviour
	{
		public List<WebpAsset> StaticWebpAssets;
		private List<WebpSprite> createdSprites;

		// Use this for initialization
		void Start ()
		{
			createdSprites = new List<WebpSprite>();
			for (int i = 0; i < StaticWebpAssets.Count; i++)
			{
				WebpSprite webpSprite;
				// The boolean result is not checked; each returned sprite is stored so OnDestroy
				// can release it.
				WebpManager.Instance.CreateOrGetSprite(StaticWebpAssets[i], out webpSprite);
				createdSprites.Add(webpSprite);
			}
		}

		void OnDestroy ()
		{
			for (int i = 0; i < createdSprites.Count; i++)
			{
				WebpManager.Instance.ReleaseSprite(createdSprites[i]);
			}
			createdSprites.Clear();
		}
	}
}
