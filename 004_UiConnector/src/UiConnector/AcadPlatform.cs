/*
 * Identifies the AutoCAD platform by setting the base Platform value on construction.
 */
namespace UiConnector
{
    public class AcadPlatform : BaseCrossPlatform
    {
        
        public AcadPlatform() { Platform = EPlatform.eAutocad; }

    }
}
