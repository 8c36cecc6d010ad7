/*
 * An EVT_GUESS_ANSWER_LETTER event naming the other player and the guessed letter; each setter
 * returns the request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_GUESS_ANSWER_LETTER

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_GUESS_ANSWER_LETTER : LogEventRequest {

		public LogEventRequest_EVT_GUESS_ANSWER_LETTER() {
			SetEventKey ("EVT_GUESS_ANSWER_LETTER");
		}

		public LogEventRequest_EVT_GUESS_ANSWER_LETTER Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}

		/// <summary>
		/// The attribute is named guessedAnswerLetter, unlike guessedLetter in EVT_GUESS_LETTER, so
		/// the two cannot be swapped.
		/// </summary>
		public LogEventRequest_EVT_GUESS_ANSWER_LETTER Set_guessedAnswerLetter(string value) {
			SetEventAttribute ("guessedAnswerLetter", value);
			return this;
		}
	}
}
