/// <summary>
/// Storage category of an item, naming the StoreOptimized array that holds it.
/// </summary>
public enum Catagory
{
    Crops,
    Fruits,
    Vegetables,
    Dairy,
    Dishes
}
