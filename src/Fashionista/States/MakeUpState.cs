using Backend.Assets;
using Fashionista.Assets;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Widgets;
using Fashionista.Onboarding;
using Foundation.Events;
using Foundation.GUI;
using Foundation.States;
using I2.Loc;

namespace Fashionista.States
{
    /// <summary>
    /// The make-up room of the apartment: lips, eyes and cheeks of the active look, with their colours.
    /// </summary>
    public class MakeUpState : CustomizationState
    {
        private static readonly ItemSubTypeLips[] lipsCategories =
        {
            ItemSubTypeLips.Lipstick, ItemSubTypeLips.Lipliner, ItemSubTypeLips.Glitter
        };

        private static readonly ItemSubTypeEyes[] eyesCategories =
        {
            ItemSubTypeEyes.Eyeshadow, ItemSubTypeEyes.Eyeliner, ItemSubTypeEyes.Mascara, ItemSubTypeEyes.Glitter, ItemSubTypeEyes.Eyepencil
        };

        private static readonly ItemSubTypeFace[] faceCategories =
        {
            ItemSubTypeFace.Rouge, ItemSubTypeFace.Bronzer, ItemSubTypeFace.Highlight
        };

        public override void OnEnter(StateParams stateParams)
        {
            base.OnEnter(stateParams);

            customizationWidget.SetUpOnboarding(firstStart, GoToOnboardingApartment);

            EventManager.Instance.Trigger(new ScreenChange(firstStart ? Metrics.Screens.Tutorial_Town_Apartment_MakeupRoom : Metrics.Screens.Apartment_MakeupRoom));
        }

        private void GoToOnboardingApartment()
        {
            // The make-up room is only open during the onboarding once it is completed.
            CreateAndChangeState("ApartmentState", new ApartmentState.Params(ApartmentState.InternalState.OnboardingCompleted));
        }

        protected override void FillCategory(ItemType category, int subCategory, bool keepScrollPosition = true)
        {
            if (currentCategory == category && subCategory == currentSubCategory)
                return;

            scrollView.Clear();
            scrollView.ForceUpdate(keepScrollPosition);

            SetupColorSelection(category, subCategory);
            var presets = AssetPresetsManager.Instance.GetPresetItems(category, subCategory, false);

            scrollView.SetupScrollView(presets, category, subCategory, AssignPreset, BuyPreset);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "ScrollbarSpawned"));
            currentCategory = category;
            currentSubCategory = subCategory;
        }

        private void AssignPreset(int presetId)
        {
            currentLookSlot.PresetData.SetItemPreset(currentCategory, currentSubCategory, presetId);
            customizationWidget.CurrentMeshDollAsset.UpdatePresetsOnMeshItem(MeshAssetUtility.ItemTypeToMeshTemplateType(currentCategory, currentSubCategory));

            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Customization, 1));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "Assignment"));

            scrollView.ForceUpdate(true);
        }

        private void SetupColorSelection(ItemType type, int subCategory)
        {
            customizationWidget.ShowColorWidget(false);

            // Lip glitter is the only make-up without colours.
            if (type == ItemType.Lips && subCategory == (int)ItemSubTypeLips.Glitter)
            {
                customizationWidget.ShowColorWidgetButton(false);
                return;
            }

            if (!customizationWidget.IsShowColorButtonEnabled())
                customizationWidget.ShowColorWidgetButton(true);

            customizationWidget.ShowColorWidget(false, () => customizationWidget.SetupColorWidget(type, subCategory, OnColorChange, firstStart, true, true));
        }

        private void SetBackbuttonOnbording(bool show)
        {
            if (firstStart)
            {
                ActiveGameObjectManager.Instance.SetActive(bottomScrollWidget.BackButton.gameObject, show);
            }
        }

        protected override void AddBaseCategories()
        {
            bottomScrollWidget.Clear();
            scrollView.Clear();
            scrollView.ChangeItemType(null, ItemType.None);
            scrollView.ForceUpdate(false);
            customizationWidget.ShowColorWidget(false);
            customizationWidget.ShowColorWidgetButton(false);
            currentCategory = ItemType.None;
            currentSubCategory = -1;

            bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Lips, delegate
            {
                AddSubCategories(ItemType.Lips, System.Array.ConvertAll(lipsCategories, x => (int)x), System.Array.ConvertAll(lipsCategories, x => x == ItemSubTypeLips.Glitter ? "Lipglitter" : x.ToString()));
            }, 0);

            bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Eyes, delegate
            {
                AddSubCategories(ItemType.Eyes, System.Array.ConvertAll(eyesCategories, x => (int)x), System.Array.ConvertAll(eyesCategories, x => x == ItemSubTypeEyes.Glitter ? "Eyeglitter" : x.ToString()));
            }, 1);

            bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Face, delegate
            {
                AddSubCategories(ItemType.Face, System.Array.ConvertAll(faceCategories, x => (int)x), System.Array.ConvertAll(faceCategories, x => x.ToString()));
            }, 2);

            customizationWidget.SetModelState(GUICustomizationWidget.WidgetState.Face);

            bottomScrollWidget.DisableFocusImage();
            bottomScrollWidget.BackButton.onClick.RemoveListener(AddBaseCategories);
            if (!firstStart)
            {
                bottomScrollWidget.BackButton.onClick.RemoveListener(GoToApartment);
                bottomScrollWidget.BackButton.onClick.AddListener(GoToApartment);
            }
            SetBackbuttonOnbording(false);
        }

        private void AddSubCategories(ItemType category, int[] subCategories, string[] localizationKeys)
        {
            bottomScrollWidget.Clear();
            scrollView.Clear();
            customizationWidget.ShowColorWidget(false);
            customizationWidget.ShowColorWidgetButton(false);
            currentCategory = ItemType.None;

            for (var i = 0; i < subCategories.Length; i++)
            {
                var subCategory = subCategories[i];
                bottomScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.Get("GUIGenericText/" + localizationKeys[i]), delegate {
                    FillCategory(category, subCategory, true);
                }, i);
            }

            FillCategory(category, subCategories[0], true);

            bottomScrollWidget.BackButton.onClick.RemoveListener(GoToApartment);
            bottomScrollWidget.BackButton.onClick.AddListener(AddBaseCategories);
            SetBackbuttonOnbording(true);
        }
    }
}
