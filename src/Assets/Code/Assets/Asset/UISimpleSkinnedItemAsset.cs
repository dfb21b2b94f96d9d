/*
 * Shows an item's flat webp image in the UI instead of rendering a mesh. The image is sized from
 * the item's skinned-mesh bounds and tinted through a masked colour material. SetupItem measures
 * UV and vertex bounds once per template type into static maps, then requests the sprite from
 * WebpManager. Update polls each frame until the sprite exists, then sizes, rotates and tints the
 * image and sets Ready. Shutdown releases the sprite and the webp asset.
 */
using Backend.Assets;
using Fashionista.Collections;
using UnityEngine;
using Webp;

namespace Fashionista.Assets
{
	public class UISimpleSkinnedItemAsset : UIAsset
	{
		private UserItem						userItem;
		
		private Webp.WebpSprite webpSprite;
		private WebpAsset webpAsset;

		/// <summary>
		/// Both maps are keyed by template type and written together, so a key in one is in the
		/// other.
		/// </summary>
		private static System.Collections.Generic.Dictionary<MeshTemplateType,Rect> uv_bounds_map  = new System.Collections.Generic.Dictionary<MeshTemplateType, Rect>();
		private static System.Collections.Generic.Dictionary<MeshTemplateType,Rect> vertex_bounds_map  = new System.Collections.Generic.Dictionary<MeshTemplateType, Rect>();

		public override AssetType Type => AssetType.SimpleSkinnedUI;

		public override void Setup(string templateName, string name)
		{
			var isMaskable = true;
			SetupInternal(templateName, name, isMaskable);
		}

		public void SetupItem(UserItem item)
		{
			if (uiImageComponent == null)
			{
				return;
			}

			userItem = item;

			// Only the first item of each template type pays the cost of spawning a mesh for
			// measurement.
			bool cont = uv_bounds_map.ContainsKey(userItem.ItemTemplate.TemplateType);
			if(!cont)
			{
				SetupTextureBounds();
			}

			InitSpriteCreateRequest();
		}
		private void SetupTextureBounds()
		{
			var spawnedObject = AssetManager.Instance.SpawnItem(userItem);
			if (spawnedObject)
			{
				//Find uv bounds
				SkinnedMeshRenderer renderer = spawnedObject.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
				if(renderer)
				{
					// Each rect starts as a zero-size rect at the first point, so the min/max
					// expansion starts from real data. An empty mesh leaves a default rect.
					Rect uv_rect = renderer.sharedMesh.uv.Length > 0 ? new Rect(renderer.sharedMesh.uv[0], Vector2.zero) : new Rect();
					Rect vertex_rect = renderer.sharedMesh.vertexCount > 0 ? new Rect(renderer.sharedMesh.vertices[0], Vector2.zero) : new Rect();
					foreach(var uv in renderer.sharedMesh.uv)
					{
						if(uv_rect.yMax < uv.y)
						{
							uv_rect.yMax = uv.y;
						}
						if(uv_rect.yMin > uv.y)
						{
							uv_rect.yMin = uv.y;
						}
						if(uv_rect.xMax < uv.x)
						{
							uv_rect.xMax = uv.x;
						}
						if(uv_rect.xMin > uv.x)
						{
							uv_rect.xMin = uv.x;
						}
					}
					foreach(var v in renderer.sharedMesh.vertices)
					{
						// The conversion to Vector2 drops z, so the bounds cover x and y only.
						Vector2 vv = v;
						if(vertex_rect.yMax < vv.y)
						{
							vertex_rect.yMax = vv.y;
						}
						if(vertex_rect.yMin > vv.y)
						{
							vertex_rect.yMin = vv.y;
						}
						if(vertex_rect.xMax < vv.x)
						{
							vertex_rect.xMax = vv.x;
						}
						if(vertex_rect.xMin > vv.x)
						{
							vertex_rect.xMin = vv.x;
						}
					}
					uv_bounds_map[userItem.ItemTemplate.TemplateType] = uv_rect;
					vertex_bounds_map[userItem.ItemTemplate.TemplateType] = vertex_rect;
				}
				// The item is spawned only to measure it and is despawned whether or not a
				// renderer was found.
				AssetManager.Instance.DespawnAsset(spawnedObject);
			}
		}

