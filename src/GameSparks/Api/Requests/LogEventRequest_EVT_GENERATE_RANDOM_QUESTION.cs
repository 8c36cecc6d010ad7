/*
 * An EVT_GENERATE_RANDOM_QUESTION event with four string attributes: language, categoryName,
 * userId1 and userId2. Each setter writes its own attribute name and returns the request, so the
 * calls chain before Send.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_GENERATE_RANDOM_QUESTION

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_GENERATE_RANDOM_QUESTION : LogEventRequest {

		public LogEventRequest_EVT_GENERATE_RANDOM_QUESTION() {
			SetEventKey ("EVT_GENERATE_RANDOM_QUESTION");
		}

		public LogEventRequest_EVT_GENERATE_RANDOM_QUESTION Set_language(string value) {
			SetEventAttribute ("language", value);
			return this;
		}

		public LogEventRequest_EVT_GENERATE_RANDOM_QUESTION Set_categoryName(string value) {
			SetEventAttribute ("categoryName", value);
			return this;
		}

		/// <summary>
		/// userId1 and userId2 are two separate attributes, sent just as given; the request itself
		/// ties neither one to a side.
		/// </summary>
		public LogEventRequest_EVT_GENERATE_RANDOM_QUESTION Set_userId1(string value) {
			SetEventAttribute ("userId1", value);
			return this;
		}

		public LogEventRequest_EVT_GENERATE_RANDOM_QUESTION Set_userId2(string value) {
			SetEventAttribute ("userId2", value);
			return this;
		}
	}
}
