/*
 * Holds the collection slot, enlisted models and showcase event for a showcase dress-up, with the
 * dress-up type set to Showcase by default. ResetShowcase clears the event's preparing flag
 * through ShowcaseManager.
 */
using Fashionista.Collections;
using Fashionista.Game.Showcase;

namespace Fashionista.States
{
    public class ShowcaseParams
    {
        public DressupType TypeOfDressup = DressupType.Showcase;
        public PlayerCollectionSlot CollectionSlot;
        public EnlistedModel[] ShowcaseModels;
        public ShowcaseEvent Showcase;

        public ShowcaseParams(PlayerCollectionSlot collectionSlot, EnlistedModel[] models, ShowcaseEvent showcase)
        {
            CollectionSlot = collectionSlot;
            ShowcaseModels = models;
            Showcase = showcase;
        }

        public void ResetShowcase()
        {
            ShowcaseManager.Instance.SetPreparingEvent(Showcase, false);
        }
    }
}
