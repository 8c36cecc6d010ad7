using UnityEngine;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Core;

/// <summary>
/// Plain singleton over the player's coins and gems. The balances live on the backend under the
/// CURRENCIES path of the player info, saved like ShopManager's items; Gems is the cached value.
/// </summary>
public sealed class CurrencyManager {
	public delegate void PlayerCurrenciesReceivedHandler(long coins, long gems);
	public event PlayerCurrenciesReceivedHandler OnCurrenciesReceived;

	public delegate void OtherPlayerCurrenciesReceivedHandler(long coins, long gems);
	public event OtherPlayerCurrenciesReceivedHandler OnOtherPlayerCurrenciesReceived;

	private static readonly CurrencyManager instance = new CurrencyManager();

	private const string PATH = "CURRENCIES";

	private long m_coins;
	private long m_gems;

	static CurrencyManager() {}

	private CurrencyManager() {
	}

	public static CurrencyManager Instance {
		get {
			return instance;
		}
	}

	public long Gems {
		get {
			return m_gems;
		}
	}

	/// <summary>
	/// Reads this player's balances, caches them and raises OnCurrenciesReceived.
	/// </summary>
	public void RequestAccountCurrencies() {
		new LogEventRequest_QUERY_PLAYER_INFO().Set_player_id(GameSparksLoginManager.userId).Set_PATH(PATH).Send((response) => {
			if (response.HasErrors) {
				Debug.Log("Error Querrying Currencies:" + response.Errors.JSON);
				return;
			}
			GSData currencies = readCurrencies(response.ScriptData);
			m_coins = currencies == null ? 0 : currencies.GetLong("coins").Value;
			m_gems = currencies == null ? 0 : currencies.GetLong("gems").Value;
			if (OnCurrenciesReceived != null) {
				OnCurrenciesReceived(m_coins, m_gems);
			}
		});
	}

	/// <summary>
	/// Reads another player's balances and raises OnOtherPlayerCurrenciesReceived; the cache is
	/// left alone.
	/// </summary>
	public void RequestOtherPlayerCurrencies(string playerId) {
		new LogEventRequest_QUERY_PLAYER_INFO().Set_player_id(playerId).Set_PATH(PATH).Send((response) => {
			if (response.HasErrors) {
				Debug.Log("Error Querrying Currencies:" + response.Errors.JSON);
				return;
			}
			GSData currencies = readCurrencies(response.ScriptData);
			if (OnOtherPlayerCurrenciesReceived != null) {
				OnOtherPlayerCurrenciesReceived(currencies == null ? 0 : currencies.GetLong("coins").Value, currencies == null ? 0 : currencies.GetLong("gems").Value);
			}
		});
	}

	public void UpdateCoinsBalance(bool add, long amount) {
		m_coins += add ? amount : -amount;
		saveCurrencies();
	}

	public void UpdateGemsBalance(bool add, long amount) {
		m_gems += add ? amount : -amount;
		saveCurrencies();
	}

	/// <summary>
	/// The first entry of "data" holds the path when the player has saved it; none means nothing
	/// was saved yet, read as zero.
	/// </summary>
	private GSData readCurrencies(GSData scriptData) {
		List<GSData> resData = scriptData.GetGSDataList("data");
		return resData.Count == 0 ? null : resData[0].GetGSData(PATH);
	}

	/// <summary>
	/// The cache is already changed; OnCurrenciesReceived follows the save's answer, a later frame.
	/// </summary>
	private void saveCurrencies() {
		GSData data = new GSData(new Dictionary<string, object> {
			{"coins", m_coins},
			{"gems", m_gems}
		});

		new LogEventRequest_EVT_UPDATE_PLAYER_INFO().Set_PATH(PATH).Set_VAL(data).Send((response) => {
			if (response.HasErrors) {
				Debug.Log("Error Update Currencies:" + response.Errors.JSON);
				return;
			}
			if (OnCurrenciesReceived != null) {
				OnCurrenciesReceived(m_coins, m_gems);
			}
		});
	}
}
