using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Backend.Assets;
using Backend.Credentials;
using Backend.IO;
using Backend.Requests;
using Default.Namespace;
using Fashionista.Assets;
using Fashionista.BeautyFeed;
using Fashionista.Cache;
using Fashionista.Database;
using Fashionista.Facebook;
using Fashionista.Feed;
using Fashionista.FX;
using Fashionista.Game;
using Fashionista.Game.Agency;
using Fashionista.Game.Audio;
using Fashionista.Game.Settings;
using Fashionista.Game.Showcase;
using Fashionista.GameCenter;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Extensions;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.News;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.Leveling;
using Fashionista.Locations;
using Fashionista.Metrics;
using Fashionista.Offer;
using Fashionista.Onboarding;
using Fashionista.Packages;
using Fashionista.RenderToTexture;
using Fashionista.SocialPlatform;
using Fashionista.States;
using Fashionista.Stores;
using Fashionista.Syncing;
using Fashionista.Transition;
using Fashionista.Users;
using Fashionista.Widgets;
using Foundation.Events;
using Foundation.GUI;
using Foundation.Spawn;
using Foundation.States;
using Foundation.Time;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Webp;

namespace Fashionista
{
	/// <summary>
	/// The first scene, built in code. Unity started the game by loading that scene; no scene is written here, so this builds
	/// what it held: the managers, the canvases, the state machine with its state, widget, popup and pool templates, the city
	/// locations. Then it forces BootState, as the scene's bootstrap did.
	/// </summary>
	public static class GameStart
	{
		#region The scene

		/// <summary>Managers used before or while BootState switches "Managers" on, so they live outside it.</summary>
		static readonly Type[] sceneManagers =
		{
			typeof(EventManager), typeof(ActiveGameObjectManager), typeof(CanvasManager), typeof(PopupManager),
			typeof(TransitionManager), typeof(ABTesting), typeof(ApplicationUtility)
		};

		/// <summary>The "Managers" object's children, in the order they wake (the cache reads users, so it starts after the items).</summary>
		static readonly Type[] managers =
		{
			typeof(SaveManager), typeof(DatabaseManager), typeof(RequestManager), typeof(UserManager), typeof(CredentialManager),
			typeof(SettingsManager), typeof(SyncManager), typeof(PrefetchManager), typeof(TimeManager),
			typeof(GUIManager), typeof(GUIBackButtonManager), typeof(GUILockManager), typeof(FontManager), typeof(PresentationManager),
			typeof(WebpManager), typeof(ImageManager), typeof(ItemsManager), typeof(AssetPresetsManager), typeof(AssetManager), typeof(CacheManager),
			typeof(RenderToTextureManager), typeof(AudioManager), typeof(CityManager), typeof(UnlockManager),
			typeof(PackageManager), typeof(FeedManager), typeof(BeautyFeedManager),
			typeof(LocationManager), typeof(OnboardingManager), typeof(FacebookManager),
			typeof(GameCenterManager), typeof(SocialAccountLoginTimer), typeof(MetricsManager)
		};

		/// <summary>
		/// Managers that read the local player or the databases when they wake (the agency's saved looks name items), so they wake
		/// with IngameState, once the player is loaded and the databases are in: the IngameState prefab holds them.
		/// </summary>
		static readonly Type[] ingameManagers = { typeof(StoreManager), typeof(OfferManager), typeof(ShowcaseManager), typeof(AgencyManager) };

		/// <summary>State templates by StateName.</summary>
		static readonly Dictionary<string, Type> states = new Dictionary<string, Type>
		{
			{ "BootState", typeof(BootState) }, { "IngameState", typeof(IngameState) },
			{ "CheckVersionState", typeof(CheckVersionState) }, { "LoadDataState", typeof(LoadDataState) },
			{ "LoginState", typeof(LoginState) }, { "RegisterDeviceState", typeof(RegisterDeviceState) }, { "SyncState", typeof(SyncState) },
			{ "FirstStartState", typeof(FirstStartState) }, { "WorldState", typeof(WorldState) }, { "ApartmentState", typeof(ApartmentState) },
			{ "AvatarCustomization", typeof(AvatarCustomizationState) }, { "DressUpState", typeof(DressUpState) },
			{ "StoreState", typeof(StoreState) }, { "TailorState", typeof(TailorState) }, { "StudioState", typeof(StudioState) },
			{ "EventState", typeof(EventState) }, { "ShowcaseState", typeof(ShowcaseState) }, { "Airport", typeof(AirportState) },
			{ "HUDFeedState", typeof(HUDFeedState) }, { "TransitState", typeof(TransitState) }, { "HUDSettingsState", typeof(HUDSettingsState) },
			{ "NewApartment", typeof(NewApartmentState) }, { "MakeUpState", typeof(MakeUpState) }, { "ModelAgencyState", typeof(ModelAgencyState) },
			{ "HUDProfileState", typeof(HUDProfileState) }, { "HUDCovergirlState", typeof(HUDCovergirlState) }, { "HUDNewsState", typeof(HUDNewsState) },
			{ "HUDFriendsState", typeof(HUDFriendsState) }, { "HUDBuyResourcesState", typeof(HUDBuyResourcesState) },
			{ "HUDPlaceholderState", typeof(HUDPlaceholderState) }
		};

		static readonly string[] rootStates = { "BootState", "IngameState" };

		/// <summary>Each state's sub-StateManagers ("StateClass.Field") and the state templates they hold.</summary>
		static readonly Dictionary<string, string[]> subStates = new Dictionary<string, string[]>
		{
			{ "BootState.SubStateManager", new[] { "CheckVersionState", "LoadDataState", "LoginState", "RegisterDeviceState", "SyncState" } },
			{ "IngameState.SubStateManager", new[] { "FirstStartState", "WorldState", "ApartmentState", "AvatarCustomization", "DressUpState",
				"StoreState", "TailorState", "StudioState", "EventState", "ShowcaseState", "Airport", "HUDFeedState", "SyncState", "TransitState",
				"HUDSettingsState", "NewApartment", "MakeUpState", "ModelAgencyState" } },
			{ "IngameState.HUDSubStateManager", new[] { "HUDProfileState", "HUDFeedState", "HUDCovergirlState", "HUDNewsState", "HUDFriendsState",
				"HUDSettingsState", "HUDBuyResourcesState", "HUDPlaceholderState" } },
			{ "TransitState.SubStateManager", new[] { "RegisterDeviceState", "SyncState" } }
		};

