/*
 * Handles MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR script messages. The static constructor registers
 * Create by key, Create wraps the GSData, and NotifyListeners passes the result to the single
 * static Listener.
 */
using GameSparks.Core;

// Auto generated Handlers for AllMessages.MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR

namespace GameSparks.Api.Messages {
	public class ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR : ScriptMessage {
		public static System.Action<ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR> Listener;

static ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR() {
	GSMessage.handlers.Add (".ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR", Create);
}

public ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR(GSData data) : base(data) {}

static ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR Create(GSData data) {
	ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR obj = new ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR (data);
	return obj;
}

		public override void NotifyListeners() {
			// This runs only when a subscriber exists. Otherwise nothing happens, and this class
			// does not store the message for a later subscriber.
			if(ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR.Listener != null) {
				ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR.Listener(this);
            }
        }
    }
}
