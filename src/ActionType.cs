/// <summary>
/// The wheel's action segments: lose a turn, bankrupt and joker.
/// </summary>
public enum ActionType
{
	PAS,
	IFLAS,
	JOKER
}
