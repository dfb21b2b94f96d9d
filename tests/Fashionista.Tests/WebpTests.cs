using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using SkiaSharp;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Backend.Assets;
using Backend.IO;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Database;
using Fashionista.RenderToTexture;
using Foundation.Events;
using Foundation.Spawn;
using Webp;
using Xunit;

namespace Fashionista.Tests
{
	/// <summary>
	/// WebP images: requested through WebpManager/WebpUtility, decoded by the WebpPlugin stand-in on a worker thread,
	/// made into textures and sprites on the frame loop.
	/// </summary>
	public class WebpTests : GameTest
	{
		readonly WebpManager manager;

		public WebpTests()
		{
			manager = new GameObject("WebpManager").AddComponent<WebpManager>();
		}

		/// <summary>A WebP image of the given size, made with SkiaSharp's encoder.</summary>
		static byte[] EncodeWebp(int width, int height, SKColor color, SKColor topRow)
		{
			using (SKBitmap bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul))
			{
				bitmap.Erase(color);
				for (int x = 0; x < width; x++)
				{
					bitmap.SetPixel(x, 0, topRow);
				}
				using (SKImage image = SKImage.FromBitmap(bitmap))
				using (SKData data = image.Encode(SKEncodedImageFormat.Webp, 100))
				{
					return data.ToArray();
				}
			}
		}

		/// <summary>A WebpAsset holding image data, as the editor's importer fills it.</summary>
		static WebpAsset MakeAsset(string name, byte[] imageData)
		{
			WebpAsset asset = ScriptableObject.CreateInstance<WebpAsset>();
			asset.name = name;
			asset.Name = name;
			typeof(WebpAsset).GetField("imageData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(asset, imageData);
			return asset;
		}

		/// <summary>Runs frames until the condition holds; the decoding runs on a worker thread, so frames are given time.</summary>
		static bool RunUntil(Func<bool> condition)
		{
			return Engine.RunUntil(() =>
			{
				Thread.Sleep(1);
				return condition();
			}, 5000);
		}

		[Fact]
		public void RequestedImageArrivesAsSpriteOfItsSize()
		{
			WebpAsset asset = MakeAsset("banner", EncodeWebp(12, 7, new SKColor(200, 40, 90, 255), SKColors.White));

			WebpSprite webpSprite;
			Assert.True(manager.CreateOrGetSprite(asset, out webpSprite));
			Assert.False(manager.AllReadyToRender());

			Assert.True(RunUntil(() => manager.AllReadyToRender()));
			Sprite sprite = webpSprite.Sprite;
			Assert.NotNull(sprite);
			Assert.Equal(12f, sprite.rect.width);
			Assert.Equal(7f, sprite.rect.height);
			Assert.Equal(12, webpSprite.Texture.Texture.width);
			Assert.Equal(7, webpSprite.Texture.Texture.height);
			// Unity lays out a texture bottom row first: the image's top row is the texture's last
			Color32 pixel = sprite.texture.GetPixel32(3, 0);
			Assert.Equal(new[] { 200, 40, 90, 255 }, new int[] { pixel.r, pixel.g, pixel.b, pixel.a });
			pixel = sprite.texture.GetPixel32(3, 6);
			Assert.Equal(new[] { 255, 255, 255, 255 }, new int[] { pixel.r, pixel.g, pixel.b, pixel.a });
		}

		/// <summary>The databases and the managers that read them, as BootState and the scene start them.</summary>
		static void StartDatabases()
		{
			Fashionista.Helpers.FilePaths.CreateAppDataDirectories();
			new GameObject("EventManager").AddComponent<EventManager>();
			new GameObject("ActiveGameObjectManager").AddComponent<Fashionista.Game.ActiveGameObjectManager>();
			new GameObject("SaveManager").AddComponent<SaveManager>();
			new GameObject("DatabaseManager").AddComponent<DatabaseManager>();
			new GameObject("ImageManager").AddComponent<ImageManager>();
			new GameObject("ItemsManager").AddComponent<ItemsManager>();
		}

		[Fact]
		public void MissingImageCompletesWithBlankPlaceholder()
		{
			StartDatabases();
			Engine.RunFrame();
			Assert.Null(ImageManager.Instance.GetImageData("event_ny_99"));

			Image image = new GameObject("Banner").AddComponent<WebpSpriteRenderer>().GetComponent<Image>();
			WebpSpriteRenderer spriteRenderer = image.GetComponent<WebpSpriteRenderer>();

			// neither the Images database nor Resources has it, so its fetch fails
			spriteRenderer.ExternalSetImage(WebpAssetFactory.CreateAsset("event_ny_99"));

			int error = -1;
			Assert.True(RunUntil(() => spriteRenderer.ReadyToRender(out error)));
			Assert.Equal(0, error);
			Assert.True(manager.AllReadyToRender());
			Assert.NotNull(image.sprite);
			Color32 pixel = image.sprite.texture.GetPixel32(0, 0);
			Assert.Equal(0, pixel.a);
		}

		[Fact]
		public void DataThatIsNotWebpCompletesWithBlankPlaceholder()
		{
			WebpAsset asset = MakeAsset("broken", new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 });

			WebpSprite webpSprite;
			manager.CreateOrGetSprite(asset, out webpSprite);

			Assert.True(RunUntil(() => webpSprite.Request == null));
			Assert.NotNull(webpSprite.Sprite);
			Assert.Equal(0, webpSprite.Sprite.texture.GetPixel32(0, 0).a);
		}

