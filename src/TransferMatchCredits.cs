using UnityEngine;

/// <summary>
/// Offered when no match credit is left: turns gems into one match credit at the menu's price.
/// </summary>
public class TransferMatchCredits : MonoBehaviour {

	public delegate void MatchCreditsTRansferedHandler();
	public event MatchCreditsTRansferedHandler OnMatchCreditsTransfered;

	public UILabel MessageLabel;

	private const long MATCH_CREDITS_GEM_PRICE = 2;

	void Start() {
		MessageLabel.text = string.Format(Localization.Get("TransferCredits_info"), MATCH_CREDITS_GEM_PRICE);
	}

	public void BtnTransfer() {
		if (CurrencyManager.Instance.Gems < MATCH_CREDITS_GEM_PRICE) {
			MessageLabel.text = Localization.Get("TransferCredits_not_enough_gems");
			return;
		}

		MainMenuV2.MatchCredits++;
		PlayerPrefs.SetInt(PrefKeys.MATCH_CREDITS, MainMenuV2.MatchCredits);
		CurrencyManager.Instance.UpdateGemsBalance(false, MATCH_CREDITS_GEM_PRICE);

		if (OnMatchCreditsTransfered != null) {
			OnMatchCreditsTransfered();
		}
		Destroy(gameObject);
	}

	public void BtnClose() {
		Destroy(gameObject);
	}
}
