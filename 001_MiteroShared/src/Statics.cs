/*
 * Supplies shared constants for the interface: one fixed number-formatting culture, a long list of
 * static text members that each pass a string key to LanguageService.GetString, and a nested set
 * of fixed element identifiers. Most text members are expression-bodied properties, so every read
 * does a fresh lookup and follows whatever language LanguageService is set to at that moment. A
 * trailing group of fields instead calls GetString once, while Statics is initialized, and keeps
 * that result. Those fields, and the private field in UIDs, run lookups during type
 * initialization, so LanguageService has to be usable by the time that initialization runs.
 */
using System.Globalization;
using Mitero.Shared.Langs;

namespace Mitero.Shared;


/// <summary>
/// Static class, so it cannot be instantiated and every member is reached through the type name,
/// for example Statics.CANCEL. The only stored state is CULTURE and the nine public fields near the
/// end of the class; the properties keep nothing and recompute their result on each read. Static
/// field initializers run in the order they appear, so CULTURE is created before the nine text
/// fields are filled.
/// </summary>
public static class Statics
{
    #region Types of variables
    /// <summary>
    /// Fixed culture for formatting and parsing numbers, kept apart from the interface language. A
    /// value written as 12.5 therefore uses a period as the decimal separator even when the texts
    /// are shown in a language that uses a comma. User overrides are ignored, so an en-US Windows
    /// user's customized separators do not apply here. The field is readonly, so the reference
    /// cannot be reassigned. The CultureInfo object itself is not read-only, though, and changing
    /// its NumberFormat would affect every caller.
    /// </summary>
    public static readonly CultureInfo CULTURE = new CultureInfo("en-US", false);
    /// <summary>
    /// Each member in this style is an expression-bodied property, and nothing is cached, so
    /// reading SELECTALL twice does two lookups. If the interface language changes between those
    /// reads, the second read returns the text for the new language without any refresh step here.
    /// A caller that stores the returned string in its own field keeps the old text, so relabelling
    /// after a switch works only where callers read the property again.
    /// </summary>
    public static string SELECTALL => LanguageService.GetString("SELECTALL");
    /// <summary>
    /// The key is a plain string literal, separate from the property name. Renaming a property with
    /// a refactoring tool leaves the literal untouched, so lookups keep using the old key. Changing
    /// the literal changes which language entry is read, and the entry under the old key is then no
    /// longer reached through this member.
    /// </summary>
    public static string ADDFROMDRAWING => LanguageService.GetString("ADDFROMDRAWING");
    public static string LAYERSELECTION => LanguageService.GetString("LAYERSELECTION");
    public static string CLEARENTITIES => LanguageService.GetString("CLEARENTITIES");
    public static string SELECTINDRAWING => LanguageService.GetString("SELECTINDRAWING");
    public static string ADDCATEGORY => LanguageService.GetString("ADDCATEGORY");
    #endregion
    #region VERHICLVIEWS
    /// <summary>
    /// The two members in this region use the same per-read lookup as the rest; a region only
    /// groups lines in the editor and has no effect on compiled code.
    /// </summary>
    public static string CLASHSETTINGS => LanguageService.GetString("CLASHSETTINGS");
    public static string ADVANCEDSETTINGS => LanguageService.GetString("ADVANCEDSETTINGS");
    #endregion