		[Fact]
		public void LastReleaseOfTextureShutsItDown()
		{
			WebpAsset asset = MakeAsset("background", EncodeWebp(4, 4, SKColors.White, SKColors.White));
			WebpTexture first, second;
			manager.CreateOrGetTexture(asset, out first);
			manager.CreateOrGetTexture(asset, out second);
			Assert.Same(first, second);
			Assert.True(RunUntil(() => first.Texture != null && first.Request == null));
			Texture2D texture = first.Texture;

			manager.ReleaseTexture(first);
			Engine.RunFrame();
			Assert.True(texture);
			Assert.Same(texture, second.Texture);
			WebpTexture again;
			manager.CreateOrGetTexture(asset, out again);
			Assert.Same(first, again);

			manager.ReleaseTexture(again);
			manager.ReleaseTexture(second);
			Engine.RunFrame();
			Assert.False(texture);
			Assert.Null(second.Texture);
			WebpTexture fresh;
			manager.CreateOrGetTexture(asset, out fresh);
			Assert.NotSame(first, fresh);
		}

		[Fact]
		public void FirstRunDollPresetsMakeFreeLookSlotsWithABody()
		{
			StartDatabases();
			AssetPresetsManager presets = new GameObject("AssetPresetsManager").AddComponent<AssetPresetsManager>();
			Engine.RunFrames(2);

			// as FirstStartState offers them
			DollPreset[] dolls = presets.GetDollPresets();
			Assert.True(dolls.Length >= 2);
			foreach (DollPreset doll in dolls)
			{
				UserLookSlot lookSlot = presets.CreateLookSlot(doll, presets.GetLookOutfitPreset(doll.LookPreset), presets.GetClothOutfitPreset(doll.ClothPreset));

				List<UserItem> looks = lookSlot.LookOutfit.ToList();
				Assert.DoesNotContain(null, looks);
				Assert.Contains(looks, item => item.ItemTemplate.Id == 1);
				Assert.DoesNotContain(null, lookSlot.ClothOutfit.ToList());

				int[] presetIds = doll.PresetData.SelectMany(p => new[] { p.ItemPreset, p.ColorPreset }).Where(id => id > 0).ToArray();
				Assert.Equal(presetIds.Length, presets.GetPresetItems(presetIds).Count);
				Assert.All(presets.GetPresetItems(presetIds), preset => Assert.Equal(0, preset.Cost));
				foreach (DollLookPreset lookPreset in doll.PresetData.Where(p => p.ColorPreset > 0))
				{
					int type, subType;
					DollLookPreset.ConvertKey(lookPreset.Key, out type, out subType);
					Assert.Equal(lookPreset.ColorPreset, lookSlot.PresetData.GetColorPreset((ItemType)type, subType));
				}

				// The eye mesh's colours: the eye colour and the eyeshadow each on its own channel
				Color[] eyeColors = MeshAssetUtility.GetEyeColors(lookSlot.PresetData);
				Assert.Equal(presets.GetPresetItems(new[] { lookSlot.PresetData.GetColorPreset(ItemType.Face, (int)ItemSubTypeFace.Eyes) }).Single().GetColor(1, 0), eyeColors[4]);
				Assert.Equal(presets.GetPresetItems(new[] { lookSlot.PresetData.GetColorPreset(ItemType.Eyes, (int)ItemSubTypeEyes.Eyeshadow) }).Single().GetColor(1, 0), eyeColors[0]);
			}
			Assert.NotNull(presets.GetDollPresetAsLookSlot("Mannequin01"));
		}

		/// <summary>A pool of templates, as the scene's pools held their prefabs.</summary>
		static PoolBase Pool(string name, params GameObject[] prefabs)
		{
			GameObject poolObject = new GameObject(name);
			poolObject.SetActive(false);
			PoolBase pool = poolObject.AddComponent<PoolBase>();
			pool.Pools = prefabs.Select(prefab => new PoolItem { Prefab = prefab }).ToArray();
			poolObject.SetActive(true);
			return pool;
		}

