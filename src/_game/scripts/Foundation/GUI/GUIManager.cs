/*
 * Keeps one scene-wide GUIManager reachable through Instance and acts as the shared factory for
 * pooled UI pieces. Each Spawn method asks the PoolBase in GUITemplates for a template by name,
 * gives the spawned GameObject that name and returns its component. The Despawn methods reset an
 * item and hand it back to the pool under its GameObject or Name string. It also sets focus across
 * a stack of widgets by toggling their CanvasGroups, drives alpha and interactivity of the whole
 * GUI through canvasGroup, defers callbacks to the end of a frame, and formats times and counts
 * for display.
 */
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.News;
using Fashionista.Helpers;
using Foundation.Spawn;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Widgets;

namespace Foundation.GUI
{
    public class GUIManager : MonoBehaviour
    {
        /// <summary>
        /// Format strings for a TimeSpan's components; D2 pads to two digits, so 1h 5m 7s gives
        /// "01:05:07" or "01h 05m 07s".
        /// </summary>
        static string timeFormat = "{0:D2}:{1:D2}:{2:D2}";
        static string timeFormatUnits = "{0:D2}h {1:D2}m {2:D2}s";
        /// <summary>
        /// D1 leaves the hour unpadded: 3h 5m gives "3:05" or "3h 05m".
        /// </summary>
        static string longTimeFormat = "{0:D1}:{1:D2}";
        static string longTimeFormatUnits = "{0:D1}h {1:D2}m";
        /// <summary>
        /// Minutes and seconds only: 4m 9s gives "04:09" or "04m 09s"; the minutes-only form gives
        /// "04m".
        /// </summary>
        static string shortTimeFormat = "{0:D2}:{1:D2}";
        static string shortTimeFormatUnits = "{0:D2}m {1:D2}s";
        static string shortTimeFormatOnlyMinutes = "{0:D2}m";

        /// <summary>
        /// Used to read and change the current UI selection; widgets also read it from here when
        /// they lose focus.
        /// </summary>
        public EventSystem eventSystem;
        /// <summary>
        /// Whole-GUI CanvasGroup driven by SetGUIAlpha and SetGUIInteractable.
        /// </summary>
        public CanvasGroup canvasGroup;

        //Templates for GUI objects that need to be spawned
        [SerializeField]
        private PoolBase GUITemplates;

        /// <summary>
        /// Set by the first instance to wake and cleared only by that same instance when it is
        /// destroyed; later instances log an error and leave it unchanged.
        /// </summary>
        public static GUIManager Instance {get; private set;}

        // HyperText icons
        public const string HyperTextGemIcon = "<quad class=\"gems\">";
        public const string HyperTextCashIcon = "<quad class=\"cash\">";
        public const string HyperTextFansIcon = "<quad class=\"fans\">";
        public const string HyperTextFameIcon = "<quad class=\"fame\">";
        public const string HyperTextEnergyIcon = "<quad class=\"energy\">";
        public const string HyperTextLikesIcon = "<quad class=\"like\">";
        public const string HyperTextLevelIcon = "<quad class=\"level\">";
        public const string HyperTextStarIcon = "<quad class=\"star\">";
        public const string HyperTextStarYellowIcon = "<quad class=\"star_yellow\">";

        void Awake()
        {
            if(Instance == null) {
                Instance = this;
            }
            else {
				Debug.LogError("[GUIManager] Multiple instances detected!");
            }
        }

        // Use this for initialization
        void Start()
        {	
        }

		void OnDestroy()
		{
		    // The check keeps a duplicate instance, when destroyed, from clearing the reference
		    // held by the live one.
		    if(Instance == this)
			    Instance = null;
		}


        /// <summary>
        /// Selects gameObject through the event system, skipping the call when it is already the
        /// selected object.
        /// </summary>
        public void ResetSelection(GameObject gameObject)
        {
            if(eventSystem.currentSelectedGameObject != gameObject) {
                eventSystem.SetSelectedGameObject(gameObject);
            }
        }

        void Update()
        {
            if(eventSystem.currentSelectedGameObject == null) {
                //if you don't set a default selected, make sure to set a selected whenever you move a menu
            }
        }

