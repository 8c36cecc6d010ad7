/*
 * Handles MSG_USE_LUCKY_GUESS script messages. The static constructor registers the factory once,
 * Create builds the object from the GSData, and NotifyListeners invokes Listener.
 */
using GameSparks.Core;

// Auto generated Handlers for AllMessages.MSG_USE_LUCKY_GUESS

namespace GameSparks.Api.Messages {
	public class ScriptMessage_MSG_USE_LUCKY_GUESS : ScriptMessage {
		public static System.Action<ScriptMessage_MSG_USE_LUCKY_GUESS> Listener;

/// <summary>
/// C# runs this once, before the first instance is created or any static member is accessed, so the
/// key is added a single time for this type.
/// </summary>
static ScriptMessage_MSG_USE_LUCKY_GUESS() {
	GSMessage.handlers.Add (".ScriptMessage_MSG_USE_LUCKY_GUESS", Create);
}

public ScriptMessage_MSG_USE_LUCKY_GUESS(GSData data) : base(data) {}

static ScriptMessage_MSG_USE_LUCKY_GUESS Create(GSData data) {
	ScriptMessage_MSG_USE_LUCKY_GUESS obj = new ScriptMessage_MSG_USE_LUCKY_GUESS (data);
	return obj;
}

		public override void NotifyListeners() {
			if(ScriptMessage_MSG_USE_LUCKY_GUESS.Listener != null) {
				ScriptMessage_MSG_USE_LUCKY_GUESS.Listener(this);
            }
        }
    }
}
