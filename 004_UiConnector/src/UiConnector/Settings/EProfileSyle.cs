/*
 * Bit flags marking which profile parts are set. Values combine with bitwise OR, and eProfileAll
 * (0xF) is all four parts together.
 */
namespace UiConnector.Settings
{

	public enum EProfileSyle
	{
		//
		// Summary:
		//     no changes
		eProfileNone = 0x0,
		//
		// Summary:
		//     general settings
		eProfileGeneral = 0x1,
		//
		// Summary:
		//     axles
		eProfileAxles = 0x2,
		//
		// Summary:
		//     steering
		eProfileSteering = 0x4,
		//
		// Summary:
		//     couplers
		eProfileCouplings = 0x8,
		//
		// Summary:
		//     all are set
		eProfileAll = 0xF
	}
}
