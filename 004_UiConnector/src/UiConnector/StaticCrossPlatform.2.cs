/*
 * Holds one shared, publicly settable platform adapter in a static field.
 */
namespace UiConnector;
public class StaticCrossPlatform {
	public static BaseCrossPlatform _sCrossPlatform;
}
