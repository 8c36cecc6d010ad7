/*
 * Wraps MSG_WHEEL_STOPPED script messages, registered once by key and delivered to one static
 * Listener shared by all instances.
 */
using GameSparks.Core;

// Auto generated Handlers for AllMessages.MSG_WHEEL_STOPPED

namespace GameSparks.Api.Messages {
	public class ScriptMessage_MSG_WHEEL_STOPPED : ScriptMessage {
		public static System.Action<ScriptMessage_MSG_WHEEL_STOPPED> Listener;

static ScriptMessage_MSG_WHEEL_STOPPED() {
	GSMessage.handlers.Add (".ScriptMessage_MSG_WHEEL_STOPPED", Create);
}

public ScriptMessage_MSG_WHEEL_STOPPED(GSData data) : base(data) {}

static ScriptMessage_MSG_WHEEL_STOPPED Create(GSData data) {
	ScriptMessage_MSG_WHEEL_STOPPED obj = new ScriptMessage_MSG_WHEEL_STOPPED (data);
	return obj;
}

		/// <summary>
		/// Overrides the base hook, and the callback receives this instance, whose message data
		/// came in through the constructor.
		/// </summary>
		public override void NotifyListeners() {
			if(ScriptMessage_MSG_WHEEL_STOPPED.Listener != null) {
				ScriptMessage_MSG_WHEEL_STOPPED.Listener(this);
            }
        }
    }
}
