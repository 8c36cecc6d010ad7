/*
 * Displays one store entry and reports taps on it. Assigning StoreItemModel fills the title and
 * price labels, Start uses SpriteId as the name of its sprite and button sprites, and
 * BtnSelectItem raises OnStoreItemSelected for whoever added the entry. SetIngameMode reads the
 * model, so it must be called after StoreItemModel has been assigned.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour {

	public UILabel TitleLabel;
	public UILabel PriceLabel;

	[Header("InGame Mode")]
	public Transform InGameContainer;
	public UILabel InGameAmountLabel;
	public UILabel InGameTitleLabel;

	private int m_spriteId;
	private StoreItemModel m_storeItemModel;

	public delegate void StoreItemSelectedHandler(StoreItem storeItem);
	public event StoreItemSelectedHandler OnStoreItemSelected;

	void Update () {
	}

	public int SpriteId {
		get {
			return m_spriteId;
		}
		set {
			m_spriteId = value;
		}
	}

	public StoreItemModel StoreItemModel {
		get {
			return m_storeItemModel;
		}
		set {
			m_storeItemModel = value;
			// Consumables show their award as the title, so an award of 100 shows 100; other items
			// show their name. The price reads as the price, a space, then the symbol.
			if (m_storeItemModel.IsConsumable) {
				TitleLabel.text = (m_storeItemModel.ConsumableAward).ToString();
			}
			else {
				TitleLabel.text = m_storeItemModel.Name;
			}
			PriceLabel.text = m_storeItemModel.Price + " " + m_storeItemModel.CurrencySymbol;
		}
	}

	void Start() {
		UISprite sprite = gameObject.GetComponent<UISprite>();
		sprite.spriteName = m_spriteId.ToString();

		UIButton btn = gameObject.GetComponent<UIButton>();
		btn.normalSprite = m_spriteId.ToString();
		btn.hoverSprite = m_spriteId.ToString();
	}

	public void BtnSelectItem() {
		if (OnStoreItemSelected != null) {
			OnStoreItemSelected(this);
		}
	}

	public void SetIngameMode() {
		InGameContainer.gameObject.SetActive(true);
		TitleLabel.gameObject.SetActive(false);
		PriceLabel.gameObject.SetActive(false);

		InGameTitleLabel.text = StoreItemModel.Name;
		InGameAmountLabel.text = StoreItemModel.ConsumableAward.ToString();
	}
}
