using UnityEngine;
using System.Collections.Generic;

namespace Webp
{
	/** Provides utility methods for the WEBP utility package. */
	public static class WebpUtility
	{
		/// <summary>
		/// This many requests at most get Process() per call; every request is still checked for
		/// Done.
		/// </summary>
		private const int MAX_REQUESTS = 4;

		/** Set WebP decoding settings */
		public static void SetupDecodeSettings()
		{
			// systemMemorySize is reported in megabytes.
			var systemMemoryMegabytes = SystemInfo.systemMemorySize;
			var useMultithreading = true;
			// Use fewer threads on low-memory devices
			var useFewThreads = systemMemoryMegabytes < 768;
			var desiredCores = 0;
			WebpPlugin.SetDecodeSettings(useMultithreading, useFewThreads, desiredCores);
		}

		/** Processes WEBP requests from the Webp Utility Data.
		 *  This method should be called once per frame, preferrably at the beginning.
		 */
		public static void Process(WebpUtilityData utilityData)
		{
			var requests = utilityData.requests;

			int max_count = requests.Count;
			// With 10 queued, the first 4 in list order are processed and all 10 are checked for
			// completion.
			int req_count = Mathf.Min(max_count, MAX_REQUESTS);

			int proc_count = 0;
			WebpRequest request;
			// Removal is deferred until after the loop, so indices stay valid while it runs.
			for (int i = 0; i < max_count; i++)
			{
				request = requests[i];

				// process requests while under the max requests per frame count
				if (proc_count < req_count)
				{
					request.Process();
					proc_count++;
				}

				// process completed requests
				if (request.Done)
				{
					// Cancelled requests are still cleaned up and removed, just without callbacks.
					if (!request.Cancelled)
						request.TriggerCallbacks();

					request.Cleanup();
					requestsToDelete.Add(request);
				}
			}

			// remove completed requests from list
			if (requestsToDelete.Count > 0)
			{
				for (int i = requestsToDelete.Count-1; i >= 0; i--)
				{
					request = requestsToDelete[i];
					requests.Remove(request);
				}
				requestsToDelete.Clear();
			}
		}
		/// <summary>
		/// Static scratch list shared by every WebpUtilityData; it is empty between calls.
		/// </summary>
		static List<WebpRequest> requestsToDelete = new List<WebpRequest>(2048);

		/** Creates or gets a WebpTexture from the utility data. */
		public static bool CreateOrGetTexture(WebpUtilityData utilityData, WebpAsset asset, out WebpTexture webpTexture)
		{
			// bail if no asset
			if (asset == null)
			{
				webpTexture = null;
				return false;
			}

			// create new webpTexture if it does not yet exist
			var assetName = asset.Name;
			// Keyed by asset name, so two assets with the same Name share one texture.
			if (!utilityData.textures.TryGetValue(assetName, out webpTexture))
			{
				webpTexture = new WebpTexture(asset);
				utilityData.textures.Add(assetName, webpTexture);
				utilityData.resources.Add(webpTexture);

				// create and append request
				var textureRequest = new WebpTextureRequest(webpTexture);
				// The decode request is queued only on first creation; later calls only add a
				// reference.
				utilityData.requests.Add(textureRequest);
			}
			// Every call that gets here adds one reference, whether the texture is new or cached;
			// pair each with ReleaseTexture.
			webpTexture.AddRef();

			// webpTexture is non-null here, so this returns true.
			return webpTexture != null;
		}

		/** Creates or gets a WebpSprite from the utility data. */
		public static bool CreateOrGetSprite(WebpUtilityData utilityData, WebpAsset asset, out WebpSprite webpSprite)
		{
			// create texture
			WebpTexture webpTexture;
			// This takes a texture reference; ReleaseSprite releases it again.
			var textureResult = CreateOrGetTexture(utilityData, asset, out webpTexture);
			if (!textureResult)
			{
				webpSprite = null;
				return false;
			}

			// create new webpSprite if it does not yet exist
			var assetName = asset.Name;
			var result = utilityData.sprites.TryGetValue(assetName, out webpSprite);
			if (!result)
			{
				webpSprite = new WebpSprite(webpTexture);
				utilityData.sprites.Add(assetName, webpSprite);
				utilityData.resources.Add(webpSprite);

				// create and append request
				var spriteRequest = new WebpSpriteRequest(webpSprite, webpTexture.Request);
				// On first creation of both, the texture request is queued ahead of this one.
				utilityData.requests.Add(spriteRequest);
			}
			// So one call adds a reference to the sprite and one to its texture; two calls leave
			// both at two.
			webpSprite.AddRef();

			return true;
		}

		/** Releases the WebpTexture from the utility data. */
		public static void ReleaseTexture(WebpUtilityData utilityData, WebpTexture webpTexture)
		{
			if (webpTexture == null)
				return;

			// Entries leave the lookups only when Release returns true.
			if (webpTexture.Release())
			{
				var asset = webpTexture.Asset;
				utilityData.textures.Remove(asset.Name);
				utilityData.resources.Remove(webpTexture);
			}
		}

