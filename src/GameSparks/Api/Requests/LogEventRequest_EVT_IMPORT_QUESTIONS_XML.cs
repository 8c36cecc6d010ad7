/*
 * Sends EVT_IMPORT_QUESTIONS_XML with one attribute, language, set through a setter that returns
 * the request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_IMPORT_QUESTIONS_XML

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_IMPORT_QUESTIONS_XML : LogEventRequest {

		public LogEventRequest_EVT_IMPORT_QUESTIONS_XML() {
			SetEventKey ("EVT_IMPORT_QUESTIONS_XML");
		}

		public LogEventRequest_EVT_IMPORT_QUESTIONS_XML Set_language(string value) {
			SetEventAttribute ("language", value);
			return this;
		}
	}
}
