/*
 * Declares value types with fixed byte sizes, each holding one private long; the explicit layout
 * size pads every struct well past those eight bytes.
 */
using System.Runtime.InteropServices;
namespace EltaNo;
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct BrxMgdObjectFactoryBase 
{
	private long factoryData;
}
[StructLayout(LayoutKind.Sequential, Size = 288)]
internal struct _AdsRegisteredSymbol 
{
	private long symbolData;
}
/// <summary>
/// With Size = 320 an instance takes 320 bytes, though only its first eight are a named field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 320)]
internal struct _ArxRegisteredCommand 
{
	private long commandData;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _DbxRegisteredObject 
{
	private long objectData;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct mgdCtorHelper 
{
	private long helperData;
}
