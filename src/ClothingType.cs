/// <summary>
/// The slot a clothing item is worn in; one item per slot at a time.
/// </summary>
public enum ClothingType
{
	Hat,
	Top,
	Bottom
}
