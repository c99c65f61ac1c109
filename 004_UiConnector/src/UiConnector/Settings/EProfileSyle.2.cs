/*
 * Bit values for profile sections that combine with |; eProfileAll is 1|2|4|8 = 15 and
 * eProfileNone is 0.
 */
using Mitero.UIContext.IModels;
using VelvoTix;
using Newtonsoft.Json;
using System.Runtime.ConstrainedExecution;
using Mitero.UIContext.IServices;
using Mitero.Shared;
using UiConnector.MileZa;
using Mitero.Translations;
using Mitero.UIContext.Enums;

namespace UiConnector.Settings
{
    public enum EProfileSyle
    {
        eProfileNone,
        eProfileGeneral = 1,
        eProfileAxles = 2,
        eProfileSteering = 4,
        eProfileCouplings = 8,
        eProfileAll = eProfileGeneral | eProfileAxles | eProfileSteering | eProfileCouplings
    }

   
}