        /// <summary>
        /// Treats the list as a stack with the newest widget last: every earlier widget becomes
        /// non-interactable and stops blocking raycasts, and only the last keeps input. With
        /// widgets A, B, C, A and B lose focus and C gains it. A null or empty list changes
        /// nothing.
        /// </summary>
        public void UpdateFocus(List<GUIWidgetBase> widgetsWithFocus)
        {
            if (widgetsWithFocus != null && widgetsWithFocus.Count > 0) {
                //update every widget focus group except for the latest one
                //return focus to the widget at the end of the list
                for (int i = 0; i < widgetsWithFocus.Count - 1; i++) {
                    SetFocus(widgetsWithFocus[i].WidgetCanvasGroup, false);
                }
                SetFocus(widgetsWithFocus[widgetsWithFocus.Count - 1].WidgetCanvasGroup, true);
            }
            else {
            }
        }

        /// <summary>
        /// Runs callback once after the current frame has finished rendering, through a coroutine
        /// on this component, so it depends on this GameObject staying active until then.
        /// </summary>
        public void EndOfFrameCallback(Action callback)
        {
            StartCoroutine(WaitForEndOfFrame(callback));
        }

        IEnumerator WaitForEndOfFrame(Action callback)
        {
            yield return new WaitForEndOfFrame();
            callback();
        }

        #region Private
        /// <summary>
        /// Fetches a pooled object by template name; on failure it logs an error and returns
        /// whatever the pool placed in the out value.
        /// </summary>
        GameObject SpawnFromPool(string templateName, Vector3 position, Quaternion rotation)
        {
            GameObject template;
            if(!GUITemplates.FetchObject(templateName, position, rotation, out template))
                Debug.LogErrorFormat("[ScrollViewAssetManager:SpawnFromPool] Failed to spawn '{0}'", templateName);
            
            return template;
        }

        /// <summary>
        /// Spawns at the origin with no rotation and returns the T component, or null when nothing
        /// was spawned. Renaming the object to templateName is what lets DespawnButton later return
        /// it to the pool under its GameObject name.
        /// </summary>
        T SpawnFromPool<T>(string templateName) where T : MonoBehaviour
        {
            var go = SpawnFromPool(templateName, Vector3.zero, Quaternion.identity);
            if(go)
            { 
                T template = go.GetComponent<T>();
				if(!template)
					Debug.LogErrorFormat("[GUIManager:SpawnFromPool<T>] Couldn't get component {0}, from guiasset {1}", typeof(T), go);

                go.name = templateName;
                return template; 
            }
            return null;
        }
        #endregion

		/// <summary>
		/// Resets the button, then returns it to the pool keyed by its GameObject name, which the
		/// spawn methods set to the template name; a null button only logs an error.
		/// </summary>
		public void DespawnButton(GenericButton button)
		{
			if(button == null) 
			{
				Debug.LogError("[GUIManager:DespawnButton] Tried to despawn a null button!");
				return;
			}
			button.Reset();
			GUITemplates.ReturnObject(button.gameObject.name, button.gameObject);			
		}

		/// <summary>
		/// Works like DespawnButton, but the pool key comes from the Name the IResetable reports.
		/// </summary>
		public void DespawnResetable(IResetable resetable)
		{ 
            if(resetable == null) 
			{
				Debug.LogError("[GUIManager:DespawnButton] Tried to despawn a null resetable!");
				return;
			}
			resetable.Reset();
			GUITemplates.ReturnObject(resetable.Name, resetable.GameObject);			
		}
        
		public GenericItemButton SpawnItemButton()
		{
			return SpawnFromPool<GenericItemButton>("ItemButton"); 
		}

        public BackgroundButton SpawnBakgroundButton()
        {
            return SpawnFromPool<BackgroundButton>("BackgroundButton");
        }

		//Color Swatch
        public GenericButton SpawnColorButton()
        {
            return SpawnFromPool<GenericButton>("ColorButton");
        }

		//GenericButton - image + text
        public GenericButton SpawnBottomScrollViewButton()
        {
            return SpawnFromPool<GenericButton>("BottomScrollViewButton");
        }

