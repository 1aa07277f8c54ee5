/*
 * An item definition set up in the inspector. Its counts are stored in the ItemDrawer it is bound
 * to, so Init must run before Amount or AbsoluteAmount. The implicit int conversion returns the
 * current amount.
 */
using System;
using UnityEngine;

[Serializable]
public class Item {
  /// <summary>
  /// Index into the drawer's arrays, assigned by ItemDrawer.Init and not saved.
  /// </summary>
  [NonSerialized]
  [HideInInspector]
  public int internalId;

  public string id;
  public string name;
  public string desc;

  public Sprite sprite;

  private ItemDrawer drawer;

  public void Init(ItemDrawer itemDrawer) {
    this.drawer = itemDrawer;
  }

  public int Amount {
    get {
      return drawer.GetAmount(this);
    }
    set {
      drawer.SetAmount(this, value);
    }
  }

  public int AbsoluteAmount {
    get {
      return drawer.GetAbsoluteAmount(this);
    }
  }

  public static implicit operator int(Item item) {
    return item.Amount;
  }
}
