/*
 * Lets the player pair models with outfits. SetupModelsAndOutfits spawns a doll per model and a
 * mannequin per outfit on preset buttons, picking the small button row when there are exactly two.
 * Clicking a model enlarges it as the selection; clicking an outfit moves that outfit onto the
 * selected doll, so an outfit sits on at most one model. ModelsAndOutfits exposes the resulting
 * pairings, and every spawned doll and mannequin is despawned in Shutdown.
 */
using System.Collections.Generic;
using Fashionista.Assets;
using Fashionista.Events;
using Foundation;
using Foundation.GUI;
using Foundation.Events;
using UnityEngine.UI;
using UnityEngine;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.Users;
using Fashionista.GUI.Helpers;

namespace Fashionista.GUI.Widgets
{
	public class GUIAssignOutfitWidget : GUIWidgetBase
	{
		public List<Button> ModelListSmall;
		public List<Button> ModelList;

		public List<Button> OutfitListSmall;
		public List<Button> OutfitList;

		public GUIStats Stats;

		public WebpAsset	BackgroundAsset;


		/// <summary>
		/// One entry per model, in model order; AssignedOutfit stays null until an outfit is
		/// pressed for that model.
		/// </summary>
		public class AssignOutfitInfo
		{
			public User Model;
			public MeshDollAsset Doll;
			public UserOutfit AssignedOutfit;
			public int OutfitIndex;

			public AssignOutfitInfo() 
			{ 
			
			}

			public AssignOutfitInfo(User model, int outfitIndex)
			{
				Model = model;
				OutfitIndex = outfitIndex;
			}

		}

		MeshDollAsset currentSelectedModel;

		/// <summary>
		/// Holds both model dolls and outfit mannequins, released together in Shutdown.
		/// </summary>
		List<AssetBase> spawnedTemplates = new List<AssetBase>();

		List<AssignOutfitInfo> modelsAndOutfits = new List<AssignOutfitInfo>();
		public List<AssignOutfitInfo> ModelsAndOutfits { get { return modelsAndOutfits; } }

		/// <summary>
		/// Set in Awake: dolls are 370 wide, and the selected one is scaled by 1.2 to 444.
		/// </summary>
		float normalScale;
		float selectedSizeModifier;

		void Awake()
		{
			normalScale = 370f;
			selectedSizeModifier = 1.2f;

			//Update background
			EventManager.Instance.Trigger(new UpdateBackground(BackgroundAsset));
		}