		[Fact]
		public void DollOfAPresetIsReadyWithBlankItemsForTheMissingMeshes()
		{
			StartDatabases();
			AssetPresetsManager presets = new GameObject("AssetPresetsManager").AddComponent<AssetPresetsManager>();
			GameObject templates = new GameObject("Templates");
			templates.SetActive(false);
			GameObject dollTemplate = new GameObject("Doll01");
			dollTemplate.transform.SetParent(templates.transform, false);
			dollTemplate.AddComponent<MeshDollAsset>();
			AssetManager assets = new GameObject("AssetManager").AddComponent<AssetManager>();
			assets.MeshTemplates = Pool("MeshTemplates", dollTemplate);
			assets.UITemplates = Pool("UITemplates");
			Engine.RunFrames(2);

			UserLookSlot lookSlot = presets.GetDollPresetAsLookSlot(0);
			MeshDollAsset doll = assets.SpawnDoll("preset0", lookSlot, true);

			int error = -1;
			Assert.True(RunUntil(() => doll.ReadyToRender(out error)));
			Assert.Equal(0, error);
			MeshItemAsset[] items = doll.GetComponentsInChildren<MeshItemAsset>();
			Assert.Equal(lookSlot.LookOutfit.Count() + lookSlot.ClothOutfit.Count(), items.Length);
			Assert.Contains(items, item => item.TemplateType == MeshTemplateType.Body && item.UserItem.ItemTemplate.Id == 1);

			assets.DespawnAsset(doll);
			Engine.RunFrame();
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<MeshItemAsset>());
			Assert.False(doll.gameObject.activeSelf);
		}

		/// <summary>Asks for a 3D object to be rendered, as UIDollAsset does.</summary>
		class RenderRequester : IRenderToTexture
		{
			readonly GameObject target;
			public Texture2D Texture;

			public RenderRequester(GameObject target)
			{
				this.target = target;
			}

			public string UniqueName { get { return target.name; } }

			public bool CanRender(out int error)
			{
				error = 0;
				return true;
			}

			public void RenderCancelled()
			{
			}

			public bool PrepareForRender(out Vector2 textureSize)
			{
				return RenderToTextureManager.Instance.PrepareObjectForRender(target, RenderToTextureScaleMode.None, out textureSize);
			}

			public void RenderDone(Texture2D texture)
			{
				Texture = texture;
			}

			public RenderToTextureSize TextureTargetSize()
			{
				return RenderToTextureSize.Small;
			}
		}

		[Fact]
		public void RenderedObjectArrivesAsTextureOfTheTargetSize()
		{
			RenderToTextureManager renderer = new GameObject("RenderToTextureManager").AddComponent<RenderToTextureManager>();
			RenderRequester requester = new RenderRequester(new GameObject("Doll"));
			renderer.RequestRender(requester);
			Assert.False(renderer.IsIdling);

			// the render camera draws after each frame and calls OnPostRender
			for (int i = 0; i < 10 && requester.Texture == null; i++)
			{
				Engine.RunFrame();
				Engine.SendToAll("OnPostRender");
			}

			Assert.NotNull(requester.Texture);
			Assert.Equal(256, requester.Texture.width);
			Assert.Equal(512, requester.Texture.height);
			Engine.RunFrame();
			Assert.True(renderer.IsIdling);

			// a second holder of the same name gets the rendered texture without a new render
			RenderRequester again = new RenderRequester(GameObject.Find("Doll"));
			Texture2D texture;
			Assert.True(renderer.TryGetTexture(again, out texture));
			Assert.Same(requester.Texture, texture);

			renderer.ReleaseTexture(requester);
			renderer.ReleaseTexture(again);
			Engine.RunFrames(2);
			Assert.False(texture);
		}

		[Fact]
		public void ReleaseWhileLoadingCancelsTheRequest()
		{
			WebpAsset asset = MakeAsset("icon", EncodeWebp(4, 4, SKColors.White, SKColors.White));
			WebpSprite webpSprite;
			manager.CreateOrGetSprite(asset, out webpSprite);
			bool called = false;
			webpSprite.Request.RegisterCallback(resource => called = true);
			WebpRequest request = webpSprite.Request;

			manager.ReleaseSprite(webpSprite);
			Engine.RunFrames(3);

			Assert.True(request.Cancelled);
			Assert.Null(webpSprite.Request);
			Assert.False(called);
			Assert.Null(webpSprite.Sprite);
		}
	}
}
