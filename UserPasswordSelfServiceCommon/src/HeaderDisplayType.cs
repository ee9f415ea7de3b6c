/*
 * Picks whether the page header shows a logo and title or one whole image.
 */
namespace UserPasswordSelfServiceCommon
{
    public enum HeaderDisplayType
    {
        LogoAndTitle = 0,
        WholeHeaderImage = 1
    }
}
