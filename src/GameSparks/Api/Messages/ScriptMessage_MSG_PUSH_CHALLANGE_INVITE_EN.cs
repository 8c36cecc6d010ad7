/*
 * Turns a pushed script message into a typed object and hands it to the one static Listener, once
 * Create is registered in GSMessage.handlers under this type's key.
 */
using GameSparks.Core;

// Auto generated Handlers for AllMessages.MSG_PUSH_CHALLANGE_INVITE_EN

namespace GameSparks.Api.Messages {
	public class ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN : ScriptMessage {
		/// <summary>
		/// A single delegate field: assigning with = drops any earlier subscriber, while += keeps
		/// them all.
		/// </summary>
		public static System.Action<ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN> Listener;

/// <summary>
/// A static constructor runs only when the type is first used, such as when Listener is set, so the
/// handler is not registered until then.
/// </summary>
static ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN() {
	GSMessage.handlers.Add (".ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN", Create);
}

public ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN(GSData data) : base(data) {}

static ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN Create(GSData data) {
	ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN obj = new ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN (data);
	return obj;
}

		public override void NotifyListeners() {
			if(ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN.Listener != null) {
				ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN.Listener(this);
            }
        }
    }
}
