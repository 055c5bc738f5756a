/// <summary>
/// Image categories, with Profile at zero and Share last at four.
/// </summary>
public enum ImageType
{
    Profile,
    Minicut,
    Illust,
    Background,
    Share
}
