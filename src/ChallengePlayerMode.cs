/// <summary>
/// The local player's side in a network match: the challenged side plays as Player1.
/// </summary>
public enum ChallengePlayerMode
{
	Challenger = 0,
	Challenged = 1
}