		public override void Shutdown()
		{
			for (int i = 0; i < spawnedTemplates.Count; i++)
			{
				AssetManager.Instance.DespawnAsset(spawnedTemplates[i]);
			}
		}
		public void SetupModelsAndOutfits(List<User> models, UserCollectionSlot outfits, GUIBottomScrollViewWidget bottomWidget)
		{
			// Both model rows are hidden first, then only the row for this model count is shown.
			ActiveGameObjectManager.Instance.SetActive(ModelListSmall[0].transform.parent.gameObject, false);
			ActiveGameObjectManager.Instance.SetActive(ModelList[0].transform.parent.gameObject, false);

			//Determine which model list to use
			List<Button> modelList = (models.Count == 2) ? ModelListSmall : ModelList;
			ActiveGameObjectManager.Instance.SetActive(modelList[0].transform.parent.gameObject, true);

			// All buttons start non-interactive; only those that receive a model are enabled
			// below.
			for(int i = 0; i < modelList.Count; i++)
			{
				modelList[i].interactable = false;
			}

			for (int i = 0; i < models.Count; i++)
			{
				User model = models[i];
				MeshDollAsset newDoll = AssetManager.Instance.SpawnDoll("Model" + i, model.ActiveLookSlot, useLoader: true);
				newDoll.ClearOutfit();

				// With a single model the doll is parented to the second button, while the
				// listener and interactable flag below stay on the first button.
				if (models.Count == 1)//Special situation for 1 model
				{
					newDoll.transform.SetParent(modelList[1].transform);
				}
				else
				{
					newDoll.transform.SetParent(modelList[i].transform);
				}
				newDoll.transform.localScale = new Vector3(normalScale, 1, normalScale);
				float dollHeight = 80f;
				newDoll.transform.localPosition = new Vector3(0, dollHeight, 0);

				spawnedTemplates.Add(newDoll);

				// A per-iteration copy so each listener captures its own index rather than the
				// shared loop variable.
				int buttonIndex = i;

				modelList[i].onClick.AddListener(() => 
					{
						OnModelPressed(newDoll, buttonIndex);
					});

				modelList[i].interactable = true;

				AssignOutfitInfo outfitInfo = new AssignOutfitInfo();
				outfitInfo.Model = models[i];
				outfitInfo.Doll = newDoll;
				outfitInfo.AssignedOutfit = null;

				modelsAndOutfits.Add(outfitInfo);

				// The first model is selected at once; with three models the second is selected
				// next, so it ends up enlarged and the first goes back to normal size.
				if ((models.Count == 3 && i == 1) || (i == 0))
				{
					OnModelPressed(newDoll, i);
				}
			}

			for(int i = models.Count; i < modelList.Count; i++)
			{
				ModelList[i].interactable = false;
			}

			ActiveGameObjectManager.Instance.SetActive(OutfitList[0].transform.parent.gameObject, false);
			ActiveGameObjectManager.Instance.SetActive(OutfitListSmall[0].transform.parent.gameObject, false);

			//Determine which outfit list to use
			List<Button> outfitList = (outfits.NumOutfits == 2) ? OutfitListSmall : OutfitList;
			ActiveGameObjectManager.Instance.SetActive(outfitList[0].transform.parent.gameObject, true);

			// Every outfit is shown on the same mannequin preset, one per outfit button.
			UserLookSlot mannequinSlot = AssetPresetsManager.Instance.GetDollPresetAsLookSlot("Mannequin01");
			for (int i = 0; i < outfits.NumOutfits; i++)
			{
				UserOutfit currentOutfit = outfits.AllOutfits[i];
				int currentIndex = i;
				UIAsset newOutfit = GUIHelper.CreateUIDoll("OutfitMannequin" + currentIndex, mannequinSlot, -1, outfitList[i].transform as RectTransform, outfit: currentOutfit);

				spawnedTemplates.Add(newOutfit);

				outfitList[i].onClick.AddListener(() => 
					{
						OnOutfitPressed(currentOutfit, currentIndex);
					});
			}
		}

		/// <summary>
		/// Shrinks the previous selection and enlarges the entry at index i; doll and i name the
		/// same entry as long as modelsAndOutfits was empty before setup.
		/// </summary>
		void OnModelPressed(MeshDollAsset doll, int i)
		{
			if (currentSelectedModel != null)
			{
				currentSelectedModel.transform.localScale = new Vector3(normalScale, 1, normalScale);
			}

			currentSelectedModel = doll;
			modelsAndOutfits[i].Doll.transform.localScale = new Vector3(normalScale * selectedSizeModifier, 1, normalScale * selectedSizeModifier);
		}

		void OnOutfitPressed(UserOutfit outfit, int outfitIndex)
		{
			//Remove the given outfit from any selected model
			for (int i = 0; i < modelsAndOutfits.Count; i++)
			{
				AssignOutfitInfo m = modelsAndOutfits[i];
				if (m.AssignedOutfit == outfit)
				{
					m.Doll.ClearOutfit();
					m.AssignedOutfit = null;
				}
			}

			//Assign the given outfit to the selected model
			for (int i = 0; i < modelsAndOutfits.Count; i++)
			{
				// Only the selected doll takes the outfit; with no selection the outfit is just
				// removed from its former model.
				if (modelsAndOutfits[i].Doll == currentSelectedModel)
				{
					AssignOutfitInfo m = modelsAndOutfits[i];

					// Clearing first drops this model's previous outfit, which becomes free for
					// the other models.
					m.Doll.ClearOutfit();
					m.AssignedOutfit = outfit;
					m.OutfitIndex = outfitIndex;

					currentSelectedModel.SetOutfit(outfit.ToArray());

					break;
				}
			}

			SetClothingStats();
		}

		void SetClothingStats()
		{
		}
	}
}