		/** Releases the WebpSprite and its associated WebpTexture from the utility data. */
		public static void ReleaseSprite(WebpUtilityData utilityData, WebpSprite webpSprite)
		{
			if (webpSprite == null)
				return;

			if (webpSprite.Release())
			{
				var asset = webpSprite.Asset;
				utilityData.sprites.Remove(asset.Name);
				utilityData.resources.Remove(webpSprite);
			}

			// release sprite's texture
			ReleaseTexture(utilityData, webpSprite.Texture);
		}

		/** Shuts down and cleans up all WEBP resources. */
		public static void ShutdownResources(WebpUtilityData utilityData)
		{
			// Sprites shut down before the textures they were built from.
			foreach (var webpSprite in utilityData.sprites.Values)
				webpSprite.Shutdown();
			foreach (var webpTexture in utilityData.textures.Values)
				webpTexture.Shutdown();

			requestsToDelete.Clear();
			utilityData.textures.Clear();
			utilityData.sprites.Clear();
			utilityData.requests.Clear();
		}

		/** Checks if all WEBP resources are ready to render.
		 *  If all are ready, returns true.
		 *  Otherwise, returns false; resources that report an error level are not waited on.
		 */
		public static bool AllReadyToRender(WebpUtilityData utilityData)
		{
			var allReady = true;

			int errorLevel = 0;
			foreach (WebpResource resource in utilityData.resources)
			{
				if (!resource.ReadyToRender(out errorLevel))
				{
					if (errorLevel == 0)
						return false;
				}
			}

			return allReady;
		}

		/** Decodes a WEBP file. */
		public static WebpDecodeError Decode(byte[] bytes, out WebpDecodeResult decodeResult)
		{
			// A result exists even on failure, with Handle and Error filled in.
			decodeResult = new WebpDecodeResult();

			// decode
			int handle = WebpPlugin.Decode(bytes, bytes.Length);

			// check for errors
			WebpDecodeError error = WebpPlugin.Error(handle);
			decodeResult.Handle = handle;
			decodeResult.Error = error;
			if (error != WebpDecodeError.None)
			{
				// Failed handles are freed here; Free skips them because Error is not None.
				WebpPlugin.FreeHandle(handle);
				return error;
			}

			// obtain handle info
			decodeResult.Colorspace = WebpPlugin.Colorspace(handle);
			decodeResult.TextureData = WebpPlugin.RGBA(handle);
			WebpPlugin.Resolution(handle, ref decodeResult.Width, ref decodeResult.Height);

			return error;
		}

		/** Frees the handle associated with a decoded file. */
		public static void Free(WebpDecodeResult decodeResult)
		{
			// bail if bogus handle
			if (decodeResult == null || decodeResult.Error != WebpDecodeError.None)
				return;

			// Release handle
			WebpPlugin.FreeHandle(decodeResult.Handle);

			// invalidate error
			decodeResult.Error = WebpDecodeError.InvalidHandle;
		}

		/** Obtain Unity texture format from WEBP colorspace. */
		static TextureFormat TextureFormatFromColorspace(WebpColorspaceMode colorspace)
		{
			// Any colorspace not listed falls back to RGB24.
			switch (colorspace)
			{
				case WebpColorspaceMode.RGBA: return TextureFormat.RGBA32;
				case WebpColorspaceMode.RGBA_4444: return TextureFormat.RGBA4444;
				case WebpColorspaceMode.RGB_565: return TextureFormat.RGB565;
				default: return TextureFormat.RGB24;
			}
		}

		/** Creates a texture from the WEBP decoded result. */
		public static bool CreateTexture(WebpAsset asset, WebpDecodeResult decodeResult, out Texture2D texture)
		{
			if (asset == null)
			{
				Debug.LogWarning("[WebpUtility] Missing WebpAsset");
				texture = null;
				return false;
			}

			// create texture from WEBP data
			int width = decodeResult.Width;
			int height = decodeResult.Height;
			// No mipmaps; the decoded bytes must fill a texture of this size and format.
			texture = new Texture2D(width, height, TextureFormatFromColorspace(decodeResult.Colorspace), false);
			// The suffixes keep the texture and sprite names apart, e.g. "Foo (Texture)" and "Foo
			// (Sprite)".
			texture.name = asset.Name + " (Texture)";
			texture.LoadRawTextureData(decodeResult.TextureData.Buffer, decodeResult.TextureData.Size);
			// Apply uploads the raw data to the GPU; without it the texture is not shown.
			texture.Apply();

			return true;
		}

		/** Creates a sprite from a texture. */
		public static bool CreateSprite(WebpAsset asset, Texture2D texture, out Sprite sprite)
		{
			if (texture == null)
			{
				Debug.LogWarning("[WebpUtility] Missing Texture2D");
				sprite = null;
				return false;
			}

			// create sprite from texture
			sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 1f), 100);
			sprite.name = asset.Name + " (Sprite)";

			return true;
		}

		/** Prints out resource stats for the WEBP utility. */
		public static void Dump(WebpUtilityData utilityData)
		{
			Debug.LogFormat("[WebpUtility] Textures: {0} Sprites: {1}", utilityData.textures.Count, utilityData.sprites.Count);
		}
	}
}