		/// <summary>Widget templates by the names the code passes to CreateWidget.</summary>
		static readonly Dictionary<string, Type> widgets = new Dictionary<string, Type>
		{
			{ "HUD", typeof(GUIHUDWidget) }, { "Background", typeof(GUIBackgroundWidget) }, { "Onboarding", typeof(GUIOnboardingWidget) },
			{ "WorldOverlay", typeof(GUIWorldOverlayWidget) }, { "SelectPreset", typeof(GUISelectPresetWidget) },
			{ "Customization", typeof(GUICustomizationWidget) }, { "Apartment", typeof(GUIApartmentWidget) },
			{ "DressingRoom", typeof(GUIDressingRoomWidget) }, { "Store", typeof(GUIStoreWidget) },
			{ "CollectionsOverview", typeof(GUICollectionsOverviewWidget) }, { "ViewCollection", typeof(GUIViewCollectionWidget) },
			{ "Showcase", typeof(GUIShowcaseWidget) }, { "Events", typeof(GUIEventsWidget) }, { "Airport", typeof(GUIAirportWidget) },
			{ "Feed", typeof(GUIFeedWidget) }, { "Friends", typeof(GUIFriendsWidget) }, { "News", typeof(GUINewsWidget) },
			{ "Profile", typeof(GUIProfileWidget) }, { "Settings", typeof(GUISettingsWidget) }, { "TopList", typeof(GUITopListWidget) },
			{ "CovergirlList", typeof(GUICovergirlListWidget) }, { "BuyResources", typeof(GUIBuyResourcesWidget) },
			{ "vipwidget", typeof(GUIVIPPreviewWidget) }, { "CovergirlDisplay", typeof(GUICovergirlDisplayWidget) },
			{ "ActiveEvent", typeof(GUIInactiveEventWidget) }, { "ActiveRunway", typeof(GUIActiveRunwayWidget) },
			{ "NewApartment", typeof(GUINewApartmentWidget) }, { "ModelAgency", typeof(GUIModelAgencyWidget) },
			{ "PoseSelect", typeof(GUIPoseSelectWidget) }
		};

		/// <summary>One popup template per PopupType.</summary>
		static readonly Dictionary<PopupType, Type> popups = new Dictionary<PopupType, Type>
		{
			{ PopupType.StartEvent, typeof(EventPopup) }, { PopupType.CollectionSize, typeof(CollectionSizePopup) },
			{ PopupType.Reward, typeof(RewardPopup) }, { PopupType.Confirm, typeof(ConfirmPopup) },
			{ PopupType.ShowcaseReward, typeof(ShowcaseRewardPopup) }, { PopupType.RunwayFBShare, typeof(EventBoosterPopup) },
			{ PopupType.Cheats, typeof(BasicPopup) }, { PopupType.Levelup, typeof(LevelupPopup) }, { PopupType.BuyItem, typeof(BuyPopup) },
			{ PopupType.Alert, typeof(BasicPopup) }, { PopupType.InputField, typeof(InputPopup) }, { PopupType.Prompt, typeof(PromptPopup) },
			{ PopupType.Loading, typeof(LoadingPopup) }, { PopupType.BuyStoreItem, typeof(BuyStoreItemPopup) },
			{ PopupType.Banner, typeof(BasicPopup) }, { PopupType.LaunchReward, typeof(RewardPopup) },
			{ PopupType.SocialAcounts, typeof(SocialAccountPopup) }, { PopupType.Unlocked, typeof(UnlockedPopup) },
			{ PopupType.FBConfirmationShare, typeof(FBSharePopup) }, { PopupType.ActiveEvent, typeof(EventPopup) },
			{ PopupType.StartRunwayEvent, typeof(StartRunwayPopup) }, { PopupType.OutOfResources, typeof(OutOfResourcesPopup) },
			{ PopupType.Message, typeof(MessagePopup) }, { PopupType.NewRank, typeof(BasicPopup) },
			{ PopupType.LikesReward, typeof(LikesRewardPopup) }, { PopupType.CovergirlReward, typeof(CovergirlRewardPopup) },
			{ PopupType.LimitedOffer, typeof(LimitedOfferPopup) }, { PopupType.TargetedAdsConsent, typeof(TargetedAdsConsentPopup) },
			{ PopupType.PromptChoices, typeof(PromptChoicesPopup) }, { PopupType.FirstTimeOffer, typeof(FirstTimeOfferPopup) },
			{ PopupType.None, typeof(BasicPopup) }
		};

