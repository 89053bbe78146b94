/// <summary>
/// Every item that can be stored and traded. The order is the index into Store._store.EveryItem.
/// </summary>
public enum EveryItem
{
    Wheat,
    Corn,
    Sugarcane,
    Apple,
    Carrot,
    Milk,
    Egg,
    Wheatflour,
    Sugar
}
