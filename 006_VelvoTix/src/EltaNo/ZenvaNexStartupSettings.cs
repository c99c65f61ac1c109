/*
 * Groups startup values (speed, step and six integer colours) as public settable properties; the
 * base class adds no members.
 */
namespace EltaNo;

using Newtonsoft.Json;

public class ZenvaNexSettings
{}

public class ZenvaNexStartupSettings : ZenvaNexSettings
{
	public double Speed { get; set; }
	public double Step { get; set; }
	/// <summary>
	/// Colours are plain ints with no range checks.
	/// </summary>
	public int RouteColor { get; set; }
	public int VehicleColor { get; set; }
	public int EnvelopeColor { get; set; }
	public int AxelsTraceColor { get; set; }
	public int FrontTurnPredictionColor { get; set; }
	public int RearTurnPredictionColor { get; set; }
}
