/*
 * One shop grid entry. It holds an item id and price, shows a not-available overlay and a remove
 * overlay, and raises selected or removed events from its buttons. Selection fires only while
 * IsAvailable is true. Start uses the id's string form as the sprite name, so ItemId must be set
 * before the entry's first frame.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour {

	public Transform RemoveSprite;
	public Transform NotAvailableSprite;

	[HideInInspector]
	private int m_itemId;

	public UIButton BtnSelect;

	private bool m_isAvailable;

	[HideInInspector]
	public long ItemPrice;

	/// <summary>
	/// ShopManager uses this constructor to build catalog entries that are never placed on a
	/// GameObject.
	/// </summary>
	public ShopItem(int id, long price){
		this.ItemId = id;
		this.ItemPrice = price;
	}

	public delegate void ShopItemSelectedHandler(ShopItem sender);
	public event ShopItemSelectedHandler OnShopItemSelected;

	public delegate void ShopItemRemovedHandler(ShopItem sender);
	public event ShopItemRemovedHandler OnShopItemRemoved;

	public int ItemId{
		get{return m_itemId;}
		set{ m_itemId = value;}
	}

	public bool IsAvailable{
		get{ return m_isAvailable;}
		set{ 
			m_isAvailable = value;
			if (!m_isAvailable) {
				NotAvailableSprite.gameObject.SetActive (true);
			} else {
				NotAvailableSprite.gameObject.SetActive (false);
			}

		}
	}

	/// <summary>
	/// Write-only: true shows the remove overlay and enables BtnSelect, and false hides the overlay
	/// and disables the button.
	/// </summary>
	public bool ToggleRemove{
		set{ 
			RemoveSprite.gameObject.SetActive (value);
			BtnSelect.isEnabled = value;
		}
	}

	// Use this for initialization
	void Start () {

		//set the icon to the itemid
		UISprite spr = this.gameObject.GetComponent<UISprite> ();
		spr.spriteName = m_itemId.ToString ();

		//set the button state to the itemid
		UIButton btn = this.gameObject.GetComponent<UIButton> ();
		btn.normalSprite = m_itemId.ToString ();
		btn.hoverSprite = m_itemId.ToString ();
	}

	public void BtnRemoveItem(){
		if (OnShopItemRemoved != null)
			OnShopItemRemoved (this);	
	}

	public void BtnSelectItem(){
		// m_isAvailable starts false, so nothing fires until IsAvailable is set true.
		if (OnShopItemSelected != null && m_isAvailable)
			OnShopItemSelected (this);
	}
}