    /// <summary>
    /// The order of the properties has no effect at run time, so a new one can go anywhere in the
    /// list. Only the order of the field initializers near the end of the class matters.
    /// </summary>
    public static string ADDNEWLIBRARY => LanguageService.GetString("ADDNEWLIBRARY");
    public static string VEHICLEAXLESTRACES => LanguageService.GetString("VEHICLEAXLESTRACES");
    public static string VEHICLEENVELOPESAFETYBUFFER => LanguageService.GetString("VEHICLEENVELOPESAFETYBUFFER");
    public static string ADDNEWVEHICLE => LanguageService.GetString("ADDNEWVEHICLE");
    public static string ADDTRAILER => LanguageService.GetString("ADDTRAILER");
    public static string ANIMATION => LanguageService.GetString("ANIMATION");
    public static string ARTICULATEDBUS => LanguageService.GetString("ARTICULATEDBUS");
    public static string ARTICULATEDTRAILER => LanguageService.GetString("ARTICULATEDTRAILER");
    public static string ARTICULATEDTRAILERMIDDLE => LanguageService.GetString("ARTICULATEDTRAILERMIDDLE");
    public static string ARTICULATIONANGLE => LanguageService.GetString("ARTICULATIONANGLE");
    public static string AXLE => LanguageService.GetString("AXLE");
    public static string AXLESTRACES => LanguageService.GetString("AXLESTRACES");
    public static string AXLETYPE => LanguageService.GetString("AXLETYPE");
    public static string BASICTRAILER => LanguageService.GetString("BASICTRAILER");
    public static string BLOCKS => LanguageService.GetString("BLOCKS");
    public static string BLOCKSLIBRARYDIRECTORY => LanguageService.GetString("BLOCKSLIBRARYDIRECTORY");
    public static string BODYSTYLEPLAN => LanguageService.GetString("BODYSTYLEPLAN");
    public static string BODYSTYLEVERTICAL => LanguageService.GetString("BODYSTYLEVERTICAL");
    public static string BROWSEFOLDER => LanguageService.GetString("BROWSEFOLDER");
    public static string BUS => LanguageService.GetString("BUS");
    public static string CABINLENGTH => LanguageService.GetString("CABINLENGTH");
    public static string CALCULATEVALUEFORMAXSTEERINGANGLEFROM => LanguageService.GetString("CALCULATEVALUEFORMAXSTEERINGANGLEFROM");
    public static string CAMPERVAN => LanguageService.GetString("CAMPERVAN");
    public static string CANCEL => LanguageService.GetString("CANCEL");
    public static string CANTADDTRAILER => LanguageService.GetString("CANTADDTRAILER");
    public static string CARGOSECTIONLENGTH => LanguageService.GetString("CARGOSECTIONLENGTH");
    public static string CENTERLINE => LanguageService.GetString("CENTERLINE");
    public static string CHANGE => LanguageService.GetString("CHANGE");
    public static string CHASSISWIDTH => LanguageService.GetString("CHASSISWIDTH");
    public static string CLEAR => LanguageService.GetString("CLEAR");
    /// <summary>
    /// CLOSE and CLOSE_DIALOG use different keys, so each can be translated differently even where
    /// both read the same in one language.
    /// </summary>
    public static string CLOSE => LanguageService.GetString("CLOSE");
    public static string CLOSE_DIALOG => LanguageService.GetString("CLOSE_DIALOG");
    public static string COLOR => LanguageService.GetString("COLOR");
    /// <summary>
    /// Both confirmation members return only the text stored for their keys; nothing here inserts a
    /// name, count or other value into that text.
    /// </summary>
    public static string CONFIRMREMOVECOMBINATION => LanguageService.GetString("CONFIRMREMOVECOMBINATION");
    public static string CONFIRMREMOVELIBRARY => LanguageService.GetString("CONFIRMREMOVELIBRARY");
    public static string CONTINUE_SIMULATION => LanguageService.GetString("CONTINUE_SIMULATION");
    public static string COUNTRY => LanguageService.GetString("COUNTRY");
    public static string COUPLINGOFFSET => LanguageService.GetString("COUPLINGOFFSET");
    public static string COUPLINGS => LanguageService.GetString("COUPLINGS");
    public static string CREATE => LanguageService.GetString("CREATE");
    public static string CREATE_GRAPH => LanguageService.GetString("CREATE_GRAPH");
    public static string CREATEVEHICLEREPORTS => LanguageService.GetString("CREATEVEHICLEREPORTS");
    public static string CROSSOVER => LanguageService.GetString("CROSSOVER");
    public static string CURBTOCURB => LanguageService.GetString("CURBTOCURB");
    public static string CURRENTRADIUS => LanguageService.GetString("CURRENTRADIUS");
    public static string CUSTOMIMPERIALLIBRARY => LanguageService.GetString("CUSTOMIMPERIALLIBRARY");
    public static string CUSTOMLIBRARY => LanguageService.GetString("CUSTOMLIBRARY");
    public static string CUSTOMMETRICLIBRARY => LanguageService.GetString("CUSTOMMETRICLIBRARY");
    public static string DEFAULT => LanguageService.GetString("DEFAULT");
    public static string DEFINEBODY => LanguageService.GetString("DEFINEBODY");
    public static string DELETE => LanguageService.GetString("DELETE");
    public static string DELETE_SEGMENT => LanguageService.GetString("DELETE_SEGMENT");
    public static string DELETELIBRARY => LanguageService.GetString("DELETELIBRARY");
    public static string DELETETEMPLATE => LanguageService.GetString("DELETETEMPLATE");
    public static string DELETEVEHICLE => LanguageService.GetString("DELETEVEHICLE");
    public static string DESCRIPTION => LanguageService.GetString("DESCRIPTION");
    public static string DIMENSIONS => LanguageService.GetString("DIMENSIONS");
    public static string DOUBLEDECKERBUS => LanguageService.GetString("DOUBLEDECKERBUS");
    public static string DRAWBARTRAILER => LanguageService.GetString("DRAWBARTRAILER");
    public static string DRAWINGUNITS => LanguageService.GetString("DRAWINGUNITS");
    public static string DRIVE => LanguageService.GetString("DRIVE");
    /// <summary>
    /// NOLAYERSELECTED, LAYERSSELECTED and LAYERSELECTED are three separate keys. No count is
    /// passed in and no choice is made here, so any selection among them by number of layers
    /// happens in the caller.
    /// </summary>
    public static string NOLAYERSELECTED => LanguageService.GetString("NOLAYERSELECTED");
    public static string LAYERSSELECTED => LanguageService.GetString("LAYERSSELECTED");
    public static string LAYERSELECTED => LanguageService.GetString("LAYERSELECTED");
    /// <summary>
    /// SELECTEDLAYER passes the key LAYERSELECTED, the same key as the property above. Both members
    /// therefore go through the identical lookup and give the same text for the same language
    /// state, and changing the entry for that key changes both.
    /// </summary>
    public static string SELECTEDLAYER => LanguageService.GetString("LAYERSELECTED");
    /// <summary>
    /// Same three-way split as the layer members above: no entity count is handled here.
    /// </summary>
    public static string NOENTITIESSELECTED => LanguageService.GetString("NOENTITIESSELECTED");
    public static string ENTITIESSELECTED => LanguageService.GetString("ENTITIESSELECTED");
    public static string ENTITYSELECTED => LanguageService.GetString("ENTITYSELECTED");
    public static string SELECTENTITIESINDRAWING => LanguageService.GetString("SELECTENTITIESINDRAWING");
    public static string SELECTLAYERS => LanguageService.GetString("SELECTLAYERS");
    public static string DRIVING => LanguageService.GetString("DRIVING");
    public static string DUPLICATE => LanguageService.GetString("DUPLICATE");
    public static string DUPLICATECOMBINATIONPREFIX => LanguageService.GetString("DUPLICATECOMBINATIONPREFIX");
    public static string DUPLICATION => LanguageService.GetString("DUPLICATION");
    public static string EDIT => LanguageService.GetString("EDIT");
    public static string EDITCOPY => LanguageService.GetString("EDITCOPY");
    public static string EDITTEMPLATE => LanguageService.GetString("EDITTEMPLATE");
    public static string EFFECTIVEWHEELBASE => LanguageService.GetString("EFFECTIVEWHEELBASE");
    public static string ENTERLIBRARYNAME => LanguageService.GetString("ENTERLIBRARYNAME");
    public static string ENTERNEWNAME => LanguageService.GetString("ENTERNEWNAME");
    /// <summary>
    /// The text read through ENUS comes from the active language, while CULTURE stays fixed to
    /// en-US for number formatting whatever this returns.
    /// </summary>
    public static string ENUS => LanguageService.GetString("ENUS");
    public static string ENVELOPE => LanguageService.GetString("ENVELOPE");
    public static string ERROR => LanguageService.GetString("ERROR");
    public static string ERRORADDING => LanguageService.GetString("ERRORADDING");
    public static string EXPORT => LanguageService.GetString("EXPORT");
    public static string FIELDISEMPTY => LanguageService.GetString("FIELDISEMPTY");
    public static string FIRETRUCKLARGE => LanguageService.GetString("FIRETRUCKLARGE");
    public static string FIRETRUCKSMALL => LanguageService.GetString("FIRETRUCKSMALL");
    public static string FIXED => LanguageService.GetString("FIXED");
    public static string FOLDERMUSTNOTBEEMPTY => LanguageService.GetString("FOLDERMUSTNOTBEEMPTY");
    public static string FORCESTRAIGHDRIVE => LanguageService.GetString("FORCESTRAIGHDRIVE");
    public static string FORKLIFT => LanguageService.GetString("FORKLIFT");
    public static string FORWARD => LanguageService.GetString("FORWARD");
    public static string FORWARDPATHPREDICTION => LanguageService.GetString("FORWARDPATHPREDICTION");
    public static string FRONTAXLES => LanguageService.GetString("FRONTAXLES");
    public static string FRONTCOUPLING => LanguageService.GetString("FRONTCOUPLING");
    public static string FRONTOVERHANG => LanguageService.GetString("FRONTOVERHANG");
    public static string FT => LanguageService.GetString("FT");
    public static string GARBAGETRUCKLARGE => LanguageService.GetString("GARBAGETRUCKLARGE");
    public static string GARBAGETRUCKSMALL => LanguageService.GetString("GARBAGETRUCKSMALL");
    public static string GENERAL => LanguageService.GetString("GENERAL");
    public static string GENERALDATA => LanguageService.GetString("GENERALDATA");
    public static string GENERALSETTINGS => LanguageService.GetString("GENERALSETTINGS");
    public static string GENERALSETTINGSTEMPLATE => LanguageService.GetString("GENERALSETTINGSTEMPLATE");
    public static string GENERATEDPARAMETERS => LanguageService.GetString("GENERATEDPARAMETERS");
    public static string GRAPH => LanguageService.GetString("GRAPH");
    public static string GROUNDCLEARANCE => LanguageService.GetString("GROUNDCLEARANCE");
    public static string GUIDEDDRIVE => LanguageService.GetString("GUIDEDDRIVE");
    public static string HATCH => LanguageService.GetString("HATCH");
    /// <summary>
    /// Property name and key are both in mixed case here, unlike most of their neighbours; the key
    /// passed is exactly HatchPattern.
    /// </summary>
    public static string HatchPattern => LanguageService.GetString("HatchPattern");
    public static string HEAVYTRUCK => LanguageService.GetString("HEAVYTRUCK");
    public static string HEIGHT => LanguageService.GetString("HEIGHT");
    public static string HEIGHTUNIT => LanguageService.GetString("HEIGHTUNIT");
    public static string HIDE => LanguageService.GetString("HIDE");
    public static string HIDEALL => LanguageService.GetString("HIDEALL");
    public static string HORIZONTALANALYSIS => LanguageService.GetString("HORIZONTALANALYSIS");
    public static string HORIZONTALENVELOPEBUFFER => LanguageService.GetString("HORIZONTALENVELOPEBUFFER");
    public static string VERTICALENVELOPEBUFFER => LanguageService.GetString("VERTICALENVELOPEBUFFER");
    public static string HORIZONTALSWEPTPATH => LanguageService.GetString("HORIZONTALSWEPTPATH");
    public static string IMPERIAL => LanguageService.GetString("IMPERIAL");
    public static string IMPORT => LanguageService.GetString("IMPORT");
    public static string INFO => LanguageService.GetString("INFO");
    public static string INFORMATION => LanguageService.GetString("INFORMATION");
    /// <summary>
    /// The property name ends in mixed case, but the key passed is the all-uppercase
    /// INFO_DUPLICATE.
    /// </summary>
    public static string INFO_Duplicate => LanguageService.GetString("INFO_DUPLICATE");
    public static string INFO_LIBRARYEDIT => LanguageService.GetString("INFO_LIBRARYEDIT");
    public static string INNERTURN => LanguageService.GetString("INNERTURN");
    public static string INVALIDFILENAMECHARACTERS => LanguageService.GetString("INVALIDFILENAMECHARACTERS");
    public static string INVALIDPATHNAMECHARACTERS => LanguageService.GetString("INVALIDPATHNAMECHARACTERS");
    public static string KMH => LanguageService.GetString("KMH");
    public static string BRIMERIX => LanguageService.GetString("BRIMERIX");
    public static string LABELSHEIGHT => LanguageService.GetString("LABELSHEIGHT");
    public static string LENGTH => LanguageService.GetString("LENGTH");
    public static string LENGTHUNIT => LanguageService.GetString("LENGTHUNIT");
    public static string LIBRARY => LanguageService.GetString("LIBRARY");
    public static string LIBRARYINFORMATION => LanguageService.GetString("LIBRARYINFORMATION");
    public static string LIBRARYWITHTHESAMENAMEALREADYEXISTS => LanguageService.GetString("LIBRARYWITHTHESAMENAMEALREADYEXISTS");
    /// <summary>
    /// The key LINETYPELineType joins an uppercase part and a mixed-case part and is passed exactly
    /// as written.
    /// </summary>
    public static string LINETYPELineType => LanguageService.GetString("LINETYPELineType");
    public static string LOCKMINIMUM => LanguageService.GetString("LOCKMINIMUM");
    public static string LOCKTOLOCKTIMEFORWARD => LanguageService.GetString("LOCKTOLOCKTIMEFORWARD");
    public static string LOCKTOLOCKTIMEREVERSE => LanguageService.GetString("LOCKTOLOCKTIMEREVERSE");
    public static string M => LanguageService.GetString("M");
    public static string MAXHORARTICULATIONANGLE => LanguageService.GetString("MAXHORARTICULATIONANGLE");
    public static string MAXIMUMWHEELANGLE => LanguageService.GetString("MAXIMUMWHEELANGLE");
    public static string MAXSTEERINGANGLE => LanguageService.GetString("MAXSTEERINGANGLE");
    public static string MAXVERTARTICULATIONANGLE => LanguageService.GetString("MAXVERTARTICULATIONANGLE");
    public static string METRIC => LanguageService.GetString("METRIC");
    public static string MICRO => LanguageService.GetString("MICRO");
    public static string MIDORDINATEDISTANCE => LanguageService.GetString("MIDORDINATEDISTANCE");
    public static string MIDSIZETRUCK => LanguageService.GetString("MIDSIZETRUCK");
    public static string MILEH => LanguageService.GetString("MILEH");
    public static string MISCELLANEOUS => LanguageService.GetString("MISCELLANEOUS");
    public static string MIXERTRUCK => LanguageService.GetString("MIXERTRUCK");
    public static string MSA => LanguageService.GetString("MSA");
    public static string NAME => LanguageService.GetString("NAME");
    public static string NEW => LanguageService.GetString("NEW");
    public static string NO => LanguageService.GetString("NO");
    public static string OFFSET => LanguageService.GetString("OFFSET");
    public static string OFFSETFROMPREVIOUSAXLE => LanguageService.GetString("OFFSETFROMPREVIOUSAXLE");
    public static string OK => LanguageService.GetString("OK");
    public static string PASSENGERCAR => LanguageService.GetString("PASSENGERCAR");
    public static string PATH => LanguageService.GetString("PATH");
    public static string PAUSE => LanguageService.GetString("PAUSE");
    public static string PICKUP => LanguageService.GetString("PICKUP");
    public static string PICKVEHICLEPOSITION => LanguageService.GetString("PICKVEHICLEPOSITION");
    /// <summary>
    /// The property name lacks the final E, while the key passed is VEHICLEENVELOPE, so a search
    /// for the property name will not find the key text.
    /// </summary>
    public static string VEHICLEENVELOP => LanguageService.GetString("VEHICLEENVELOPE");
    public static string PLACE_VEHICLE => LanguageService.GetString("PLACE_VEHICLE");
    public static string PLACEHOLDERSEARCH => LanguageService.GetString("PLACEHOLDERSEARCH");
    public static string PLACESTAMP => LanguageService.GetString("PLACESTAMP");
    public static string PLAN => LanguageService.GetString("PLAN");
    public static string PLAY => LanguageService.GetString("PLAY");
    public static string PLEASESELECTATEMPLATETOPROCEED => LanguageService.GetString("PLEASESELECTATEMPLATETOPROCEED");
    public static string RADIUS => LanguageService.GetString("RADIUS");
    /// <summary>
    /// The key is passed as REARAxle, with its last three letters in lowercase, which differs from
    /// the uppercase property name; it reaches GetString in exactly that spelling.
    /// </summary>
    public static string REARAXLE => LanguageService.GetString("REARAxle");
    public static string REARCOUPLING => LanguageService.GetString("REARCOUPLING");
    public static string REFRESH => LanguageService.GetString("REFRESH");
    public static string REMOVESTAMP => LanguageService.GetString("REMOVESTAMP");
    public static string RENAME => LanguageService.GetString("RENAME");
    public static string RENAMEPATH => LanguageService.GetString("RENAMEPATH");
    public static string REVERSE => LanguageService.GetString("REVERSE");
    public static string REVERSEPATHPREDICTION => LanguageService.GetString("REVERSEPATHPREDICTION");
    public static string SCALEX => LanguageService.GetString("SCALEX");
    public static string SCALEY => LanguageService.GetString("SCALEY");
    public static string SEARCH => LanguageService.GetString("SEARCH");
    public static string SELECT => LanguageService.GetString("SELECT");
    public static string SELECTAFOLDER => LanguageService.GetString("SELECTAFOLDER");
    public static string SELECTATEMPLATE => LanguageService.GetString("SELECTATEMPLATE");
    public static string SELECTCOLOR => LanguageService.GetString("SELECTCOLOR");
    public static string SELECTFOLDER => LanguageService.GetString("SELECTFOLDER");
    public static string SHOWCLASHDETECTION => LanguageService.GetString("SHOWCLASHDETECTION");
    public static string HIDECLASHDETECTION => LanguageService.GetString("HIDECLASHDETECTION");
    public static string SELECTGENERALSETTINGSTEMPLATE => LanguageService.GetString("SELECTGENERALSETTINGSTEMPLATE");
    public static string SELECTTRAILERTYPE => LanguageService.GetString("SELECTTRAILERTYPE");
    public static string SELECTVIHECLELIBRARY => LanguageService.GetString("SELECTVIHECLELIBRARY");
    public static string SEMITRAILER => LanguageService.GetString("SEMITRAILER");
    public static string SEMITRAILERTRUCK => LanguageService.GetString("SEMITRAILERTRUCK");
    public static string SETDIRECTION => LanguageService.GetString("SETDIRECTION");
    public static string SETTINGS => LanguageService.GetString("SETTINGS");
    public static string SETTINGSDIRECTORY => LanguageService.GetString("SETTINGSDIRECTORY");
    public static string SETTINGSFOLDERMUSTNOTBEWILD => LanguageService.GetString("SETTINGSFOLDERMUSTNOTBEWILD");
    public static string SHOW => LanguageService.GetString("SHOW");
    public static string SHOWAXLESDATA => LanguageService.GetString("SHOWAXLESDATA");
    public static string SHOWCOUPLINGSDATA => LanguageService.GetString("SHOWCOUPLINGSDATA");
    public static string SHOWGENERALDATA => LanguageService.GetString("SHOWGENERALDATA");
    public static string SHOWSTEERINGDATA => LanguageService.GetString("SHOWSTEERINGDATA");
    public static string SHOWVEHICLEONLY => LanguageService.GetString("SHOWVEHICLEONLY");
    public static string SIMULATIONASSISTANT => LanguageService.GetString("SIMULATIONASSISTANT");
    public static string SIMULATIONNAVIGATOR => LanguageService.GetString("SIMULATIONNAVIGATOR");
    public static string SPEED => LanguageService.GetString("SPEED");
    public static string SPEEDRATE => LanguageService.GetString("SPEEDRATE");
    public static string STEERING => LanguageService.GetString("STEERING");
    public static string SUCCESS => LanguageService.GetString("SUCCESS");
    public static string SWEPTPATH => LanguageService.GetString("SWEPTPATH");
    public static string SWEPTPATHSETTINGSBIN => LanguageService.GetString("SWEPTPATHSETTINGSBIN");
    public static string TEMPLATE => LanguageService.GetString("TEMPLATE");
    public static string TEMPLATENAME => LanguageService.GetString("TEMPLATENAME");
    public static string TEMPLATENAMEALREADYINUSE => LanguageService.GetString("TEMPLATENAMEALREADYINUSE");
    public static string TEMPLATENAMEMUSTNOTBEEMPTY => LanguageService.GetString("TEMPLATENAMEMUSTNOTBEEMPTY");
    public static string TEXT => LanguageService.GetString("TEXT");
    public static string TEXTHEIGHT => LanguageService.GetString("TEXTHEIGHT");
    /// <summary>
    /// The key repeats the full property name. As with every member, the literal and the identifier
    /// are independent, so shortening the property name leaves the key as it is.
    /// </summary>
    public static string THISVEHICLETYPEHASNOREARCOUPLINGPLEASEENABLEREARCOUPLINGPRIORADDINGANEWTRAILER => LanguageService.GetString("THISVEHICLETYPEHASNOREARCOUPLINGPLEASEENABLEREARCOUPLINGPRIORADDINGANEWTRAILER");
    public static string TRACTOR => LanguageService.GetString("TRACTOR");
    public static string TRAILER => LanguageService.GetString("TRAILER");
    public static string TRAILERTYPES => LanguageService.GetString("TRAILERTYPES");
    public static string TRANSPARENCY => LanguageService.GetString("TRANSPARENCY");
    public static string TRUCKLARGE => LanguageService.GetString("TRUCKLARGE");
    public static string TRUCKMEDIUM => LanguageService.GetString("TRUCKMEDIUM");
    public static string TRUCKMINI => LanguageService.GetString("TRUCKMINI");
    public static string TURNING => LanguageService.GetString("TURNING");
    public static string TURNPREDICTION => LanguageService.GetString("TURNPREDICTION");
    public static string TURNPREDICTIONFORWARD => LanguageService.GetString("TURNPREDICTIONFORWARD");
    public static string TURNPREDICTIONREVERSE => LanguageService.GetString("TURNPREDICTIONREVERSE");
    public static string TURNWHEELSONSTOP => LanguageService.GetString("TURNWHEELSONSTOP");
    public static string TYPE => LanguageService.GetString("TYPE");
    public static string TYREDIAMETER => LanguageService.GetString("TYREDIAMETER");
    public static string TYREWIDTH => LanguageService.GetString("TYREWIDTH");
    public static string UNABLETOACCESSTHISFOLDER => LanguageService.GetString("UNABLETOACCESSTHISFOLDER");
    public static string UNDEFINED => LanguageService.GetString("UNDEFINED");
    public static string UNDO => LanguageService.GetString("UNDO");
    public static string UNIT => LanguageService.GetString("UNIT");
    public static string UNITS => LanguageService.GetString("UNITS");
    public static string USERDEFINED => LanguageService.GetString("USERDEFINED");
    public static string VAN => LanguageService.GetString("VAN");
    public static string VANMINI => LanguageService.GetString("VANMINI");
    public static string VEHICLE => LanguageService.GetString("VEHICLE");
    /// <summary>
    /// Here the key VEHICLEBLOCKNAME is longer than the property name VEHICLEBLOCK.
    /// </summary>
    public static string VEHICLEBLOCK => LanguageService.GetString("VEHICLEBLOCKNAME");
    public static string VEHICLEBODY => LanguageService.GetString("VEHICLEBODY");
    public static string VEHICLEINFORMATION => LanguageService.GetString("VEHICLEINFORMATION");
    public static string VEHICLEINFORMATIONSENTENCE => LanguageService.GetString("VEHICLEINFORMATIONSENTENCE");
    public static string VEHICLELIBRARY => LanguageService.GetString("VEHICLELIBRARY");
    public static string VEHICLELIBRARYDIRECTORY => LanguageService.GetString("VEHICLELIBRARYDIRECTORY");
    public static string VEHICLELIBRARYUNITSANDTEMPLATESETTINGSUNITSDONOTMATCH => LanguageService.GetString("VEHICLELIBRARYUNITSANDTEMPLATESETTINGSUNITSDONOTMATCH");
    public static string VEHICLEPROFILE => LanguageService.GetString("VEHICLEPROFILE");
    public static string VEHICLEREPORTS => LanguageService.GetString("VEHICLEREPORTS");
    public static string VEHICLESETTINGS => LanguageService.GetString("VEHICLESETTINGS");
    public static string VEHICLESPEED => LanguageService.GetString("VEHICLESPEED");
    public static string VEHICLESTEP => LanguageService.GetString("VEHICLESTEP");
    public static string VEHICLETYPE => LanguageService.GetString("VEHICLETYPE");
    public static string VEHICLEUNITNAME => LanguageService.GetString("VEHICLEUNITNAME");
    public static string VEHICLEUNITS => LanguageService.GetString("VEHICLEUNITS");
    public static string VERTICAL => LanguageService.GetString("VERTICAL");
    public static string VERTICALANALYSIS => LanguageService.GetString("VERTICALANALYSIS");
    public static string VERTICALCLEARANCE => LanguageService.GetString("VERTICALCLEARANCE");
    public static string VERTICALSWEPTPATH => LanguageService.GetString("VERTICALSWEPTPATH");
    public static string VIEW => LanguageService.GetString("VIEW");
    public static string VIEWCOLOR => LanguageService.GetString("VIEWCOLOR");
    public static string WALLTOWALL => LanguageService.GetString("WALLTOWALL");
    public static string WALLTOWALLRADIUS => LanguageService.GetString("WALLTOWALLRADIUS");
    public static string WARNING => LanguageService.GetString("WARNING");
    public static string WHEELBASE => LanguageService.GetString("WHEELBASE");
    public static string WHEELS => LanguageService.GetString("WHEELS");
    public static string WHEELSOUTLINE => LanguageService.GetString("WHEELSOUTLINE");
    public static string WHEELTRACK => LanguageService.GetString("WHEELTRACK");
    public static string WIDTH => LanguageService.GetString("WIDTH");
    public static string WIDTHUNIT => LanguageService.GetString("WIDTHUNIT");
    public static string YES => LanguageService.GetString("YES");
    public static string ZOOM_GRAPH => LanguageService.GetString("ZOOM_GRAPH");
    public static string ZOOM_SIMULATION => LanguageService.GetString("ZOOM_SIMULATION");
    public static string ZOOM_TO => LanguageService.GetString("ZOOM_TO");
    public static string CLASHDETECTION => LanguageService.GetString("CLASHDETECTION");
    public static string ON => LanguageService.GetString("ON");
    public static string OFF => LanguageService.GetString("OFF");
    /// <summary>
    /// DEMOMESSAGE is the last per-read property; every member after it, up to UIDs, is a field and
    /// behaves differently.
    /// </summary>
    public static string DEMOMESSAGE => LanguageService.GetString("DEMOMESSAGE");
    /// <summary>
    /// From here on the members use = instead of =&gt;, so they are public static fields whose
    /// initializer calls GetString once, when Statics is initialized, in the order written.
    /// Example: if initialization runs while one language is active and the language is switched
    /// afterwards, CANCEL returns the new text on its next read, while START keeps the text
    /// captured at initialization. These fields are not readonly, so any code can assign a new
    /// string, and every later reader sees it.
    /// </summary>
    public static string COMBINATIONWITHTHESAMENAMEALREADYEXISTS = LanguageService.GetString("COMBINATIONWITHTHESAMENAMEALREADYEXISTS");
    public static string CREATENEWVEHICLE = LanguageService.GetString("CREATENEWVEHICLE");
    public static string CREATEVEHICLE = LanguageService.GetString("CREATEVEHICLE");
    public static string DIRECTIONCHANGES = LanguageService.GetString("DIRECTIONCHANGES");
    /// <summary>
    /// Reading END or START repeats no lookup. A caller that needs their text in the current
    /// language after a switch gets it only by calling LanguageService.GetString with the same key
    /// or by assigning the field again.
    /// </summary>
    public static string END = LanguageService.GetString("END");
    public static string INSERTVEHICLESTAMPAT = LanguageService.GetString("INSERTVEHICLESTAMPAT");
    public static string SELECTVEHICLE = LanguageService.GetString("SELECTVEHICLE");
    public static string START = LanguageService.GetString("START");
    public static string TEMPLATEVEHICLE = LanguageService.GetString("TEMPLATEVEHICLE");




