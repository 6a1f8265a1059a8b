namespace MiriTor.Icons
{
    /// <summary>
    /// Names the icon resources (IconsResource.resx) for IStringLocalizer: each key is a Bootstrap
    /// Icons name and each value its SVG markup.
    /// </summary>
    public class IconsResource
    {
    }
}