        //GenericButton - with a lock icon and level data
        public GenericButtonLevelLock SpawnBottomScrollViewButtonLevelLock()
        {
            return SpawnFromPool<GenericButtonLevelLock>("BottomScrollViewButtonLevelLocked");
        }

		//GenericButton with price and buy
		public GenericStoreItemButton SpawnStoreItemButton()
		{
			return SpawnFromPool<GenericStoreItemButton>("StoreItemButton");
		}
		
		//Generic button with price and buy
		public GenericStoreItemButton SpawnTailorItemButton()
		{
			return SpawnFromPool<GenericStoreItemButton>("TailorItemButton");
		}
		
		public StudioCollectionButton SpawnStudioCollectionButton()
        {
            return SpawnFromPool<StudioCollectionButton>("StudioCollectionPrefab");
        }

        public HireModelButton SpawnShowcaseModelButton()
        {
            return SpawnFromPool<HireModelButton>("ShowcaseModelButton");
        }

        public FriendButton SpawnFriendButton()
		{
			return SpawnFromPool<FriendButton>("FriendPrefab");
        }

        public FriendButton SpawnTopListButton()
		{
			return SpawnFromPool<FriendButton>("TopListPrefab_Child");
        }

		/// <summary>
		/// Spawns one DresscodeStat object per requested stat type, in the same order, and sets
		/// each one's stat; passing no stats gives an empty array.
		/// </summary>
		public GUIDresscodeStat[] GetDresscodeStats(params Backend.Assets.StatType[] stats)
		{
            List<GUIDresscodeStat> dss = new List<GUIDresscodeStat>();

            for (int i = 0; i < stats.Length; i++)
            {
                var go = SpawnFromPool("DresscodeStat", Vector3.zero, Quaternion.identity);
                go.name = "DresscodeStat";
                var stat = go.GetComponent<GUIDresscodeStat>();
                stat.SetStat(stats[i]);
                dss.Add(stat);
            }

            return dss.ToArray();
		}

        /// <summary>
        /// Spawns through the non-generic pool path, then names the object after its template so it
        /// can be returned under that name.
        /// </summary>
        public ResourcePopupItem SpawnResourcePopupItem()
        {
            var go = SpawnFromPool("ResourceItem", Vector3.zero, Quaternion.identity);
            go.name = "ResourceItem";
            return go.GetComponent<ResourcePopupItem>();
        }

        public AgencyRatedItem SpawnAgencyRatedItem()
        {
            var go = SpawnFromPool("ModelAgencyRatedItem", Vector3.zero, Quaternion.identity);
            go.name = "ModelAgencyRatedItem";
            return go.GetComponent<AgencyRatedItem>();
        }

        public CovergirlScrollViewTemplate SpawnCovergirlTemplate()
        {
            var go = SpawnFromPool("CovergirlScrollViewTemplate", Vector3.zero, Quaternion.identity);
            go.name = "CovergirlScrollViewTemplate";
            return go.GetComponent<CovergirlScrollViewTemplate>();
        }

        public BuyResourceButton SpawnAdButton()
        {
            return SpawnFromPool<BuyResourceButton>("AdResourceButton");
        }

        public BuyResourceButton SpawnResourceButton()
        {
            return SpawnFromPool<BuyResourceButton>("ResourceButtonV2");
        }

        public BuyResourceButton SpawnVIPButton()
        {
            return SpawnFromPool<BuyResourceButton>("VIPButtonV2");
        }

        public DressupStoreButton SpawnDressupStoreButton()
        {
            return SpawnFromPool<DressupStoreButton>("StoreButton");
        }

		public FacebookRenderToTextureWidget SpawnFacebookDollWidget()
		{
			return SpawnFromPool<Fashionista.GUI.FacebookRenderToTextureWidget>("FacebookRenderToTextureDoll");
		}

		public FacebookRenderToTextureWidget SpawnFacebookPoloroidWidget()
		{
			return SpawnFromPool<Fashionista.GUI.FacebookRenderToTextureWidget>("FacebookRenderToTexturePoloroid");
		}

