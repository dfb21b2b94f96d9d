/*
 * Pops in a reward label with a resource icon and, once fully grown, plays a gain particle and
 * dequeues the matching HUD presentation. SetReward prepares it at zero scale, Display starts the
 * growth in Update, and TriggerHudAnimation can be called directly to finish at once. Ready tells
 * callers when it is done.
 */
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI;
using Foundation.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.Helpers
{
    public class SimpleResourceReward : MonoBehaviour
    {
        public GUITextAndImage TextScaler;
        public Text Text;
        public RectTransform ParticleEffectOrigin;

        private ResourceType type;
        private bool triggered;
        private bool display;

        private float size;

        public void SetReward(int value, ResourceType type)
        {
            transform.localScale = Vector3.zero;
            
            // A non-positive reward hides the object, and Ready then counts it as finished.
            if (value <= 0)
            {
                ActiveGameObjectManager.Instance.SetActive(gameObject, false);
                return;
            }

            this.type = type;

            TextScaler.SetImage(type);
            Text.text = "+" + value.ToString();
        }

        private void Start()
        {
            TextScaler.SetPositionAndScale();
        }

        private void Update()
        {
            if (display == false || triggered)
            {
                return;
            }

            if (size < 1.0f)
            {
                // size goes from 0 to 1 in 0.75 seconds; at 60 frames per second each frame adds
                // about 0.022.
                size = Mathf.MoveTowards(size, 1.0f, Time.deltaTime / 0.75f);
                transform.localScale = Vector3.one * ResourcePopupItem.Berp(0.0f, 1.0f, size, 0.8f);
            }
            else
            {
                TriggerHudAnimation(false);
            }
        }

        /// <summary>
        /// Starts HUD floating text animation for the reward
        /// </summary>
        /// <param name="skipAnimation">Removes particle animation and immediately triggers HUD floating text display</param>
        public void TriggerHudAnimation(bool skipAnimation)
        {
            if (triggered)
            {
                return;
            }

            // Set first, so an unknown resource type still ends triggered at full scale and Ready
            // returns true, though nothing is dequeued.
            triggered = true;
            size = 1.0f;
            transform.localScale = Vector3.one;

            TriggerParticle.Effects effect;
            PlayerDataStat stat;

            switch (type)
            {
                case ResourceType.Cash:
                    effect = TriggerParticle.Effects.CashGain;
                    stat = PlayerDataStat.Cash;
                    break;
                case ResourceType.Fame:
                    effect = TriggerParticle.Effects.FameGain;
                    stat = PlayerDataStat.Fame;
                    break;
                case ResourceType.Gems:
                    effect = TriggerParticle.Effects.GemsGain;
                    stat = PlayerDataStat.Gems;
                    break;
                default:
                    return;
            }

            if (!skipAnimation)
            {
                Vector3 worldPos = ParticleEffectOrigin.position;
                EventManager.Instance.Trigger(new TriggerParticle(effect, worldPos));
            }
            
            PresentationManager.Instance.Dequeue(stat);
        }

        public void Display()
        {
            display = true;
        }

        public bool Ready()
        {
            // Also true for hidden rewards, so callers never wait on a reward that will not
            // animate.
            return gameObject.activeSelf == false || (triggered && size == 1.0f);
        }
    }
}
