/// <summary>
/// Names two non-consumable kinds: RemoveAds and UnlimitedLife.
/// </summary>
public enum NonConsumableTypeEnum
{
	RemoveAds,
	UnlimitedLife
}
