/*
 * Registers every public Item field of this component by reflection and gives each a sequential
 * internal index. That index points into parallel arrays of current amounts and lifetime-acquired
 * amounts. Snapshots store these as parallel lists keyed by each item's string id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemDrawer : MonoBehaviour {
  public Item diamond;
  public Item healPotion;
  public Item dragonFruit;

  private Item[] items;
  private int[] amounts;
  private int[] amountAbsolutes;

  private Dictionary<string, Item> idToItem = new Dictionary<string, Item>();

  public void Init() {
    // Reflection does not fix the field order, but internalId only has to be consistent within one
    // run, because snapshots match items by string id.
    var fields = typeof(ItemDrawer).GetFields();
    int count = 0;
    List<Item> allItems = new List<Item>();
    foreach (var field in fields) {
      if (field.FieldType == typeof(Item)) {
        Item item = (Item)field.GetValue(this);
        item.internalId = count++;
        allItems.Add(item);
        // If two items share an id, the later one replaces the earlier in this lookup.
        idToItem[item.id] = item;
        item.Init(this);
      }
    }
    items = allItems.ToArray();
    amounts = new int[items.Length];
    amountAbsolutes = new int[items.Length];
  }

  public void SetAmount(Item item, int amount) {
    // The absolute amount only grows by increases. Going from 3 to 5 adds 2, while going from 5 to
    // 1 adds nothing.
    int diff = amount - amounts[item.internalId];
    amounts[item.internalId] = amount;
    if (diff > 0) {
      amountAbsolutes[item.internalId] += diff;
    }
  }

  public int GetAmount(Item item) {
    return amounts[item.internalId];
  }

  public int GetAbsoluteAmount(Item item) {
    return amountAbsolutes[item.internalId];
  }

  public void ApplayState(GS_ItemDrawer state) {
    // Current amounts are reset, but lifetime amounts are kept. Saved ids with no matching item
    // are skipped, and items missing from the save end with a current amount of zero.
    this.amounts = new int[amounts.Length];
    if (state.itemIds != null) {
      // The three lists are read at the same index, so they must be equally long.
      for (int i = 0; i < state.itemIds.Count; ++i) {
        string id = state.itemIds[i];
        Item item = idToItem.GetValue(id, null);
        if (item != null) {
          this.amounts[item.internalId] = state.itemAmounts[i];
          this.amountAbsolutes[item.internalId] = state.itemAbsoluteAmounts[i];
        }
      }
    }
  }

  public GS_ItemDrawer GetState() {
    GS_ItemDrawer gs = new GS_ItemDrawer();
    for (int i = 0; i < items.Length; ++i) {
      Item item = items[i];
      gs.itemIds.Add(item.id);
      gs.itemAmounts.Add(amounts[item.internalId]);
      gs.itemAbsoluteAmounts.Add(amountAbsolutes[item.internalId]);
    }
    return gs;
  }
}

[Serializable]
public class GS_ItemDrawer {
  public List<string> itemIds = new List<string>();
  public List<int> itemAmounts = new List<int>();
  public List<int> itemAbsoluteAmounts = new List<int>();
}
