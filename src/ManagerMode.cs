/// <summary>
/// How the challenge screen was opened; AcceptedLoad (0) replays the challenger's start prompt.
/// </summary>
public enum ManagerMode
{
	AcceptedLoad = 0,
	Idle = 1
}
