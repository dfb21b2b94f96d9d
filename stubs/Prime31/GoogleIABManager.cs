// Stand-in for Prime31's Google IAB plugin (Prime31): the events through which the billing service answers. A hidden
// object raises them on the main thread in the frame after the call, as the plugin does, so that a listener added
// right after the call (AndroidStore subscribes after GoogleIAB.init) hears the answer.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GoogleIABManager : MonoBehaviour
	{
		static GoogleIABManager instance;
		readonly Queue<Action> pending = new Queue<Action>();

		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		/// <summary>For tests only: raises purchaseSucceededEvent for the test's own purchase, at once. Nothing in the
		/// game or the stand-ins calls it; the billing stand-in itself never makes a purchase succeed.</summary>
		public static void RaisePurchaseSucceededForTest(GooglePurchase purchase)
		{
			Action<GooglePurchase> handler = purchaseSucceededEvent;
			if (handler != null)
			{
				handler(purchase);
			}
		}

		internal static void Post(Action raise)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("GoogleIABManager");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<GoogleIABManager>();
			}
			instance.pending.Enqueue(raise);
		}

		void Update()
		{
			for (int count = pending.Count; count > 0; count--)
			{
				pending.Dequeue()();
			}
		}

		internal static void RaiseBillingSupported()
		{
			Action handler = billingSupportedEvent;
			if (handler != null)
			{
				handler();
			}
		}

		internal static void RaiseQueryInventorySucceeded()
		{
			Action<List<GooglePurchase>, List<GoogleSkuInfo>> handler = queryInventorySucceededEvent;
			if (handler != null)
			{
				handler(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
			}
		}

		internal static void RaisePurchaseFailed(string error, int response)
		{
			Action<string, int> handler = purchaseFailedEvent;
			if (handler != null)
			{
				handler(error, response);
			}
		}

		internal static void RaiseConsumePurchaseFailed(string error)
		{
			Action<string> handler = consumePurchaseFailedEvent;
			if (handler != null)
			{
				handler(error);
			}
		}
	}
}