        public EventBillboardItem SpawnEventBillboardItem()
        {
            return SpawnFromPool<EventBillboardItem>("EventBillboardItem");
        }

        //NEWS
        public T SpawnNewsItem<T>(string name) where T : NewsElementBase
        {
            // name is both the pool template to fetch and the name the spawned object is given.
            return SpawnFromPool<T>(name);
        }

        //LOADERS
        public UILoader SpawnUILoader()
        {
            return SpawnFromPool<UILoader>("UILoader");
        }

        public StyleFriendAvatar SpawnStyleFriendAvatar()
        {
            return SpawnFromPool<StyleFriendAvatar>("StyleFriendAvatar");
        }

        public BottombarScrollView SpawnBottombarScrollView()
        {
            return SpawnFromPool<BottombarScrollView>("BottombarScrollView");
        }

        public ExtendedBottombarScrollView SpawnExtendedBottombarScrollView()
        {
            return SpawnFromPool<ExtendedBottombarScrollView>("ExtendedBottombarScrollView");
        }

        public LookSlotModelAvatar SpawnLookSlotAvatar()
        {
            return SpawnFromPool<LookSlotModelAvatar>("LookSlotAvatar");
        }

        /// <summary>
        /// CanvasGroup alpha multiplies into every child under canvasGroup.
        /// </summary>
        public void SetGUIAlpha(float alpha)
        { 
            canvasGroup.alpha = alpha;
        }

        /// <summary>
        /// Applies to children of canvasGroup except those whose own group has ignoreParentGroups
        /// set, as SetFocus does for the focused widget.
        /// </summary>
        public void SetGUIInteractable(bool interactable)
        {
            canvasGroup.interactable = interactable;
        }
		
		/// <summary>
		/// Uses the Hours, Minutes and Seconds components, not total hours, so a span of 1 day 2h
		/// 3m 4s prints as "02h 03m 04s".
		/// </summary>
		public string FormatTime(TimeSpan t, bool includeUnits = true)
		{
			string time = string.Format(includeUnits ? timeFormatUnits : timeFormat, t.Hours, t.Minutes, t.Seconds);
			return time;
		}

		/// <summary>
		/// Drops seconds: 2h 7m 45s gives "2h 07m", or "2:07" without units.
		/// </summary>
		public string LongFormatTime(TimeSpan t, bool includeUnits = true)
		{
			return string.Format(includeUnits ? longTimeFormatUnits : longTimeFormat, t.Hours, t.Minutes);
		}

		/// <summary>
		/// Drops hours. With units and zero seconds only minutes are printed (5m 0s gives "05m");
		/// otherwise 5m 30s gives "05m 30s", or "05:30" without units.
		/// </summary>
		public string ShortFormatTime(TimeSpan t, bool includeUnits = true)
		{
			string time = null;
			if(includeUnits && t.Seconds == 0)
				time = string.Format(shortTimeFormatOnlyMinutes, t.Minutes);
			else
				time = string.Format(includeUnits ? shortTimeFormatUnits : shortTimeFormat, t.Minutes, t.Seconds);
			return time; 
		}

		/// <summary>
		/// Values below 10000 are printed in full; larger ones are divided by 1000 and rounded
		/// down, so 12345 gives "12k" and 9999 gives "9999".
		/// </summary>
		public string FormatNumber(float value)
		{ 
			if(value < 10000)
				return value.ToString();
			return Mathf.Floor(value*0.001f) + "k";
		}

        /// <summary>
        /// Setting ignoreParentGroups to true lets the focused widget's group ignore the
        /// interactable and raycast settings of CanvasGroups above it; false makes it follow them
        /// again.
        /// </summary>
        private void SetFocus(CanvasGroup canvasGroup, bool focus)
        {
            canvasGroup.interactable = focus;
            canvasGroup.blocksRaycasts = focus;
            canvasGroup.ignoreParentGroups = focus;
        }

        /// <summary>
        /// Wraps text in a rich-text bold tag, using the object's string form.
        /// </summary>
        public static string FormatTextBold(object text)
        {
            return string.Format("<b>{0}</b>", text);
        }
	}
}
