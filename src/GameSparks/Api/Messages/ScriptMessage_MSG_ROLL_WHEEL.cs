/*
 * Turns a MSG_ROLL_WHEEL script message into a typed object. The static constructor registers
 * Create under its key, Create wraps the GSData, and NotifyListeners passes the instance to the
 * single static Listener.
 */
using GameSparks.Core;

// Auto generated Handlers for AllMessages.MSG_ROLL_WHEEL

namespace GameSparks.Api.Messages {
	public class ScriptMessage_MSG_ROLL_WHEEL : ScriptMessage {
		public static System.Action<ScriptMessage_MSG_ROLL_WHEEL> Listener;

static ScriptMessage_MSG_ROLL_WHEEL() {
	GSMessage.handlers.Add (".ScriptMessage_MSG_ROLL_WHEEL", Create);
}

public ScriptMessage_MSG_ROLL_WHEEL(GSData data) : base(data) {}

static ScriptMessage_MSG_ROLL_WHEEL Create(GSData data) {
	ScriptMessage_MSG_ROLL_WHEEL obj = new ScriptMessage_MSG_ROLL_WHEEL (data);
	return obj;
}

		public override void NotifyListeners() {
			// If nothing has subscribed, the message is dropped without any error.
			if(ScriptMessage_MSG_ROLL_WHEEL.Listener != null) {
				ScriptMessage_MSG_ROLL_WHEEL.Listener(this);
            }
        }
    }
}
