/*
 * Wraps MSG_USE_VOWEL script messages and forwards each one to the static Listener after the
 * registered factory builds it.
 */
using GameSparks.Core;

// Auto generated Handlers for AllMessages.MSG_USE_VOWEL

namespace GameSparks.Api.Messages {
	public class ScriptMessage_MSG_USE_VOWEL : ScriptMessage {
		/// <summary>
		/// Assigning with = replaces any earlier subscriber, while += keeps several callbacks on
		/// this one delegate.
		/// </summary>
		public static System.Action<ScriptMessage_MSG_USE_VOWEL> Listener;

static ScriptMessage_MSG_USE_VOWEL() {
	GSMessage.handlers.Add (".ScriptMessage_MSG_USE_VOWEL", Create);
}

public ScriptMessage_MSG_USE_VOWEL(GSData data) : base(data) {}

static ScriptMessage_MSG_USE_VOWEL Create(GSData data) {
	ScriptMessage_MSG_USE_VOWEL obj = new ScriptMessage_MSG_USE_VOWEL (data);
	return obj;
}

		public override void NotifyListeners() {
			if(ScriptMessage_MSG_USE_VOWEL.Listener != null) {
				ScriptMessage_MSG_USE_VOWEL.Listener(this);
            }
        }
    }
}
