/*
 * Declares a global settings contract whose only member is a read-write integer Version.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Microsoft.Win32;

namespace UiConnector.Settings
{
    internal interface MiteroSweptGlobalSettings
    {
        int Version { get; set; }
    }
}