		/// <summary>GUIManager's pool templates, by the names it spawns.</summary>
		static readonly Dictionary<string, Type> guiPool = new Dictionary<string, Type>
		{
			{ "BottomScrollViewButton", typeof(GenericButton) }, { "BottomScrollViewButtonLevelLocked", typeof(GenericButtonLevelLock) },
			{ "BottombarScrollView", typeof(BottombarScrollView) }, { "ExtendedBottombarScrollView", typeof(ExtendedBottombarScrollView) },
			{ "BackgroundButton", typeof(BackgroundButton) }, { "ColorButton", typeof(ColorButton) }, { "ItemButton", typeof(GenericItemButton) },
			{ "StoreItemButton", typeof(GenericStoreItemButton) }, { "TailorItemButton", typeof(GenericStoreItemButton) },
			{ "StoreButton", typeof(DressupStoreButton) }, { "ShowcaseModelButton", typeof(HireModelButton) },
			{ "LookSlotAvatar", typeof(LookSlotModelAvatar) }, { "StudioCollectionPrefab", typeof(StudioCollectionButton) },
			{ "FriendPrefab", typeof(FriendButton) }, { "TopListPrefab_Child", typeof(FriendButton) }, { "StyleFriendAvatar", typeof(StyleFriendAvatar) },
			{ "CovergirlScrollViewTemplate", typeof(CovergirlScrollViewTemplate) }, { "EventBillboardItem", typeof(EventBillboardItem) },
			{ "DresscodeStat", typeof(GUIDresscodeStat) }, { "ModelAgencyRatedItem", typeof(AgencyRatedItem) },
			{ "ResourceItem", typeof(ResourcePopupItem) }, { "ResourceButtonV2", typeof(BuyResourceButton) }, { "VIPButtonV2", typeof(BuyResourceButton) },
			{ "AdResourceButton", typeof(BuyResourceButton) }, { "UILoader", typeof(UILoader) },
			{ "AdminNews", typeof(AdminNews) }, { "GDPRNews", typeof(GDPRNews) }, { "VoteOnRunwayNews", typeof(VoteOnRunwayNews) },
			{ "EventNews", typeof(EventNews) }, { "EarnLikesNews", typeof(EarnLikesNews) }, { "CovergirlNews", typeof(CovergirlNews) },
			{ "EarnedStarsNews", typeof(EarnedStarsNews) }, { "StyledNews", typeof(StyledNews) }, { "StyleFriendsNews", typeof(StyleFriendsNews) },
			{ "FacebookNews", typeof(FacebookNews) }, { "InstagramNews", typeof(InstagramNews) },
			{ "FacebookRenderToTextureDoll", typeof(FacebookRenderToTextureWidget) },
			{ "FacebookRenderToTexturePoloroid", typeof(FacebookRenderToTextureWidget) }
		};

		/// <summary>AssetManager's doll and item templates.</summary>
		static readonly Dictionary<string, Type> meshTemplates = new Dictionary<string, Type> { { "Doll01", typeof(MeshDollAsset) } };
		static readonly Dictionary<string, Type> uiTemplates = new Dictionary<string, Type> { { "UIDoll01", typeof(UIDollAsset) }, { "UIItem01", typeof(UIItemAsset) } };

		/// <summary>The cities whose presets and locations the scene held.</summary>
		static readonly string[] cities = { "NewYork", "London" };

		/// <summary>The apartment backgrounds the scene gave CityManager (art is absent: only their names).</summary>
		static readonly string[] apartmentBackgrounds = { "apartment_01", "apartment_02", "apartment_03" };

		/// <summary>Canvas layers 0 to 8: world, backgrounds, widgets, front widgets, popups, HUD, transition, HUD blocker, onboarding.</summary>
		const int CanvasLayerCount = 9;

		/// <summary>The kind of engine part a prefab carried where a field names only an abstract kind.</summary>
		static readonly Dictionary<Type, Type> abstractParts = new Dictionary<Type, Type>
		{
			{ typeof(HorizontalOrVerticalLayoutGroup), typeof(HorizontalLayoutGroup) }, { typeof(LayoutGroup), typeof(HorizontalLayoutGroup) },
			{ typeof(Graphic), typeof(Image) }, { typeof(MaskableGraphic), typeof(Image) }, { typeof(Selectable), typeof(Button) }
		};

		/// <summary>Pools start with a few objects and grow as far as a screen needs.</summary>
		const int PoolCount = 2;
		const int PoolMaxCount = 200;

		#endregion

		static Transform prefabs;
		static Sprite blankSprite;

		/// <summary>Builds the first scene and forces BootState. Answers the root StateManager.</summary>
		public static StateManager LoadFirstScene()
		{
			prefabs = new GameObject("Prefabs").transform;
			prefabs.gameObject.SetActive(false);

			// As a scene loads: every object is made and its fields set first, then the active ones wake.
			var sceneObjects = sceneManagers.Select(type => SceneObject(type.Name, type)).ToList();
			sceneObjects.Add(MainCamera());
			GameObject managersObject = new GameObject("Managers");
			managersObject.SetActive(false);
			foreach (Type type in managers)
			{
				GameObject manager = SceneObject(type.Name, type);
				manager.transform.SetParent(managersObject.transform, false);
				manager.SetActive(true);
			}

			var widgetTemplates = widgets.Select(w => Template<GUIWidgetBase>(w.Key, w.Value)).ToList();
			foreach (var widget in widgetTemplates)
			{
				widget.WidgetName = widget.name;
			}
			var stateTemplates = states.ToDictionary(s => s.Key, s => Template<StateBase>(s.Key, s.Value));
			foreach (var state in stateTemplates)
			{
				state.Value.StateName = state.Key;
				state.Value.WidgetManager = Part<GUIWidgetManager>(state.Value.transform, "WidgetManager");
				state.Value.WidgetManager.WidgetTemplates = widgetTemplates;
			}
			foreach (var subState in subStates)
			{
				string[] owner = subState.Key.Split('.');
				StateBase state = stateTemplates[owner[0]];
				StateManager subManager = Part<StateManager>(state.transform, owner[1]);
				subManager.OwnerState = state;
				subManager.StateTemplates = subState.Value.Select(n => stateTemplates[n]).ToArray();
				state.GetType().GetField(owner[1]).SetValue(state, subManager);
			}
			foreach (Type type in ingameManagers)
			{
				GameObject manager = SceneObject(type.Name, type);
				manager.transform.SetParent(stateTemplates["IngameState"].transform, false);
				manager.SetActive(true);
			}
			GameObject rootObject = new GameObject("StateManager");
			rootObject.SetActive(false);
			StateManager root = rootObject.AddComponent<StateManager>();
			root.StateTemplates = rootStates.Select(n => stateTemplates[n]).ToArray();

			foreach (var sceneObject in sceneObjects)
			{
				sceneObject.SetActive(true);
			}
			rootObject.SetActive(true);
			root.ForceCreateAndChangeState("BootState");
			return root;
		}

		/// <summary>A scene object carrying one manager, not awake yet, with the fields the scene gave it.</summary>
		static GameObject SceneObject(string name, Type type)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			Setup(go.AddComponent(type));
			return go;
		}

		/// <summary>The scene's camera, at the origin, that the bottom bars centre their buttons on.</summary>
		static GameObject MainCamera()
		{
			GameObject camera = new GameObject("Main Camera");
			camera.SetActive(false);
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			return camera;
		}

