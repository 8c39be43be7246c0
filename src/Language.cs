/// <summary>
/// The languages the texts come in; linksFromObjects picks one from the system language.
/// </summary>
public enum Language
{
    English,
    Russian
}
