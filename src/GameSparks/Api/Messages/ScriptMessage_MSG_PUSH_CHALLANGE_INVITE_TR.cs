/*
 * Wraps a pushed script message in a typed object and passes it to the single static Listener,
 * after Create has been added to GSMessage.handlers under this type's key.
 */
using GameSparks.Core;

// Auto generated Handlers for AllMessages.MSG_PUSH_CHALLANGE_INVITE_TR

namespace GameSparks.Api.Messages {
	public class ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR : ScriptMessage {
		/// <summary>
		/// Setting this with = replaces a listener already there; += adds another beside it.
		/// </summary>
		public static System.Action<ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR> Listener;

/// <summary>
/// Runs only on the type's first use, such as setting Listener, so the registration in handlers
/// waits until then.
/// </summary>
static ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR() {
	GSMessage.handlers.Add (".ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR", Create);
}

public ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR(GSData data) : base(data) {}

static ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR Create(GSData data) {
	ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR obj = new ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR (data);
	return obj;
}

		public override void NotifyListeners() {
			if(ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR.Listener != null) {
				ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR.Listener(this);
            }
        }
    }
}
