/*
 * Rewards list. Each opening rebuilds one NodeRewardItem per RewardManager item under the scroll
 * content, sorted by SortRewardItems. It puts the first node's three buttons in initialSelectables
 * and clears isNewRewardAvailable. Later refreshes reuse the existing nodes by calling
 * SetRewardItem again with each node's own item. The purchase event is subscribed on open and
 * removed on close, and a purchase refreshes the list one second later.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class MenuReward : Menu
{
	// prefabs
	public NodeRewardItem prefabNodeRewardItem;
	
	// components
	public GameEngineScrollView scrollView;
	public ScrollRect scrollRect;
	
	// menus
	public Menu menuGameModeSelect;
	
	// menu manager
	private MenuManager menuManager;
	
	public override void Awake()
	{
		base.Awake();
		
		menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
	}
	
	/// <summary>
	/// Orders locked items before unlocked ones, then active before inactive, then activatable
	/// before not; items equal on all three compare as 0. List.Sort is not stable, so tied items
	/// may come out in any order.
	/// </summary>
	public int SortRewardItems(RewardItem item1, RewardItem item2) 
	{
		if(item1.unlocked == false && item2.unlocked == true)
		{
			return -1;
		}
		else if(item1.unlocked == true && item2.unlocked == false)
		{
			return 1;
		}

		if(item1.active == true && item2.active == false)
		{
			return -1;
		}
		else if(item1.active == false && item2.active == true)
		{
			return 1;
		}
		
		if(item1.rewardIsActivatable == true && item2.rewardIsActivatable == false)
		{
			return -1;
		}
		else if(item1.rewardIsActivatable == false && item2.rewardIsActivatable == true)
		{
			return 1;
		}
		
		return 0;
	}

	public override void OnMenuOpen()
	{
		// The flag goes into the plist here; this class writes storage only in OnBackClicked.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("HasVisitedRewardsMenu", true);

		base.OnMenuOpen();

		// Old nodes are destroyed first so that repeated openings do not stack duplicates.
		GameEngineMisc.DestroyChildGameObjects(scrollRect.content.transform, true, true, true);

		List<RewardItem> rewardItems = GameEngineSingleton<RewardManager>.Instance.rewardItems;
		rewardItems.Sort(SortRewardItems);
		
		// for each item
		bool firstItem = true;
		foreach(RewardItem rewardItem in rewardItems)
		{
			// create item object
			NodeRewardItem nodeRewardItem = Instantiate(prefabNodeRewardItem.gameObject, Vector3.zero, Quaternion.identity).GetComponent<NodeRewardItem>();
			nodeRewardItem.rewardMenu = this;
			// Passing false keeps the prefab's local layout under the content transform.
			nodeRewardItem.transform.SetParent(scrollRect.content.transform, false);
			nodeRewardItem.SetRewardItem(rewardItem);
			
			// set focus on first button
			if(firstItem)
			{
				initialSelectables = new List<Selectable>();
				initialSelectables.Add(nodeRewardItem.buttonWatchVideo);
				initialSelectables.Add(nodeRewardItem.buttonRewardOnOffState);
				initialSelectables.Add(nodeRewardItem.buttonForFocusNavigation);
				
				firstItem = false;
			}
		}
		
		// reward menu viewd
		GameEngineSingleton<RewardManager>.Instance.isNewRewardAvailable = false;
		
		GameEngineInAppPurchase.productPurchasedEvent += OnProductPurchased;
	}
	
	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
		
		// scroll view up
		scrollView.verticalNormalizedPosition = 1;
	}
	
	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		
		menuManager.ShowMenu(menuGameModeSelect, true);
	}
	
	public void Simulate(int type)
	{
		// reset
		if(type == -1)
		{
			// Type -1 resets everything: each RewardConditionType name is used as a plist key and
			// set to 0, and each item is locked, deactivated and its video count cleared. Any
			// other value is cast to RewardConditionType and counted once through
			// AccountForReward.
			string[] names = Enum.GetNames(typeof(RewardConditionType));
			foreach(String key in names)
			{
				GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(key, 0);
			}

			foreach(RewardItem rewardItem in GameEngineSingleton<RewardManager>.Instance.rewardItems)
			{
				rewardItem.unlocked = false;
				rewardItem.active = false;
				rewardItem.videosWatched = 0;
			}
		}
		else
		{
			RewardConditionType rewardConditionType = (RewardConditionType)type;
			
			GameEngineSingleton<RewardManager>.Instance.AccountForReward(rewardConditionType);
		}

		// for each item
		foreach(Transform node in scrollRect.content.transform)
		{
			// get reward item node object
			NodeRewardItem nodeRewardItem = node.GetComponent<NodeRewardItem>();

			// set state
			nodeRewardItem.SetRewardItem(nodeRewardItem.rewardItem);
		}
	}
	
	public void UpdateItemActiveState(RewardItem item)
	{
		// for each item
		foreach(Transform node in scrollRect.content.transform)
		{
			// get reward item node object
			NodeRewardItem nodeRewardItem = node.GetComponent<NodeRewardItem>();

			// Nodes are matched to the item by reference.
			if(nodeRewardItem.rewardItem == item)
			{
				// set active state
				nodeRewardItem.UpdateActiveState();
			}
		}
	}

	public override void OnMenuClose()
	{
		base.OnMenuClose();
		
		GameEngineInAppPurchase.productPurchasedEvent -= OnProductPurchased;
	}

	public void UpdateItems()
	{
		// for each item
		foreach(Transform node in scrollRect.content.transform)
		{
			// get reward item node object
			NodeRewardItem nodeRewardItem = node.GetComponent<NodeRewardItem>();

			// set state
			nodeRewardItem.SetRewardItem(nodeRewardItem.rewardItem);
		}
	}
	
	public void OnProductPurchased(string productId)
	{
		// Invoke calls UpdateItems by name after one second, so renaming that method stops the
		// refresh.
		Invoke("UpdateItems", 1);
	}
}
