/*
 * Defines event payloads for the game's event system: each class passes its constant Name to
 * EventBase and carries the fields its subscribers read. Most are plain records filled once in a
 * constructor. TriggerParticle and TriggerSound also define the enums that pick an effect or
 * sound, and OnboardingEvent fills one of three value fields depending on the constructor used.
 */
using System;
using UnityEngine;
using Foundation.Events;
using Backend.Requests;
using Fashionista.Collections;
using Fashionista.Game.Showcase;
using Fashionista.Helpers;
using Fashionista.Metrics;
using Fashionista.Offer;
using Fashionista.Onboarding;
using UnityEngine.SocialPlatforms;

namespace Fashionista.Events
{
    /// <summary>
    /// Carries both error kinds side by side; nothing marks which one applies.
    /// </summary>
    public class ErrorDisplayed : EventBase
    {
        public const string Name = "ErrorDisplayed";

        public BackendError BackendError;
        public RequestError RequestError;

        public ErrorDisplayed(BackendError backendError, RequestError requestError) : base(Name)
        {
            this.BackendError = backendError;
            this.RequestError = requestError;
        }
    }    
    
    public class LimitedOfferReport : EventBase
    {
        public const string Name = "LimitedOfferReport";

        public LimitedOfferStatus Status;
        
        public LimitedOfferReport(LimitedOfferStatus status) : base(Name)
        {
            this.Status = status;
        }
    }
    
    public class RevenueAvailable : EventBase
    {
        public const string Name = "RevenueAvailable";

        public RevenueAvailable() : base(Name)
        {
        }
    }
    
    public class TriggerParticle : EventBase
    {
        public const string Name = "TriggerParticle";

        /// <summary>
        /// Enum members are numbered by declaration order, so inserting one renumbers all later
        /// members and changes any value stored as a number.
        /// </summary>
        public enum Effects
        {
            CashGain,
            GemsGain,
            EnergyGain,
            FansGain,
            CashLoss,
            GemsLoss,
            EnergyLoss,
            LevelUp,
            FameGain,
            CashLow,
            GemsLow,
        }

        public Effects EffectType;
        /// <summary>
        /// Stays Vector3.zero with the one-argument constructor, so subscribers cannot tell an
        /// unset position from the origin.
        /// </summary>
        public Vector3 Position = Vector3.zero;

        public TriggerParticle(Effects effectType) : base(Name)
        {
            this.EffectType = effectType;
        }

        public TriggerParticle(Effects effectType, Vector3 position) : base(Name)
        {
            this.EffectType = effectType;
            this.Position = position;
        }

    }  

    public class TriggerSound : EventBase
    {
        public const string Name = "TriggerSound";

        /// <summary>
        /// NY4 to NY6 and NYXD3 come after the other members rather than beside NY1 to NYXD2;
        /// members are numbered by position, so moving them would change their numbers.
        /// </summary>
        public enum SoundEvent
        {
            GetCash,
            GetGems,
            GetEnergy,
            GetFans,
            SpendCash,
            SpendGems,
            EnergyLoss,
            LevelUp,
            LaunchCollection,
            SubmitEvent,
            Basic,
            NY1,
            NY2,
            NY3,
            NYXD1,
            NYXD2,
            Home,
            Studio,
            Event,
            ErrorBeep,
            Pop,
            EventPoor,
            EventGood,
            EventGreat,
            EventSuper,
            EventPerfect,
            GetLushie,
            SpendLushie,
            StoreDoor,
            Airport,
            City,
            Agency,
            UnlockLook,
            SwitchLook,
            FeedLike,
            FeedDislike,
            OpenMenu,
            Swipe,
            NY4,
            NY5,
            NY6,
            NYXD3,
        }

        public SoundEvent SoundEventType;

        public TriggerSound(SoundEvent soundEventType) : base(Name)
        {
            this.SoundEventType = soundEventType;
        }

    }

    public class TriggerOnboarding : EventBase
    {
        public const string Name = "TriggerOnboarding";

        public string NodeId;
        public bool Active;

        /// <summary>
        /// Parameter nodeid is stored as NodeId together with the Active flag.
        /// </summary>
        public TriggerOnboarding(string nodeid, bool active) : base(Name)
        {
            this.NodeId = nodeid;
            this.Active = active;
        }
    }

    public class StoreUnlocked : EventBase
    {
        public const string Name = "StoreUnlocked";

        public StoreUnlocked() : base(Name)
        {
        }
    }
    
    public class WidgetDestruction : EventBase
    {
        public const string Name = "WidgetDestruction";

        public string WidgetName;
        public string StateToDestroyIn;

        /// <summary>
        /// Both strings are only carried; matching them against widgets and states is left to
        /// subscribers.
        /// </summary>
        public WidgetDestruction(string widgetName, string stateToDestroyIn) : base(Name)
        {
            WidgetName = widgetName;
            StateToDestroyIn = stateToDestroyIn;
        }
    }
    
    public class LimitedOfferChanged : EventBase
    {
        public const string Name = "LimitedOfferChanged";

        public LimitedOffer Offer;

        public LimitedOfferChanged(LimitedOffer offer) : base(Name)
        {
            Offer = offer;
        }
    }    
    
    public class FirstTimeOfferChanged : EventBase
    {
        public const string Name = "FirstTimeOfferChanged";

        public FirstTimeOffer Offer;

        public FirstTimeOfferChanged(FirstTimeOffer offer) : base(Name)
        {
            Offer = offer;
        }
    } 

    public class SpendingMetric : EventBase
    {
        public const string Name = "SpendingMetric";

        public Spending SpendingType;
        public long Amount;
        
        /// <summary>
        /// Amount is 0 when only the spending type is given.
        /// </summary>
        public SpendingMetric(Spending spending, long amount = 0 ) : base(Name)
        {
            SpendingType = spending;
            Amount = amount;
        }

    }

    public class ItemDatabaseUpdated : EventBase
    {
        /// <summary>
        /// The event name is "ItemsDatabaseUpdated", plural unlike the class name, so subscribers
        /// must use this constant rather than the class name.
        /// </summary>
        public const string Name = "ItemsDatabaseUpdated";

        public ItemDatabaseUpdated() : base(Name)
        {
        }

    }

    public class OnboardingEvent : EventBase
    {
        public const string Name = "OnboardingEvent";

        public NodeConditionType Type;
        public bool BoolValue;
        public int EnumValue;
        public string StringValue;

        /// <summary>
        /// Each overload sets only its own value field; the other two keep false, 0 or null, so
        /// subscribers must choose the field from Type. The int overload fills EnumValue.
        /// </summary>
        public OnboardingEvent(NodeConditionType type, string value) : base(Name)
        {
            this.Type = type;
            this.StringValue = value;
        }

        public OnboardingEvent(NodeConditionType type, bool value) : base(Name)
        {
            this.Type = type;
            this.BoolValue = value;
        }

        public OnboardingEvent(NodeConditionType type, int value) : base(Name)
        {
            this.Type = type;
            this.EnumValue = value;
        }
    }

}
