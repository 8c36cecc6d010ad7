/*
 * An EVT_GUESS_LETTER event with otherPlayerId and guessedLetter, both strings; the setters return
 * the request for chaining.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_GUESS_LETTER

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_GUESS_LETTER : LogEventRequest {

		public LogEventRequest_EVT_GUESS_LETTER() {
			SetEventKey ("EVT_GUESS_LETTER");
		}

		public LogEventRequest_EVT_GUESS_LETTER Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}

		/// <summary>
		/// The letter travels as a plain string under guessedLetter, unlike
		/// EVT_GUESS_ANSWER_LETTER's attribute name.
		/// </summary>
		public LogEventRequest_EVT_GUESS_LETTER Set_guessedLetter(string value) {
			SetEventAttribute ("guessedLetter", value);
			return this;
		}
	}
}