		#region Managers

		static List<Canvas> CreateCanvases()
		{
			Transform canvases = new GameObject("Canvases").transform;
			var layers = new List<Canvas>();
			for (int i = 0; i < CanvasLayerCount; i++)
			{
				var canvas = new GameObject("Canvas" + i).AddComponent<Canvas>();
				canvas.sortingOrder = i;
				canvas.transform.SetParent(canvases, false);
				layers.Add(canvas);
			}
			return layers;
		}

		/// <summary>Sets the fields of a manager that pointed at templates and assets of the scene.</summary>
		static void Setup(Component manager)
		{
			if (manager is CanvasManager)
			{
				((CanvasManager)manager).CanvasLayers = CreateCanvases();
			}
			else if (manager is PopupManager)
			{
				((PopupManager)manager).HudBlockerTemplate = Replace(((PopupManager)manager).HudBlockerTemplate, Template<Button>("HudBlocker"));
				((PopupManager)manager).PopupTemplates = popups.Select(p => PopupTemplate(p.Key, p.Value)).ToList();
			}
			else if (manager is TransitionManager)
			{
				((TransitionManager)manager).FadeOverlayTemplate = Replace(((TransitionManager)manager).FadeOverlayTemplate, Template<Image>("FadeOverlay").gameObject);
				((TransitionManager)manager).LoadingPopupTemplate = Replace(((TransitionManager)manager).LoadingPopupTemplate, Template<Text>("TransitionLoading").gameObject);
				((TransitionManager)manager).FadeColor = Color.black;
			}
			else if (manager is GUIManager)
			{
				SetField(manager, "GUITemplates", Pool(manager.transform, "GUITemplates", guiPool));
			}
			else if (manager is AssetManager)
			{
				((AssetManager)manager).MeshTemplates = Pool(manager.transform, "MeshTemplates", meshTemplates);
				((AssetManager)manager).UITemplates = Pool(manager.transform, "UITemplates", uiTemplates);
			}
			else if (manager is CityManager)
			{
				((CityManager)manager).CityPresets = cities.Select(c => Resources.Load<CityPreset>("Game/Cities/" + c)).ToList();
				SetField(manager, "apartmentBackgrounds", apartmentBackgrounds.Select(name => Background(name)).ToArray());
			}
			else if (manager is LocationManager)
			{
				((LocationManager)manager).Prefabs = cities.Select(c => CityLocation(c)).ToArray();
			}
		}

		/// <summary>A background image asset of the scene.</summary>
		static WebpAsset Background(string name)
		{
			var background = ScriptableObject.CreateInstance<WebpAsset>();
			background.name = name;
			background.Name = name;
			return background;
		}

		/// <summary>A field that points at a template of the scene: the blank object the engine gave it goes.</summary>
		static T Replace<T>(T blank, T template) where T : UnityEngine.Object
		{
			if (blank is Component)
			{
				UnityEngine.Object.DestroyImmediate((blank as Component).gameObject);
			}
			else if (blank is GameObject)
			{
				UnityEngine.Object.DestroyImmediate(blank);
			}
			return template;
		}

		/// <summary>Sets a serialized field that the class keeps private, as the scene's data did.</summary>
		static void SetField(object target, string name, object value)
		{
			SerializedField(target, name).SetValue(target, value);
		}

		/// <summary>A serialized field's value that the class keeps private.</summary>
		static object FieldOf(object target, string name)
		{
			return SerializedField(target, name).GetValue(target);
		}

		static FieldInfo SerializedField(object target, string name)
		{
			Type type = target.GetType();
			while (type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null)
			{
				type = type.BaseType;
			}
			return type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		}

		static PoolBase Pool(Transform owner, string name, Dictionary<string, Type> templates)
		{
			PoolBase pool = Part<PoolBase>(owner, name);
			pool.Pools = templates.Select(t => new PoolItem { Prefab = PoolTemplate(t.Key, t.Value), Count = PoolCount, MaxCount = PoolMaxCount }).ToArray();
			return pool;
		}

		/// <summary>A pooled prefab: an element of the scroll views and lists, laid out by its LayoutElement.</summary>
		static GameObject PoolTemplate(string name, Type type)
		{
			var template = Template<Component>(name, type);
			if (template.GetComponent<LayoutElement>() == null)
			{
				var layout = template.gameObject.AddComponent<LayoutElement>();
				layout.preferredWidth = 100f;
				layout.preferredHeight = 100f;
			}
			return template.gameObject;
		}

		/// <summary>A city's location prefab: the WorldLocation with a button for each of its stores.</summary>
		static GameObject CityLocation(string city)
		{
			var location = Template<WorldLocation>(city);
			location.TailorButton.Type = ButtonType.Tailor;
			location.AirportButton.Type = ButtonType.Airport;
			location.CovergirlFashionButton.Type = ButtonType.CovergirlFashion;
			location.CovergirlBeautyButton.Type = ButtonType.CovergirlBeauty;
			var preset = Resources.Load<CityPreset>("Game/Cities/" + city);
			if (preset != null)
			{
				foreach (var store in preset.Stores)
				{
					var button = Part<WorldStoreButton>(location.transform, store.Name);
					FillParts(button, 1, new List<Type> { typeof(WorldLocation), typeof(WorldStoreButton) });
					Compose(button);
					location.StoreLocations.Add(button);
				}
			}
			// The lines that the animator draws to each unlocked location
			var lines = (List<GUISimpleSlider>)FieldOf(FieldOf(location.ButtonAnimator, "lineAnimator"), "sliders");
			lines.AddRange(location.GetComponentsInChildren<WorldButtonBase>(true).Select(button => button.Slider));
			return location.gameObject;
		}

		#endregion

		#region Templates

		static BasicPopup PopupTemplate(PopupType type, Type popupClass)
		{
			var popup = Template<BasicPopup>(type.ToString() + "Popup", popupClass);
			popup.type = type;
			return popup;
		}

		static T Template<T>(string name) where T : Component
		{
			return Template<T>(name, typeof(T));
		}

