/// <summary>
/// Book languages; the scenes give only English and Russian buttons.
/// </summary>
public enum Language
{
	English,
	Russian,
	Spanish
}
