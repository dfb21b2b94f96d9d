/*
 * Init caches every loaded WebpAsset via Resources.FindObjectsOfTypeAll; PreloadedAsset then
 * checks membership in that cached array and needs Init first.
 */
using System;
using UnityEngine;
using Fashionista.Events;
using Foundation.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Fashionista.Helpers
{
	public static class ResourceUtility
	{
		static WebpAsset[] webpAssets;

		public static void Init ()
		{
			webpAssets = Resources.FindObjectsOfTypeAll<WebpAsset> ();
		}

		public static bool PreloadedAsset(WebpAsset asset)
		{
			return Array.Find (webpAssets, a => a == asset) != null;
		}
	}
}
