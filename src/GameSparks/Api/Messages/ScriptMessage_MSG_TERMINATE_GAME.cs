/*
 * Typed wrapper for MSG_TERMINATE_GAME script messages, registered by key in GSMessage.handlers
 * and delivered to one static callback.
 */
using GameSparks.Core;

// Auto generated Handlers for AllMessages.MSG_TERMINATE_GAME

namespace GameSparks.Api.Messages {
	public class ScriptMessage_MSG_TERMINATE_GAME : ScriptMessage {
		/// <summary>
		/// One delegate serves all instances. Setting it touches the type, which runs the static
		/// constructor and so registers the handler before the callback is used.
		/// </summary>
		public static System.Action<ScriptMessage_MSG_TERMINATE_GAME> Listener;

static ScriptMessage_MSG_TERMINATE_GAME() {
	GSMessage.handlers.Add (".ScriptMessage_MSG_TERMINATE_GAME", Create);
}

public ScriptMessage_MSG_TERMINATE_GAME(GSData data) : base(data) {}

static ScriptMessage_MSG_TERMINATE_GAME Create(GSData data) {
	ScriptMessage_MSG_TERMINATE_GAME obj = new ScriptMessage_MSG_TERMINATE_GAME (data);
	return obj;
}

		public override void NotifyListeners() {
			if(ScriptMessage_MSG_TERMINATE_GAME.Listener != null) {
				ScriptMessage_MSG_TERMINATE_GAME.Listener(this);
            }
        }
    }
}
