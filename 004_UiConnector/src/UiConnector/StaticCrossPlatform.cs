/*
 * Holds one process-wide BaseCrossPlatform instance in a public static field.
 */
namespace UiConnector
{
    public class StaticCrossPlatform
    {
        public static BaseCrossPlatform _sCrossPlatform;
    }
}
