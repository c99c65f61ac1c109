/*
 * Declares a contract with one readable and writable integer Version property.
 */
using Mitero.Translations;
using VelvoTix;
using Newtonsoft.Json;
using System;



namespace UiConnector.Settings
{
    internal interface MiteroSweptGlobalSettings
    {
        int Version { get; set; }
    }
}
