/// <summary>
/// Where the challenge manager runs; in Game it lists no challenges.
/// </summary>
public enum RunManagerMode
{
	List = 0,
	Game = 1
}
