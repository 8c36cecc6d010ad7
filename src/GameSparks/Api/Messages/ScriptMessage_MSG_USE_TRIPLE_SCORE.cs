/*
 * Typed handler for MSG_USE_TRIPLE_SCORE script messages, built by a registered factory and passed
 * to one static Listener.
 */
using GameSparks.Core;

// Auto generated Handlers for AllMessages.MSG_USE_TRIPLE_SCORE

namespace GameSparks.Api.Messages {
	public class ScriptMessage_MSG_USE_TRIPLE_SCORE : ScriptMessage {
		public static System.Action<ScriptMessage_MSG_USE_TRIPLE_SCORE> Listener;

static ScriptMessage_MSG_USE_TRIPLE_SCORE() {
	GSMessage.handlers.Add (".ScriptMessage_MSG_USE_TRIPLE_SCORE", Create);
}

public ScriptMessage_MSG_USE_TRIPLE_SCORE(GSData data) : base(data) {}

/// <summary>
/// Has the shape the handler table stores: it takes the raw GSData and returns the wrapped message,
/// passing the data through to the ScriptMessage base.
/// </summary>
static ScriptMessage_MSG_USE_TRIPLE_SCORE Create(GSData data) {
	ScriptMessage_MSG_USE_TRIPLE_SCORE obj = new ScriptMessage_MSG_USE_TRIPLE_SCORE (data);
	return obj;
}

		public override void NotifyListeners() {
			if(ScriptMessage_MSG_USE_TRIPLE_SCORE.Listener != null) {
				ScriptMessage_MSG_USE_TRIPLE_SCORE.Listener(this);
            }
        }
    }
}
