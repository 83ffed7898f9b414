namespace com.weldezo.billing
{
	using UnityEngine;
	
	using System;
	using System.Collections;
	using System.Collections.Generic;
	
	/// <summary>
	/// Base of the game's billing controller: holds the items for sale and talks to the store
	/// (StoreStandIn). Every answer comes through OnBillingRequestReturn on a later frame. The store
	/// owns nothing and takes no payment, so purchases fail unless a test pays for them.
	/// </summary>
	public class BillingWrapper : MonoBehaviour
	{
		public delegate void BillingRequestReturn(BillingResponse p_response);
		public event BillingRequestReturn OnBillingRequestReturn;
		
		/// <summary>
		/// Items by store id. Unknown or null ids read as null instead of throwing.
		/// </summary>
		public class ItemTable : Dictionary<string, BillingItem>
		{
			public new BillingItem this[string p_storeId]
			{
				get
				{
					BillingItem item;
					return (p_storeId != null && TryGetValue(p_storeId, out item)) ? item : null;
				}
				set { base[p_storeId] = value; }
			}
		}
		
		private const string RESTORED_IOS_KEY = "_billingRestoredIOS";
		
		public string iOSStoreIdPrefix = string.Empty;
		public string androidStoreIdPrefix = string.Empty;
		/// <summary>
		/// Kept for the controller's settings only: the store has no bypass, so it changes nothing.
		/// </summary>
		public bool cheatBilling;
		public bool isAllowToRestoreIOSPurchased;
		public bool isPurchasingItem;
		
		public ItemTable billingItems = new ItemTable();
		
		public bool isRestoringItem {get; protected set;}
		public string currentPurchaseStoreId {get; protected set;}
		
		public bool isInternetReachable
		{
			get { return Application.internetReachability != NetworkReachability.NotReachable; }
		}
		
		protected string licenseKey;
		protected bool usingAmazonIAP;
		private int orderCount;
		
		/// <summary>
		/// Keeps the key and store choice, then reports the owned items (INVENTORY) on a later
		/// frame. No key is checked or made here; each call queries the store again.
		/// </summary>
		public virtual void Initialise(string p_key, bool p_usingAmazonIAP)
		{
			licenseKey = p_key;
			usingAmazonIAP = p_usingAmazonIAP;
			StartCoroutine(QueryInventory());
		}
		
		public void CallDispose()
		{
			StopAllCoroutines();
			OnBillingRequestReturn = null;
			billingItems.Clear();
		}
		
		public void AddBillingItem(BillingItem p_item)
		{
			p_item.storeId = AddStoreIdPrefix(p_item.storeId);
			billingItems[p_item.storeId] = p_item;
		}
		
		/// <summary>
		/// Adds the platform's prefix, e.g. "gb_" + "ticket_4" on iOS.
		/// </summary>
		public string AddStoreIdPrefix(string p_storeId)
		{
			return ((Application.platform == RuntimePlatform.IPhonePlayer) ? iOSStoreIdPrefix : androidStoreIdPrefix) + p_storeId;
		}
		
		/// <summary>
		/// Starts buying p_storeId (with or without its prefix). Returns false when another purchase
		/// is running. The PURCHASE answer follows on a later frame: an error for an unknown item or
		/// an unpaid purchase, otherwise OnPurchaseSucceededEvent.
		/// </summary>
		public virtual bool PurchaseItem(string p_storeId)
		{
			if (isPurchasingItem)
			{
				Log("Purchase refused, busy with " + currentPurchaseStoreId);
				return false;
			}
			
			BillingItem item = billingItems[p_storeId];
			if (item == null)
				item = billingItems[AddStoreIdPrefix(p_storeId)];
			
			isPurchasingItem = true;
			currentPurchaseStoreId = (item != null) ? item.storeId : p_storeId;
			StartCoroutine(ProcessPurchase(item));
			return true;
		}
		
		/// <summary>
		/// Restores the permanent items the store says are owned, each as a PURCHASE answer while
		/// isRestoringItem is set. With nothing owned a PURCHASE error says so.
		/// </summary>
		public bool RestoreAllPurchasedForNewIOSDevice()
		{
			if (!isAllowToRestoreIOSPurchased || isRestoringItem)
				return false;
			
			isRestoringItem = true;
			StartCoroutine(ProcessRestore());
			return true;
		}
		
		public bool IsRestoredIOSTransactions()
		{
			return PlayerPrefs.GetInt(RESTORED_IOS_KEY, 0) == 1;
		}
		
		protected virtual void OnPurchaseSucceededEvent(GooglePurchase p_purchase)
		{
			OnPurchaseSucceeded(p_purchase.productId);
		}
		
		protected virtual void OnPurchaseSucceededEvent(AmazonReceipt p_purchase)
		{
			OnPurchaseSucceeded(p_purchase.sku);
		}
		
		protected virtual void Log(string p_data)
		{
			Debug.Log("Billing: " + p_data);
		}
		
		private IEnumerator QueryInventory()
		{
			yield return null;
			
			BillingResponse response = new BillingResponse();
			response.action = BillingAction.INVENTORY;
			response.purchasedIds = StoreStandIn.GetOwnedItems();
			Dispatch(response);
		}
		
		private IEnumerator ProcessPurchase(BillingItem p_item)
		{
			yield return null;
			
			if (p_item == null)
			{
				isPurchasingItem = false;
				DispatchPurchaseError(currentPurchaseStoreId, "Cannot find the item to purchase.");
			}
			else if (!StoreStandIn.Pay(p_item.storeId))
			{
				isPurchasingItem = false;
				DispatchPurchaseError(p_item.storeId, "The purchase was not completed. You have not been charged.");
			}
			else
			{
				GooglePurchase purchase = new GooglePurchase();
				purchase.productId = p_item.storeId;
				purchase.orderId = "order." + (++orderCount) + "." + p_item.storeId;
				purchase.signature = string.Empty;
				OnPurchaseSucceededEvent(purchase);
			}
		}
		
		private IEnumerator ProcessRestore()
		{
			yield return null;
			
			int restored = 0;
			foreach (string storeId in StoreStandIn.GetOwnedItems())
			{
				BillingItem item = billingItems[storeId];
				if (item != null && item.isPernament)
				{
					OnPurchaseSucceeded(storeId);
					restored++;
				}
			}
			if (restored == 0)
			{
				DispatchPurchaseError(string.Empty, "No previously purchased items to restore.");
			}
			
			PlayerPrefs.SetInt(RESTORED_IOS_KEY, 1);
			PlayerPrefs.Save();
			isRestoringItem = false;
		}
		
		private void OnPurchaseSucceeded(string p_storeId)
		{
			isPurchasingItem = false;
			
			BillingResponse response = new BillingResponse();
			response.action = BillingAction.PURCHASE;
			response.storeId = p_storeId;
			response.purchaseState = BillingPurchaseItemResponseState.SUCCESS;
			response.purchasedIds.Add(p_storeId);
			Dispatch(response);
		}
		
		private void DispatchPurchaseError(string p_storeId, string p_message)
		{
			BillingResponse response = new BillingResponse();
			response.action = BillingAction.PURCHASE;
			response.error = true;
			response.storeId = p_storeId;
			response.purchaseState = BillingPurchaseItemResponseState.PURCHASE_ERROR;
			response.errorMessage = p_message;
			Dispatch(response);
		}
		
		private void Dispatch(BillingResponse p_response)
		{
			Log(p_response.action + (p_response.error ? " error: " + p_response.errorMessage : " ok") + " (" + p_response.storeId + ")");
			if (OnBillingRequestReturn != null)
			{
				OnBillingRequestReturn(p_response);
			}
		}
	}
}
