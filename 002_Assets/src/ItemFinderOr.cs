/*
 * Filters an item array with OR logic, keeping each item that any added rule accepts, with rules
 * tried in the order they were added.
 */
using System;
using System.Collections.Generic;

public class ItemFinderOr : ItemFinder {
	private List<ItemFindRule> m_item_find_rules = new List<ItemFindRule>();

	protected ItemFindRule[] item_find_rules{
		get{
			return m_item_find_rules.ToArray();
		}
	}

	public void AddItemFindRule(ItemFindRule item_find_rule) {
		m_item_find_rules.Add(item_find_rule);
	}

	/// <summary>
	/// With no rules added every item is dropped; checking an item stops at the first rule that
	/// passes.
	/// </summary>
	public FullItemInfo[] FindItems(FullItemInfo[] items) {
		return Array.FindAll(items, delegate(FullItemInfo item){
			foreach (ItemFindRule item_find_rule in m_item_find_rules) {
				if (item_find_rule.IsOK(item)) {
					return true;
				}
			}
			return false;
		});
	}
}
