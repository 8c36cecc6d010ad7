/*
 * Writes a value under a player-info path: CurrencyManager.saveCurrencies sends PATH "CURRENCIES"
 * and VAL holding coins and gems.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_UPDATE_PLAYER_INFO

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_UPDATE_PLAYER_INFO : LogEventRequest {

		public LogEventRequest_EVT_UPDATE_PLAYER_INFO() {
			SetEventKey ("EVT_UPDATE_PLAYER_INFO");
		}

		public LogEventRequest_EVT_UPDATE_PLAYER_INFO Set_PATH(string value) {
			SetEventAttribute ("PATH", value);
			return this;
		}

		/// <summary>
		/// VAL is a GSData, so the whole object under PATH goes as one attribute.
		/// </summary>
		public LogEventRequest_EVT_UPDATE_PLAYER_INFO Set_VAL(GSData value) {
			SetEventAttribute ("VAL", value);
			return this;
		}
	}
}
