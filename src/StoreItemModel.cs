/// <summary>
/// One store entry: a billing product or an in-game offer.
/// </summary>
public class StoreItemModel
{
	public string UnityProductId;
	public string Name;
	public decimal Price;
	public string CurrencySymbol;
	public bool IsConsumable;
	public ConsumableTypeEnum ConsumableType;
	public uint ConsumableAward;
	public NonConsumableTypeEnum NonConsumableType;
	public bool IsIngame;
}