    #region UI NAMES
    /// <summary>
    /// Holds fixed identifier strings for interface elements. Unlike the outer class, these are
    /// literals, not lookups, so they stay the same in every interface language. Because they are
    /// const, each value is copied into the compiled code that uses it. After a value is changed,
    /// every assembly that uses it must be rebuilt, or it keeps the old string.
    /// </summary>
    public static class UIDs
    {
        /// <summary>
        /// UiDataGrid is in mixed case, while most identifiers here are lowercase. Comparisons with
        /// == or the default string.Equals are ordinal and case-sensitive, so uidatagrid would not
        /// match this value.
        /// </summary>
        public const string UIDATAGRID = "UiDataGrid";
        public const string CHECKBOX = "checkbox";
        /// <summary>
        /// Values may contain spaces and capitals, as here and in several entries below, and they
        /// have to be matched character for character, spaces included.
        /// </summary>
        public const string CROSSCLOSE = "Cross Close";
        public const string ICONELEMENT = "iconelement";
        public const string NUMERICDOWN = "numericdown";
        public const string NUMERICUP = "numericup";
        /// <summary>
        /// The six tab identifiers are the word tabitem, one space and a digit from 0 to 5.
        /// Example: a string built at run time as "tabitem " + 3 equals TABITEM3 under ==, while
        /// "tabitem3" without the space does not.
        /// </summary>
        public const string TABITEM0 = "tabitem 0";
        public const string TABITEM1 = "tabitem 1";
        public const string TABITEM2 = "tabitem 2";
        public const string TABITEM3 = "tabitem 3";
        public const string TABITEM4 = "tabitem 4";
        public const string TABITEM5 = "tabitem 5";
        /// <summary>
        /// SEARCHBOX, SEARCHBOXBORDER and PLACEHOLDER are distinct values even though one name
        /// contains another. A prefix test such as StartsWith(SEARCHBOX) would also match
        /// searchboxborder.
        /// </summary>
        public const string SEARCHBOX = "searchbox";
        public const string PLACEHOLDER = "placeholder";
        public const string CLEARTEXTBOX = "clear textbox";
        public const string SEARCHBOXBORDER = "searchboxborder";
        /// <summary>
        /// CONTROLBORDER has a space between its words, unlike SEARCHBOXBORDER, so the two naming
        /// styles are not interchangeable.
        /// </summary>
        public const string CONTROLBORDER = "control border";
        /// <summary>
        /// Lib Items Control uses capitals and spaces; as with the other values, only an exact
        /// match identifies it.
        /// </summary>
        public const string LIBITEMSCONTROL = "Lib Items Control";
        /// <summary>
        /// This private, non-const field is the only member of UIDs that needs type initialization.
        /// It reads Statics.SELECTALL once and keeps the text of the language active at that
        /// moment. Reading the const members does not run that initializer, because their values
        /// are copied into the caller.
        /// </summary>
        private static string selectAllText = Statics.SELECTALL;
    }
    #endregion
}