		/// <summary>A prefab: an object that is never awake (it sits under the inactive "Prefabs"), with its parts filled.</summary>
		static T Template<T>(string name, Type type) where T : Component
		{
			GameObject template = new GameObject(name);
			template.transform.SetParent(prefabs, false);
			var component = (T)template.AddComponent(type);
			FillParts(component, 0, new List<Type> { type });
			Compose(component);
			foreach (var image in template.GetComponentsInChildren<Image>(true).Where(i => i.sprite == null))
			{
				image.sprite = BlankSprite;
			}
			return component;
		}

		/// <summary>Art is absent: images that the prefabs showed get a blank placeholder.</summary>
		static Sprite BlankSprite
		{
			get
			{
				if (blankSprite == null)
				{
					var texture = new Texture2D(4, 4);
					blankSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				}
				return blankSprite;
			}
		}

		/// <summary>
		/// What a prefab joined that its fields alone don't tell: which of its objects carries a layout, a scroll view's content,
		/// which objects start hidden, which fields point at prefabs of their own.
		/// </summary>
		static void Compose(Component template)
		{
			foreach (var part in template.GetComponentsInChildren<MonoBehaviour>(true))
			{
				var selectPreset = part as GUISelectPresetWidget;
				if (selectPreset != null)
				{
					selectPreset.SnapExtension.LayoutGroup = selectPreset.PresetsHolder.gameObject.AddComponent<HorizontalLayoutGroup>();
					selectPreset.SnapExtension.ScrollRectComponent.content = (RectTransform)selectPreset.PresetsHolder;
					selectPreset.SnapExtension.PaginationPrefab.transform.SetParent(prefabs, false);
				}
				var bottombar = part as BottombarScrollView;
				if (bottombar != null)
				{
					var focusLine = (RectTransform)FieldOf(FieldOf(bottombar, "components"), "FocusLine");
					focusLine.gameObject.AddComponent<Image>();
				}
				var customization = part as GUICustomizationWidget;
				if (customization != null)
				{
					ScrollRectAround<ExtendedScrollRect>(customization.ItemWidget.ContentTransform);
					OnboardingNextButton(customization.OnBoardingNextButton).AddComponent<OnbordingNextButton>();
				}
				var dressingRoom = part as GUIDressingRoomWidget;
				if (dressingRoom != null)
				{
					OnboardingNextButton(dressingRoom.OnBoardingNextButton);
					ScrollContent(dressingRoom.ScrollRect, dressingRoom.ScrollView.transform);
					dressingRoom.ModelButtons = Enumerable.Range(0, (int)ClothCollectionSize.Large)
						.Select(i => Part<Button>(dressingRoom.ButtonLayoutGroup.transform, "ModelButton" + i)).ToArray();
					foreach (Component showcasePart in new Component[] { dressingRoom.ShowcaseNextButton, dressingRoom.Dresscode, dressingRoom.StoreBlocker })
					{
						showcasePart.gameObject.SetActive(false);
					}
				}
				var mainStat = part as GUIMainStat;
				if (mainStat != null)
				{
					mainStat.WebpAssets = Enum.GetValues(typeof(StatType)).Cast<StatType>().Where(stat => stat != StatType.None)
						.Select(stat => new GUIMainStat.StatAsset { Stat = stat }).ToArray();
				}
				var uiAsset = part as UIAsset;
				if (uiAsset != null)
				{
					uiAsset.gameObject.AddComponent<Image>();
					uiAsset.gameObject.AddComponent<UIAssetLoader>();
				}
				var popup = part as BasicPopup;
				if (popup != null)
				{
					foreach (Button button in new[] { popup.Button1, popup.Button2 }.Where(b => b != null && b.GetComponentInChildren<Text>(true) == null))
					{
						Part<Text>(button.transform, "Text");
					}
				}
				var hud = part as GUIHUDWidget;
				if (hud != null)
				{
					foreach (ParticleSystem gain in new[] { hud.CashGain, hud.GemsGain, hud.XpGain })
					{
						gain.gameObject.AddComponent<ParticleAnimation>();
					}
				}
				if (part is BasicPopup && part.name == PopupType.Cheats + "Popup")
				{
					part.gameObject.AddComponent<CheatsScript>();
				}
				var buyResources = part as GUIBuyResourcesWidget;
				if (buyResources != null)
				{
					ScrollContent(buyResources.ScrollRect, buyResources.ButtonGrid).content.gameObject.AddComponent<VerticalLayoutGroup>();
				}
				var worldButton = part as WorldButtonBase;
				if (worldButton != null)
				{
					worldButton.GameObject = Replace(worldButton.GameObject, worldButton.gameObject);
					worldButton.Button = Replace(worldButton.Button, worldButton.gameObject.AddComponent<Button>());
					worldButton.LockedText.transform.SetParent(worldButton.LockedGo.transform, false);
				}
				var storeWidget = part as GUIStoreWidget;
				if (storeWidget != null)
				{
					ScrollContent(storeWidget.scrollRect, storeWidget.ButtonScrollView.transform).content.gameObject.AddComponent<GridLayoutGroup>();
				}
				var airport = part as GUIAirportWidget;
				if (airport != null)
				{
					airport.DestinationButtonPrefabs = cities.Select(city => DestinationButton(city)).ToList();
				}
				var buttonAnimator = part as WorldButtonAnimator;
				if (buttonAnimator != null)
				{
					FillParts(buttonAnimator.gameObject.AddComponent<WorldPanning>(), 1, new List<Type> { typeof(WorldLocation), typeof(WorldPanning) });
				}
				var apartment = part as GUIApartmentWidget;
				if (apartment != null)
				{
					var lookSlots = Part<VerticalLayoutGroup>(apartment.transform, "LookSlots");
					apartment.LookSlotButtons = GameSettings.PlayerSettings.LookSlotSettings.Select((slot, i) => Part<LookSlotModelAvatar>(lookSlots.transform, "LookSlot" + i)).ToList();
					apartment.LookSlotButtons.ForEach(button => FillParts(button, 1, new List<Type> { typeof(GUIApartmentWidget), typeof(LookSlotModelAvatar) }));
					apartment.LookSlotButtons.ForEach(Compose);
					ScrollContent(apartment.GUIApartmentList.ScrollRect, apartment.GUIApartmentList.ScrollView.transform);
				}
				var lookSlot = part as LookSlotModelAvatar;
				if (lookSlot != null)
				{
					lookSlot.CostText.transform.SetParent(lookSlot.CostGameObject.transform, false);
				}
				var feed = part as GUIFeedWidget;
				if (feed != null)
				{
					feed.Slots = Enumerable.Range(0, 2).Select(i => Element<FeedSlot>(feed.Container.transform, "Slot" + i)).ToArray();
					feed.BeautySlots = Enumerable.Range(0, 2).Select(i => Element<BeautyFeedSlot>(feed.BeautyModelSlotsContainer.transform, "BeautySlot" + i)).ToArray();
					feed.VersusInterface.OwnerAvatar = Enumerable.Range(0, 2).Select(i => Element<FeedModelAvatar>(feed.VersusBar, "OwnerAvatar" + i)).ToArray();
					feed.BeautyVersusInterface.OwnerAvatar = Enumerable.Range(0, 2).Select(i => Element<BeautyFeedAvatar>(feed.BeautyContainer.transform, "OwnerAvatar" + i)).ToArray();
					// Each tab holds its voting pair, that swipes, and its versus bar
					feed.Container.transform.SetParent(feed.Swipe, false);
					foreach (Transform fashionPart in new[] { feed.Swipe, feed.VersusBar, feed.NoEntriesText.transform })
					{
						fashionPart.SetParent(feed.FashionTab.transform, false);
					}
					feed.BeautyContainer.transform.SetParent(feed.BeautySwipe, false);
					feed.BeautyModelSlotsContainer.transform.SetParent(feed.BeautySwipe, false);
					feed.BeautySwipe.SetParent(feed.BeautyTab.transform, false);
					feed.NoBeautyEntriesText.transform.SetParent(feed.BeautyTab.transform, false);
				}
				var yourShows = part as GUIFeedWidget;
				if (yourShows != null)
				{
					// The Your Shows tab: three runway shows each for fashion and beauty, the look slots to enter with, the bar that enters
					Transform tab = yourShows.YourShowsTab.transform;
					yourShows.FashionRunwayEventButtons = Enumerable.Range(0, 3).Select(i => Part<RunwayEventButton>(tab, "FashionRunway" + i)).ToArray();
					yourShows.BeautyRunwayEventButtons = Enumerable.Range(0, 3).Select(i => Part<RunwayEventButton>(tab, "BeautyRunway" + i)).ToArray();
					foreach (RunwayEventButton runway in yourShows.FashionRunwayEventButtons.Concat(yourShows.BeautyRunwayEventButtons))
					{
						runway.StartedPlateText.transform.SetParent(runway.StartedPlate.transform, false);
					}
					foreach (AvatarSlotHolder holder in new[] { yourShows.FashionAvatarSlotHolder, yourShows.BeautyAvatarSlotHolder })
					{
						holder.AvatarSlotContainer.transform.SetParent(tab, false);
						holder.AvatarSlots = GameSettings.PlayerSettings.LookSlotSettings.Select((slot, i) => Part<Image>(holder.AvatarSlotContainer.transform, "AvatarSlot" + i).gameObject).ToArray();
					}
					foreach (Component enterPart in new Component[] { yourShows.RunwayEventEditLookButton, yourShows.RunwayEventEnterButton, yourShows.RunwayEnterCost })
					{
						enterPart.transform.SetParent(yourShows.RunwayEventEnter.transform, false);
					}
					foreach (Transform tabPart in new[] { yourShows.RunwayEventEnter.transform, yourShows.RunwayEventStatus.transform, yourShows.RunwayEventLikes.transform, yourShows.LookSlotHiderButton.transform })
					{
						tabPart.SetParent(tab, false);
					}
				}
				var dresscodeStat = part as GUIDresscodeStat;
				if (dresscodeStat != null)
				{
					dresscodeStat.gameObject.AddComponent<Button>();
					dresscodeStat.gameObject.AddComponent<Animator>();
				}
				var eventItem = part as EventBillboardItem;
				if (eventItem != null)
				{
					var activeEvent = FieldOf(eventItem, "ActiveEvent");
					((GameObject)FieldOf(activeEvent, "Giftbox")).AddComponent<Animator>();
					((Text)FieldOf(activeEvent, "TimerText")).transform.SetParent(((GameObject)FieldOf(activeEvent, "Timer")).transform, false);
					// The main button's gift box holds its timer, and the timer its text
					var mainButton = FieldOf(eventItem, "MainButton");
					((GameObject)FieldOf(mainButton, "GiftboxTimer")).transform.SetParent(((GameObject)FieldOf(mainButton, "Giftbox")).transform, false);
					((Text)FieldOf(mainButton, "GiftboxTimerText")).transform.SetParent(((GameObject)FieldOf(mainButton, "GiftboxTimer")).transform, false);
				}
				var choicesPopup = part as PromptChoicesPopup;
				if (choicesPopup != null)
				{
					Part<Text>(choicesPopup.Button1Choice.transform, "Text");
				}
				var fameBar = part as GUIHUDWidget;
				if (fameBar != null)
				{
					// The fame bar's fill, whose end the level animation's sparkles follow
					fameBar.XpSlider.fillRect = (RectTransform)Part<Image>(fameBar.XpSlider.transform, "Fill").transform;
				}
				var showcaseReward = part as ShowcaseRewardPopup;
				if (showcaseReward != null)
				{
					// The judges' five stars, each with its background, and the cash, fame and gems rewards, over an animated popup
					showcaseReward.gameObject.AddComponent<Animator>();
					var stars = Enumerable.Range(0, 5).Select(i => Part<Image>(showcaseReward.transform, "Star" + i)).ToArray();
					SetField(showcaseReward, "stars", stars);
					SetField(showcaseReward, "starAnimators", stars.Select(star => star.gameObject.AddComponent<Animator>()).ToArray());
					SetField(showcaseReward, "starBackgrounds", Enumerable.Range(0, 5).Select(i => Part<Image>(showcaseReward.transform, "StarBackground" + i)).ToArray());
					var rewards = new[] { "CashReward", "FameReward", "GemsReward" }.Select(name => Part<SimpleResourceReward>(showcaseReward.transform, name)).ToArray();
					rewards.ToList().ForEach(reward => FillParts(reward, 1, new List<Type> { typeof(ShowcaseRewardPopup), typeof(SimpleResourceReward) }));
					SetField(showcaseReward, "resourceRewards", rewards);
				}
				var showcaseWidget = part as GUIShowcaseWidget;
				if (showcaseWidget != null)
				{
					ScrollContent(showcaseWidget.ScrollRect, showcaseWidget.ModelList).transform.SetParent(showcaseWidget.ModelHolder.transform, false);
				}
				var covergirlList = part as GUICovergirlListWidget;
				if (covergirlList != null)
				{
					ScrollContent(covergirlList.ScrollRect, covergirlList.ScrollView.transform);
					var covergirlTypes = new[] { CovergirlType.None, CovergirlType.FashionDaily, CovergirlType.FashionWeekly, CovergirlType.FashionAlltime };
					covergirlList.ListState = covergirlTypes.Select(type => Element<GUICovergirlListWidget.CovergirlState>(covergirlList.transform, type + "State")).ToArray();
					for (int i = 0; i < covergirlTypes.Length; i++)
					{
						covergirlList.ListState[i].Type = covergirlTypes[i];
					}
					foreach (var filter in new[] { covergirlList.Everyone, covergirlList.Friends })
					{
						Transform filterHolder = new GameObject(filter == covergirlList.Everyone ? "Everyone" : "Friends").transform;
						filterHolder.SetParent(covergirlList.transform, false);
						foreach (Component filterPart in new Component[] { filter.Text, filter.Button, filter.FocusLine.transform })
						{
							filterPart.transform.SetParent(filterHolder, false);
						}
					}
				}
				var friends = part as GUIFriendsWidget;
				if (friends != null)
				{
					ScrollContent((ScrollRect)FieldOf(friends, "ScrollRect"), (Transform)FieldOf(friends, "ScrollContent"));
					friends.SearchField.transform.SetParent(Part<VerticalLayoutGroup>(friends.transform, "SearchList").transform, false);
				}
				var friendButton = part as FriendButton;
				if (friendButton != null)
				{
					var friendObjects = (FriendObjects)FieldOf(friendButton, "friendObjects");
					foreach (Component request in new Component[] { friendObjects.TextField, friendObjects.DeclineButton, friendObjects.DeclineButtonText, friendObjects.AcceptButton, friendObjects.AcceptButtonText })
					{
						request.transform.SetParent(friendObjects.RequestGameObject.transform, false);
					}
					((Component)FieldOf(friendButton, "worldInfo")).gameObject.SetActive(false);
					((Component)FieldOf(friendButton, "toplistInfo")).gameObject.SetActive(false);
				}
				var news = part as GUINewsWidget;
				if (news != null)
				{
					SetField(news.News, "elementNames", guiPool.Keys.Where(item => item.EndsWith("News")).ToArray());
				}
				var agency = part as GUIModelAgencyWidget;
				if (agency != null)
				{
					agency.Stars = Enumerable.Range(0, 5).Select(i => Element<ModelAgencyStar>(agency.RatingInterface.Stars.transform, "Star" + (i + 1))).ToArray();
					Array.ForEach(agency.Stars, star => star.EventTrigger = Replace(star.EventTrigger, star.Button.gameObject.AddComponent<EventTrigger>()));
					ScrollContent(agency.CollectInterface.ScrollView.ScrollRect, agency.CollectInterface.ScrollViewContent);
					agency.NoEntriesText.transform.SetParent(agency.NoEntriesBackground, false);
					var rating = agency.RatingInterface;
					foreach (Component ratingPart in new Component[] { rating.Stars.transform, rating.ShowcaseOwnerText, rating.ProfileButton, rating.ModelPositon })
					{
						ratingPart.transform.SetParent(rating.Container.transform, false);
					}
					var collect = agency.CollectInterface;
					collect.ScrollView.ScrollRect.transform.SetParent(collect.EntryContainer.transform, false);
					foreach (Component collectPart in new Component[] { collect.EntryContainer.transform, collect.ReceivedStarsText, collect.Stars, collect.CollectButton })
					{
						collectPart.transform.SetParent(collect.Container.transform, false);
					}
				}
				var covergirlDisplay = part as GUICovergirlDisplayWidget;
				if (covergirlDisplay != null)
				{
					foreach (GameObject background in new[] { covergirlDisplay.BackgroundDaily, covergirlDisplay.BackgroundWeekly, covergirlDisplay.BackgroundAllTime })
					{
						background.AddComponent<Image>();
						background.AddComponent<WebpSpriteRenderer>();
					}
				}
				var settings = part as GUISettingsWidget;
				if (settings != null)
				{
					foreach (string toggle in new[] { "toggleMusicOn", "toggleMusicOff", "toggleSFXOn", "toggleSFXOff", "musicVolume", "sfxVolume" })
					{
						var selectable = (Selectable)FieldOf(settings, toggle);
						selectable.gameObject.AddComponent<Animator>();
						if (selectable is Button)
						{
							Part<Text>(selectable.transform, "Text");
						}
					}
				}
				var socialAccounts = part as SocialAccountPopup;
				if (socialAccounts != null)
				{
					socialAccounts.AndroidSocialAccounts = new[] { AuthType.Facebook, AuthType.GooglePlay }.Select(account => SocialAccountItem(socialAccounts, account)).ToArray();
					socialAccounts.IOSSocialAccounts = new[] { AuthType.Facebook, AuthType.GameCenter }.Select(account => SocialAccountItem(socialAccounts, account)).ToArray();
				}
				var resourceItem = part as ResourcePopupItem;
				if (resourceItem != null)
				{
					var resourceStates = (Array)FieldOf(resourceItem, "states");
					for (int i = 0; i < resourceStates.Length; i++)
					{
						var state = Element(resourceStates.GetType().GetElementType(), resourceItem.transform, ((ResourceType)i).ToString());
						var stateParent = (GameObject)FieldOf(state, "Parent");
						((Text)FieldOf(state, "RewardAmount")).transform.SetParent(stateParent.transform, false);
						stateParent.SetActive(false);
						resourceStates.SetValue(state, i);
					}
				}
				var scrollViewWidget = part as GUIGenericScrollViewWidget;
				if (scrollViewWidget != null)
				{
					SetField(scrollViewWidget, "scrollView", scrollViewWidget.gameObject.AddComponent<ButtonScrollView>());
					if (scrollViewWidget.GetComponentInChildren<ScrollRect>(true) == null)
					{
						ScrollRectAround<ScrollRect>(scrollViewWidget.ContentTransform);
					}
				}
			}
			foreach (var scrollView in template.GetComponentsInChildren<ScrollView>(true))
			{
				((Transform)FieldOf(scrollView, "InactiveContainer")).gameObject.SetActive(false);
			}
		}

