/*
 * Names the selectable backend stacks; Production, as zero, is the enum default.
 */
namespace Ixritra.Services.Config
{
    /// <summary>
    /// Identifies what we consider the envirnment.
    /// </summary>
    public enum ServiceStackChoice
    {
        Production,
        Development,
        Staging
    }
}
