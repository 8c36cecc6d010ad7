/*
 * Typed wrapper for MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN script messages. The static constructor
 * puts Create into GSMessage.handlers, and each instance it builds is handed to the one static
 * Listener.
 */
using GameSparks.Core;

// Auto generated Handlers for AllMessages.MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN

namespace GameSparks.Api.Messages {
	public class ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN : ScriptMessage {
		public static System.Action<ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN> Listener;

static ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN() {
	// The key is a literal string, the class name with a leading dot, so renaming the class leaves
	// the key unchanged.
	GSMessage.handlers.Add (".ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN", Create);
}

public ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN(GSData data) : base(data) {}

static ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN Create(GSData data) {
	ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN obj = new ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN (data);
	return obj;
}

		public override void NotifyListeners() {
			if(ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN.Listener != null) {
				ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN.Listener(this);
            }
        }
    }
}