		/// <summary>The airport's button for a city, known by the city's name.</summary>
		static AirportDestinationButton DestinationButton(string city)
		{
			var button = Template<AirportDestinationButton>(city + "Destination");
			button.DestinationName = city;
			button.gameObject.AddComponent<ExtendedButton>();
			return button;
		}

		/// <summary>A sign-in choice of the social accounts popup: a button for one account, hidden until the popup offers it.</summary>
		static SocialAccountPopupItem SocialAccountItem(SocialAccountPopup popup, AuthType account)
		{
			var item = Part<SocialAccountPopupItem>(popup.LayoutGroup.transform, account.ToString());
			item.Account = account;
			item.gameObject.SetActive(false);
			return item;
		}

		/// <summary>The button that onboarding shows once the player has picked something; hidden until then.</summary>
		static GameObject OnboardingNextButton(GameObject button)
		{
			button.AddComponent<Button>();
			button.SetActive(false);
			return button;
		}

		/// <summary>A scroll view whose content is the given object.</summary>
		static T ScrollRectAround<T>(RectTransform content) where T : ScrollRect
		{
			return ScrollContent(Part<T>(content.parent, "ScrollRect"), content);
		}

		/// <summary>A scroll view's content: the object it holds and scrolls.</summary>
		static T ScrollContent<T>(T scrollRect, Transform content) where T : ScrollRect
		{
			content.SetParent(scrollRect.transform, false);
			scrollRect.content = (RectTransform)content;
			return scrollRect;
		}

