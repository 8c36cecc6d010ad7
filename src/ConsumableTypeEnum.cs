/// <summary>
/// The two consumable kinds, coins and gems; Coins is 0 and Gems is 1.
/// </summary>
public enum ConsumableTypeEnum
{
	Coins,
	Gems
}
