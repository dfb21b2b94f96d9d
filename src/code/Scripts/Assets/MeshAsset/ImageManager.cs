/*
 * Indexes every image template by name and by id when Start runs, then answers synchronous lookups
 * against those two maps. RequestImageData loads an image asynchronously. It returns a
 * RawImageRequest at once, and a coroutine fills in RawData, Error and Done later, so callers poll
 * Done. Templates whose name repeats an earlier one are skipped and left out of both maps. Assets
 * recorded by ResourceUtility.Init are not unloaded after a load.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Fashionista.Database;
using Fashionista.Helpers;

namespace Fashionista.Assets
{
	/// <summary>
	/// Manager responsible for caching image data by name and by Id
	/// </summary>
	public class ImageManager : MonoBehaviour
	{
		/// <summary>
		/// Keyed by template name; when names repeat, the first template wins.
		/// </summary>
		private Dictionary<string, ImageTemplate> rawImagesData = new Dictionary<string, ImageTemplate>();
		private Dictionary<int, ImageTemplate> imagesDataById = new Dictionary<int, ImageTemplate>();

		public static ImageManager Instance { get; private set; }
			
		// --------------------------------------
		// Unity MonoBehaviour Functions

		private void Awake()
		{
			if(Instance == null)
			{
				Instance = this;
				
				// Make sure this object is not destroyed
				if(gameObject.transform.parent == null)
				{
					DontDestroyOnLoad(this);
				}
			}
			else
			{
				Debug.LogError("[ImageManager] Multiple instances detected!");
				Destroy(this);
				return;
			}
		}

		// Use this for initialization
		private void Start()
		{
			Setup();
		}

		private void Setup()
		{
			// Remember the images loaded already, so that they are not unloaded after a request
			ResourceUtility.Init();

			ImageTemplate[] rawImageDataArray = ImageModule.AllImageTemplates();

			foreach (ImageTemplate rev in rawImageDataArray)
			{
				// A duplicate is skipped before either map is touched, so the later template is
				// missing from the id map as well.
				if (rawImagesData.ContainsKey(rev.Name))
				{
					Debug.LogWarningFormat("[ImageManager] Duplicate image name: {0}", rev.Name);
					continue;
				}
				rawImagesData.Add(rev.Name, rev);
				// Add throws if two templates with different names share an Id.
				imagesDataById.Add(rev.Id, rev);
			}
		}

		public RawImageRequest RequestImageData(WebpAsset asset)
		{
			RawImageRequest rawimage = new RawImageRequest();
			// StartCoroutine runs RequestImage up to its first yield before returning, so an
			// unknown name comes back with Done already true and Error at 1.
			StartCoroutine(RequestImage(GetImageData(asset.Name), rawimage));

			return rawimage;
		}

		public ImageTemplate GetImageData(string name)
		{
			ImageTemplate temp;

			if (rawImagesData.TryGetValue(name, out temp))
			{
				return temp;
			}

			Debug.LogErrorFormat("ImageManager:GetImageData] Couldn't find item : {0}", name);
			return null;
		}

		public ImageTemplate GetImageData(int id)
		{
			ImageTemplate temp;

			if (imagesDataById.TryGetValue(id, out temp))
			{
				return temp;
			}

			Debug.LogErrorFormat("ImageManager:GetImageData] Couldn't find item with id : {0}", id);
			return null;
		}

		public bool TryGetImageData(int id, out ImageTemplate data) {
            // Id 0 is treated as meaning no image and is never looked up.
            if (id == 0) {
                data = null;
                return false;
            }
				
            return imagesDataById.TryGetValue(id, out data);
        }

		public ImageTemplate[] GetImagesData(int[] ids)
		{
			ImageTemplate[] temp_array = new ImageTemplate[ids.Length];

			ImageTemplate temp;

			for (int i = 0; i < ids.Length; i++)
			{
				if (imagesDataById.TryGetValue(ids[i], out temp))
				{
					temp_array[i] = temp;
				}
				else
				{
					// A missing id leaves a null at that index of the result.
					Debug.LogErrorFormat("ImageManager:GetImagesData] Couldn't find item with id : {0}", ids[i]);
				}
			}

			return temp_array;
		}

		public ImageTemplate[] GetAllImageData()
		{
			// Returns one template per unique name, taken from the name-keyed map.
			ImageTemplate[] temp_array = new ImageTemplate[rawImagesData.Values.Count];

			int i = 0;

			foreach (ImageTemplate temp in rawImagesData.Values)
			{
				temp_array[i] = temp;
				i++;
			}

			return temp_array;
		}

		private IEnumerator RequestImage(ImageTemplate imageData,  RawImageRequest imageRequest)
		{
			if (imageData == null)
			{
				Debug.LogError("[RequestRawImage] Couldn't find image in dictionary");
				imageRequest.Done = true;
				imageRequest.Error++;
				yield break;
			}

			ResourceRequest resourceRequest = Resources.LoadAsync<WebpAsset>(imageData.ResourcePath);

			// Yielding the ResourceRequest resumes the coroutine once the asynchronous load has
			// finished.
			yield return resourceRequest;

			if (resourceRequest.asset != null)
			{
				WebpAsset webpAsset = (WebpAsset)resourceRequest.asset;
				imageRequest.RawData = webpAsset.ImageData;
				imageRequest.Done = true;

                // don't unload a preloaded asset
                if (! ResourceUtility.PreloadedAsset(webpAsset))
                {
                    // An asset that was not preloaded is unloaded here, after its ImageData has
                    // been handed to the request.
                    Resources.UnloadAsset(resourceRequest.asset);    
                }
				
			}
			else
			{
				Debug.LogError("[RequestRawImage]: WebpAsset could not be found - " + imageData.Name);
				imageRequest.Error++;
				imageRequest.Done = true;
			}
		}
	}

	/// <summary>
	/// Done becomes true whether the load succeeds or fails, Error counts the failures, and RawData
	/// is set only on success.
	/// </summary>
	public class RawImageRequest
	{
		public bool Done;
		public int Error;
		public int ColorSetting = 0;
		public byte[] RawData;

		public RawImageRequest()
		{
			Done = false;
			RawData = null;
		}
	}
}