		/// <summary>An element of a prefab's list of serializable parts: an object of its own, holding each part the element names.</summary>
		static T Element<T>(Transform parent, string name) where T : new()
		{
			return (T)Element(typeof(T), parent, name);
		}

		static object Element(Type type, Transform parent, string name)
		{
			var element = Activator.CreateInstance(type, true);
			Transform holder = new GameObject(name).transform;
			holder.SetParent(parent, false);
			foreach (FieldInfo field in SerializedFields(type).Where(f => f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
			{
				var part = new GameObject(field.Name);
				part.transform.SetParent(holder, false);
				if (field.FieldType == typeof(GameObject) || typeof(Transform).IsAssignableFrom(field.FieldType))
				{
					field.SetValue(element, field.FieldType == typeof(GameObject) ? (object)part : part.transform);
				}
				else
				{
					var component = part.AddComponent(field.FieldType);
					field.SetValue(element, component);
					FillParts(component, 1, new List<Type> { field.FieldType });
				}
			}
			return element;
		}

		/// <summary>A child object of a prefab or of the scene, carrying one component.</summary>
		static T Part<T>(Transform parent, string name) where T : Component
		{
			return (T)Part(parent, name, typeof(T));
		}

		static Component Part(Transform parent, string name, Type type)
		{
			GameObject part = new GameObject(name);
			part.transform.SetParent(parent, false);
			return part.AddComponent(type);
		}

		/// <summary>
		/// A prefab's own parts: each null serialized field whose type is one of the game's components (a button, a scroll view,
		/// an image renderer) gets a child object carrying it, named after the field, as the prefab held it. Fields that point at
		/// shared objects (states, state machines, popups, managers) are left to the scene.
		/// </summary>
		static void FillParts(object target, int depth, List<Type> path)
		{
			if (depth > 4)
			{
				return;
			}
			Transform parent = target is Component ? ((Component)target).transform : null;
			foreach (FieldInfo field in SerializedFields(target.GetType()))
			{
				object value = field.GetValue(target);
				if (value == null && parent != null)
				{
					FillPart(target, field, parent, depth, path);
				}
				else if (value != null && !(value is UnityEngine.Object) && !(value is string) && !(value is System.Collections.IEnumerable) && field.FieldType.IsClass && field.FieldType.IsSerializable)
				{
					foreach (FieldInfo nested in SerializedFields(value.GetType()).Where(f => f.GetValue(value) == null))
					{
						FillPart(value, nested, parent, depth, path);
					}
				}
			}
		}

		/// <summary>Gives a field that names one of the game's parts a child carrying it, and fills that part's own parts.</summary>
		static void FillPart(object owner, FieldInfo field, Transform parent, int depth, List<Type> path)
		{
			Type type = field.FieldType;
			if (!(IsPart(type) || abstractParts.ContainsKey(type)) || path.Contains(type))
			{
				return;
			}
			var component = Part(parent, field.Name, abstractParts.ContainsKey(type) ? abstractParts[type] : type);
			field.SetValue(owner, component);
			path.Add(type);
			FillParts(component, depth + 1, path);
			path.Remove(type);
		}

		static bool IsPart(Type type)
		{
			return typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract && type.Assembly == typeof(GameStart).Assembly
				&& !typeof(StateBase).IsAssignableFrom(type) && !typeof(StateManager).IsAssignableFrom(type)
				&& !typeof(BasicPopup).IsAssignableFrom(type) && !typeof(GUIWidgetManager).IsAssignableFrom(type)
				&& !typeof(PoolBase).IsAssignableFrom(type) && !typeof(FactoryBase).IsAssignableFrom(type)
				&& type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) == null;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t.Assembly == typeof(GameStart).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized)
					{
						yield return field;
					}
				}
			}
		}

		#endregion
	}
}