		private void InitSpriteCreateRequest()
		{
			var imageIds = userItem.ItemTemplate.Images;
			var imagesData = ImageManager.Instance.GetImagesData(imageIds);

			// The loop bound is fixed at 1, so only the first image entry is used.
			for (int i = 0, l = 1; i < l; ++i)
			{
				string assetName = imagesData[i].Name;

				webpAsset = WebpAssetFactory.CreateAsset(assetName);
				WebpManager.Instance.CreateOrGetSprite(webpAsset, out webpSprite);
			}
		}

		public void Update()
		{
			// Once the sprite is assigned, Update does nothing more.
			if (uiSprite != null)
			{
				return;
			}

			if (webpSprite != null && webpSprite.Sprite != null)
			{
				this.uiSprite = webpSprite.Sprite;

				WebpAssetFactory.DestroyAsset(webpAsset);
				webpAsset = null;

				if(uv_bounds_map.ContainsKey(userItem.ItemTemplate.TemplateType))
				{
					Rect uv_bounds = uv_bounds_map[userItem.ItemTemplate.TemplateType];
					Rect vertex_bounds = vertex_bounds_map[userItem.ItemTemplate.TemplateType];
					// For example, vertex bounds 2x4 (prj_aspect 0.5), UV bounds 0.5x0.5
					// (tex_ratio 1) and a 512x256 texture (native aspect 2) give width 512*0.5*1/2
					// = 128 and height 256.
					float prj_aspect = vertex_bounds.width / vertex_bounds.height;
					float tex_ratio = uv_bounds.width / uv_bounds.height;
					float texture_native_aspect = (float)webpSprite.Texture.Texture.width / (float)webpSprite.Texture.Texture.height;
					float intended_width = (float)webpSprite.Texture.Texture.width * prj_aspect * tex_ratio / texture_native_aspect;
					float intended_height = (float)webpSprite.Texture.Texture.height;


					rectTransform.sizeDelta = new Vector2(intended_width,intended_height);
				}
				else
				{
					rectTransform.sizeDelta = new Vector2(webpSprite.Texture.Texture.width, webpSprite.Texture.Texture.height);
				}

				// A 180-degree rotation about z turns the image upside down.
				this.rectTransform.rotation = Quaternion.Euler(new Vector3(0f,0f,180));
				uiImageComponent.sprite = this.uiSprite;
				uiImageComponent.color = Color.white;


				Color[] colors = userItem.ItemTemplate.Colors;
				int numColors = colors.Length;
				var skinnedShader = Shader.Find("Unlit/MaskedColorTint ");
				var material = new Material(skinnedShader);
				material.mainTexture = this.uiSprite.texture;

				// Up to three template colours fill the three tint slots in order. Extra colours
				// are ignored, and unfilled slots keep the material's defaults.
				if(numColors >= 1)
				{
					material.SetColor("_BaseCol", colors[0]);
				}
				if(numColors >= 2)
				{
					material.SetColor("_Col1G", colors[1]);
				}
				if(numColors >= 3)
				{
					material.SetColor("_Col2B", colors[2]);
				}


				uiImageComponent.material = material;
				SetStatus(AssetStatus.Ready);
			}
		}

		public override void Shutdown()
		{
			base.Shutdown();
			if(this.webpSprite != null)
			{
				WebpManager.Instance.ReleaseSprite(this.webpSprite);
				this.webpSprite = null;
				uiImageComponent.material = null;
				uiImageComponent.sprite = null;
				uiImageComponent.color = Color.clear;
			}

			if(this.webpAsset)
			{
				WebpAssetFactory.DestroyAsset(webpAsset);
				webpAsset = null;
			}
			
			// uiSprite came from webpSprite, so it is only cleared here, not destroyed as in
			// ShutdownImage.
			uiSprite = null;
			userItem = null;
		}

		public override bool ReadyToRender(out int error)
		{
			// Always reports ready, since this asset does not go through render-to-texture.
			error = 0;
			return true;
		}

	}
}
