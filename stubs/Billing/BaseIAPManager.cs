// Stand-in for the game's billing layer over the store plug-in: BaseIAPManager, a store that answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// No store is reached: nothing is purchased, and a purchase flow finishes unsuccessful. The flow
/// ends on the next frame, after the call that started it has returned. The manager lives on a
/// hidden GameObject made on first use, so a scene teardown that destroys every object also
/// forgets what was set purchased.
/// </summary>
public class BaseIAPManager : MonoBehaviour
{
	static BaseIAPManager instance;

	public event Action<UM_PurchaseResult> OnPurchaseFlowFinishedActionEventHandler;

	readonly HashSet<string> purchased = new HashSet<string>();
	readonly List<string> flows = new List<string>();

	public static BaseIAPManager Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("BaseIAPManager").AddComponent<BaseIAPManager>();
			return instance;
		}
	}

	public bool IsItemPurchased(string productId)
	{
		return purchased.Contains(productId);
	}

	/// <summary>Starts the purchase flow; it finishes on the next frame, successful only for an item set purchased.</summary>
	public void PurchaseItem(string productId)
	{
		flows.Add(productId);
	}

	/// <summary>
	/// For a test's own call only (the game never calls it): marks the item as purchased, as if
	/// the store had recorded a payment.
	/// </summary>
	public void SetItemPurchased(string productId)
	{
		purchased.Add(productId);
	}

	void Update()
	{
		if (flows.Count == 0) return;
		string[] finished = flows.ToArray();
		flows.Clear();
		foreach (string productId in finished)
		{
			UM_PurchaseResult result = new UM_PurchaseResult();
			result.isSuccess = purchased.Contains(productId);
			Debug.Log("[Store] purchase " + productId + (result.isSuccess ? " succeeded" : " failed"));
			if (OnPurchaseFlowFinishedActionEventHandler != null) OnPurchaseFlowFinishedActionEventHandler(result);
		}
	}
}
