/*
 * Animates a reward popup for one resource type. Setup shows that type's objects with a "+amount"
 * text and scales the item to zero, and Display lets Update begin. Update waits until every WebP
 * sprite under the shown object can render, then grows the item with a bouncing curve over 0.75
 * seconds. When fully grown, TriggerHudAnimation plays a particle for cash, fame or gems and
 * releases that stat's queued change from PresentationManager. Reset hides the shown object and
 * clears the flags for reuse.
 */
using Fashionista.Events;
using Fashionista.GUI;
using Fashionista.Game;
using UnityEngine;
using UnityEngine.UI;
using System;
using Webp;
using Foundation.GUI;
using Foundation.Events;

namespace Fashionista.Helpers
{
    public class ResourcePopupItem : MonoBehaviour, IResetable
    {
         [Serializable]
         class ResourceState
         {
             public GameObject Parent;
             public Text RewardAmount;
             public ResourceType Type { get; set; }
         }

         [SerializeField]
         ResourceState[] states = new ResourceState[5];

         ResourceState lastResource;
         ResourceType lastType;

         /// <summary>
         /// Once set, Update stops and TriggerHudAnimation does nothing until Reset.
         /// </summary>
         bool triggered;

         public ResourceType GetCurrentType { get { return lastType; } }

         bool displaying;
         Vector3 position;

        public string Name { get { return gameObject.name; } }
        public GameObject GameObject { get { return gameObject; } }

        /// <summary>
        /// Growth progress from 0 to 1. MoveTowards lands exactly on 1, which Ready requires.
        /// </summary>
        float size;

        public bool Ready()
        {
            return triggered && size == 1.0f;
        }

        public static float Berp(float start, float end, float value, float bounce = 0.2f)
        {
            value = Mathf.Clamp01(value);
            // Returns start at 0 and end at 1, overshooting in between. With bounce 0.8 and value
            // 0.5 it gives about 1.14.
            value = (Mathf.Sin(value * Mathf.PI * (bounce + 2.5f * value * value * value)) * Mathf.Pow(1.0f - value, 2.2f) + value) * (1.0f + (1.2f * (1.0f - value)));
            return start + (end - start) * value;
        }

        void Update()
        {
            if (triggered || !displaying || lastResource == null)
                return;

            var rewardSprites = lastResource.Parent.GetComponentsInChildren<WebpSpriteRenderer>();
            foreach (var rewardSprite in rewardSprites)
            {
                int index;
                // One unready sprite makes Update return without advancing size, so it retries
                // next frame.
                if (!rewardSprite.ReadyToRender(out index))
                    return;
            }
                

            if (size < 1.0f)
            {
                // Dividing by 0.75 makes size go from 0 to 1 in 0.75 seconds.
                size = Mathf.MoveTowards(size, 1.0f, Time.deltaTime / 0.75f);
                transform.localScale = Vector3.one * Berp(0.0f, 1.0f, size, 0.8f);
            }
            else
                TriggerHudAnimation(false);
        }

        public void TriggerHudAnimation(bool skipAnimation = false)
        {
            if (triggered)
                return;

            triggered = true;
            TriggerParticle.Effects effect = TriggerParticle.Effects.CashGain;
            PlayerDataStat playerDataStat;

            switch (lastType)
            {
                case ResourceType.Cash:
                    effect = TriggerParticle.Effects.CashGain;
                    playerDataStat = PlayerDataStat.Cash;
                    break;
                case ResourceType.Fame:
                    effect = TriggerParticle.Effects.FameGain;
                    playerDataStat = PlayerDataStat.Fame;
                    break;
                case ResourceType.Gems:
                    effect = TriggerParticle.Effects.GemsGain;
                    playerDataStat = PlayerDataStat.Gems;
                    break;

                // Other types leave here with triggered already set, so no particle plays and no
                // stat is released.
                default:
                    return;
            }

            if (!skipAnimation)
            {
                var worldPos = transform.parent.TransformPoint(transform.localPosition);
                EventManager.Instance.Trigger(new TriggerParticle(effect, worldPos));
            }

            PresentationManager.Instance.Dequeue(playerDataStat);
        }


        public void Setup(ResourceType type, int amount)
        {
                //set active to false for last reward
            if (states != default(ResourceState[]))
            {
                if (lastResource != default(ResourceState))
                    ActiveGameObjectManager.Instance.SetActive(lastResource.Parent, false);

                var state = states[(int)type];

                lastResource = state;
                state.Type = lastType = type;

                ActiveGameObjectManager.Instance.SetActive(state.Parent, true);
                ActiveGameObjectManager.Instance.SetActive(state.RewardAmount.gameObject, true);

                state.RewardAmount.text = "+" + amount;

                // Zero scale hides the item until Update grows it.
                transform.localScale = Vector3.zero;
            }
        }

        public string GetTextBasedOnType(ResourceType type, int amount)
        {
            if (amount == 0)
                return string.Empty;

            string fullText;
            var amountText = amount == 0 ? string.Empty : GUIManager.Instance.FormatNumber(amount);
            string tagText;

            switch (type)
            {
                case ResourceType.Cash:
                    tagText = "<quad class=\"cash\">";
                    break;
                case ResourceType.Fame:
                    tagText = "<quad class=\"fame\">";
                    break;
                case ResourceType.Fans:
                    tagText = "<quad class=\"fans\">";
                    break;
                case ResourceType.Gems:
                    tagText = "<quad class=\"gems\">";
                    break;
                case ResourceType.Likes:
                    tagText = "<quad class=\"like\">";
                    break;
                default:
                    tagText = string.Empty;
                    break;
            }
            
            // For example, cash 1500 gives "+" followed by FormatNumber(1500) and the cash quad
            // tag. Unknown types get no tag.
            fullText = string.Format("+{0}{1}", amountText, tagText);

            return fullText;
        }

        public void Display()
        {
            displaying = true;
        }

        public void SetDisplayProgress(float normalizedValue)
        {
            // Sets progress directly at full scale, so Ready then depends on this value and on
            // triggered.
            size = normalizedValue;
            transform.localScale = Vector3.one;
        }

        public void DisplayImmediate(float scale)
        {
            transform.localScale = Vector3.one * scale;
        }

        public void Reset()
        {
            if (lastResource != default(ResourceState))
                ActiveGameObjectManager.Instance.SetActive(lastResource.Parent, false);

            lastResource = null;
            displaying = false;
            triggered = false;
            size = 0;
        }
    }
}
