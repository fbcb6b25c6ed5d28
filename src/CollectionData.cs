/*
 * Holds collection groups and their items, which record how many of each thing the player has
 * gathered, up to a per-item maximum. A group and its items link both ways. Items get their
 * back-reference from SetupItems. An item that lacks one asks CommonData to set up every group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CollectionGroup
{
	public string name;

	public Sprite icon;

	public List<CollectionItem> items;

	public CollectionGroup()
	{
	}

	/// <summary>
	/// Linear search. Returns the first item whose name matches exactly, or null.
	/// </summary>
	public CollectionItem FindItem(string itemName)
	{
		foreach (CollectionItem item in this.items)
		{
			if (item.name != itemName)
			{
				continue;
			}
			return item;
		}
		return null;
	}

	/// <summary>
	/// Every item in this group with a matching name is incremented, not just the first.
	/// </summary>
	public void PickUpItem(string itemName)
	{
		foreach (CollectionItem item in this.items)
		{
			if (item.name != itemName)
			{
				continue;
			}
			item.AddItem();
		}
	}

	public void SetupItems()
	{
		foreach (CollectionItem item in this.items)
		{
			item.SetGroup(this);
		}
	}
}

[Serializable]
public class CollectionItem
{
	public string name;

	public string description;

	public Sprite icon;

	public Sprite iconInactive;

	public int count;

	public int maxCount;

	/// <summary>
	/// Not serialized, so it is null after loading until SetupItems runs.
	/// </summary>
	[NonSerialized]
	private CollectionGroup group;

	public int level = 1;

	public CollectionItem()
	{
	}

	/// <summary>
	/// Stops at maxCount; with maxCount 0 the count never grows.
	/// </summary>
	public void AddItem()
	{
		if (this.count < this.maxCount)
		{
			this.count++;
		}
	}

	/// <summary>
	/// Copies only the progress values; names, icons and level stay as they are.
	/// </summary>
	public void FillBy(CollectionItem source)
	{
		this.count = source.count;
		this.maxCount = source.maxCount;
	}

	/// <summary>
	/// Fills group lazily by linking every item in every collection. It stays null if this item is
	/// in no group.
	/// </summary>
	public CollectionGroup getGroup()
	{
		if (this.group != null)
		{
			return this.group;
		}
		Singleton<CommonData>.inst.SetupItemGroups();
		return this.group;
	}

	public void SetGroup(CollectionGroup gr)
	{
		this.group = gr;
	}
}
