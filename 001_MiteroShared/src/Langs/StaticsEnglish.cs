/*
 * Holds the English user-interface text as a static class of string constants, plus one culture
 * object fixed to en-US for formatting. Nothing here changes at run time: every member is either a
 * const string or a readonly field set once when the class is first touched. There are no methods,
 * so no call order matters, and callers read members directly by name. Some members share the same
 * text, and others hold fragments, unit symbols or a file name rather than whole sentences.
 */
using System.Globalization;

namespace Mitero.Shared.Langs;

/// <summary>
/// Every string here is const, so the compiler copies its literal into each caller. A changed value
/// therefore only reaches another assembly once that assembly is rebuilt against this one, because
/// the old text stays embedded in its compiled code.
/// </summary>
public static class StaticsEnglish
{
    /// <summary>
    /// Built once, from the literal name en-US, when the class is first used. Passing false as the
    /// second argument makes CultureInfo ignore any changes the current Windows user has made to
    /// that culture's number, date or list formats. Formatting through it then gives the same
    /// result on every machine; for example, 1234.5 with format N1 gives 1,234.5 whatever the local
    /// settings are.
    /// </summary>
    public static readonly CultureInfo CULTURE = new CultureInfo("en-US", false);
    public const string SELECTALL = "Select all";
    public const string ADDFROMDRAWING = "Add from drawing";
    public const string ON = "On";
    public const string OFF = "Off";
    /// <summary>
    /// Lines are broken with carriage-return and line-feed pairs. The doubled pair leaves one empty
    /// line between the two sentences when the text is shown in a Windows message box or text
    /// control.
    /// </summary>
    public const string DEMOMESSAGE = "Mitero Swept Path is in demo mode and will use a demo vehicle for all operations!\r\n\r\nPlease activate the product to enable full functionality.";
    public const string VEHICLEENVELOPE = "Vehicle envelope";
    public const string LAYERSELECTION = "Layer Selection";
    public const string CLEARENTITIES = "Clear Entities";
    public const string SELECTENTITIESINDRAWING = "Select entities in drawing";
    public const string SELECTLAYERS = "Select layers";
    public const string SELECTEDLAYERS = "Selected layers";
    public const string NOLAYERSELECTED = "No layers selected";
    /// <summary>
    /// The layer and entity texts come as singular and plural forms with no number in them, so
    /// choosing the form and supplying any count is left to the caller. Of these, only
    /// LAYERSELECTED starts with a capital letter. LAYERSSELECTED, ENTITYSELECTED and
    /// ENTITIESSELECTED are all lower case.
    /// </summary>
    public const string LAYERSELECTED = "Layer selected";
    public const string LAYERSSELECTED = "layers selected";
    public const string NOENTITIESSELECTED = "No entities selected";
    public const string ENTITYSELECTED = "entity selected";
    public const string ENTITIESSELECTED = "entities selected";
    public const string SELECTINDRAWING = "Select in drawing";
    public const string VEHICLEENVELOPESAFETYBUFFER = "Vehicle envelope safety buffer";
    public const string VEHICLEAXLESTRACES = "Vehicle axles traces";
    public const string ADDCATEGORY = "Add Category";
    /// <summary>
    /// The leading plus sign and the two spaces after it are part of the value. Any code that
    /// compares a label with this constant, or trims it, sees them too. CREATEVEHICLE and
    /// ADDTRAILER follow the same pattern.
    /// </summary>
    public const string ADDNEWLIBRARY = "+  Create library";
    public const string ADDNEWVEHICLE = "Add new vehicle";
    public const string ADDTRAILER = "+  Add trailer";
    public const string ADVANCEDSETTINGS = "Advanced settings";
    public const string ANIMATION = "Animation";
    public const string ARTICULATEDBUS = "Articulated bus";
    public const string ARTICULATEDTRAILER = "Articulated trailer";
    public const string ARTICULATEDTRAILERMIDDLE = "Articulated trailer middle";
    public const string ARTICULATIONANGLE = "Articulation angle";
    public const string AXLE = "Axle";
    public const string AXLESTRACES = "Axles traces";
    public const string AXLETYPE = "Axle type";
    public const string BASICTRAILER = "Basic Trailer";
    public const string BLOCKS = "Blocks";
    public const string BLOCKSLIBRARYDIRECTORY = "Vehicle report blocks directory";
    public const string BODYSTYLEPLAN = "Body style - plan";
    public const string BODYSTYLEVERTICAL = "Body style - vertical";
    public const string BROWSEFOLDER = "Browse Folder";
    public const string BUS = "Bus";
    /// <summary>
    /// The bracketed abbreviations in the dimension labels, such as CL, CSL and CW, are part of the
    /// stored text. Changing an abbreviation changes what appears on screen.
    /// </summary>
    public const string CABINLENGTH = "Cabin length (CL)";
    public const string CALCULATEVALUEFORMAXSTEERINGANGLEFROM = "Set value for max steering angle";
    public const string CAMPERVAN = "Campervan";
    public const string CANCEL = "Cancel";
    public const string CANTADDTRAILER = "Can't Add Trailer";
    public const string CARGOSECTIONLENGTH = "Cargo section length (CSL)";
    public const string CENTERLINE = "Centerline";
    public const string CHANGE = "Change";
    public const string CHASSISWIDTH = "Chassis width (CW)";
    /// <summary>
    /// CLASHDETECTION, CLASHSETTINGS and the show and hide marker texts use the word conflict while
    /// their names say clash. To find where a displayed phrase is defined, search by its value
    /// rather than by member name.
    /// </summary>
    public const string CLASHDETECTION = "Conflict detection";
    public const string CLASHSETTINGS = "Conflict Detection Settings";
    public const string CLEAR = "Clear";
    public const string CLOSE = "Close";
    public const string CLOSE_DIALOG = "Close Dialog";
    public const string COLOR = "Color";
    public const string COMBINATIONWITHTHESAMENAMEALREADYEXISTS = "Combination with the same name already exists";
    /// <summary>
    /// Both confirmation texts end in a question mark and name no specific unit or library.
    /// Identifying the target is left to whatever surrounds the prompt.
    /// </summary>
    public const string CONFIRMREMOVECOMBINATION = "Are you sure you want to delete selected unit?";
    public const string CONFIRMREMOVELIBRARY = "Are you sure you want to delete library?";
    public const string CONTINUE_SIMULATION = "Continue simulation";
    public const string COUNTRY = "Country";
    public const string COUPLINGOFFSET = "Coupling offset";
    public const string COUPLINGS = "Couplings";
    public const string CREATE = "Create";
    public const string CREATE_GRAPH = "Create graph";
    public const string CREATENEWVEHICLE = "Create New Vehicle";
    public const string CREATEVEHICLE = "+  Create vehicle";
    public const string CREATEVEHICLEREPORTS = "Create vehicle report";
    public const string CROSSOVER = "Crossover";
    public const string CURBTOCURB = "Curb to curb";
    public const string CURRENTRADIUS = "Current radius";
    public const string CUSTOMIMPERIALLIBRARY = "custom imperial library";
    public const string CUSTOMLIBRARY = "custom library";
    public const string CUSTOMMETRICLIBRARY = "custom metric library";
    public const string DEFAULT = "Default";
    public const string DEFINEBODY = "Define body";
    public const string DELETE = "Delete";
    public const string DELETE_SEGMENT = "Delete last segment";
    public const string DELETELIBRARY = "Delete library";
    public const string DELETETEMPLATE = "Delete Template";
    public const string DELETEVEHICLE = "Delete vehicle";
    public const string DESCRIPTION = "Description";
    public const string DIMENSIONS = "Dimensions";
    public const string DIRECTIONCHANGES = "Direction changes";
    public const string DOUBLEDECKERBUS = "Double-decker bus";
    public const string DRAWBARTRAILER = "Drawbar";
    public const string DRAWINGUNITS = "Drawing units";
    public const string DRIVE = "Drive";
    public const string DRIVING = "Driving";
    public const string DUPLICATE = "Duplicate";
    public const string DUPLICATECOMBINATIONPREFIX = "Duplicate combination prefix";
    public const string DUPLICATION = "Duplication";
    public const string EDIT = "Edit";
    public const string EDITCOPY = "Edit a copy...";
    public const string EDITTEMPLATE = "Edit Template";
    public const string EFFECTIVEWHEELBASE = "Effective wheelbase (EWB)";
    public const string END = "End";
    public const string ENTERLIBRARYNAME = "Enter library name...";
    public const string ENTERNEWNAME = "Enter New name";
    /// <summary>
    /// ENUS holds the same culture name that CULTURE is built from, but as a separate literal.
    /// Editing either one leaves the other as it was.
    /// </summary>
    public const string ENUS = "en-US";
    public const string ENVELOPE = "Envelope";
    public const string ERROR = "Error";
    public const string ERRORADDING = "Error Adding";
    public const string EXPORT = "Export";
    /// <summary>
    /// Starts in lower case and names no field. Any label meant to go before it has to come from
    /// elsewhere.
    /// </summary>
    public const string FIELDISEMPTY = "field is empty";
    public const string FIRETRUCKLARGE = "Fire truck large";
    public const string FIRETRUCKSMALL = "Fire truck small";
    public const string FIXED = "Fixed";
    public const string FOLDERMUSTNOTBEEMPTY = "Folder path must not be empty";
    public const string FORCESTRAIGHDRIVE = "Force straight drive";
    public const string FORKLIFT = "Forklift";
    public const string FORWARD = "Forward";
    public const string FORWARDPATHPREDICTION = "Forward path prediction";
    public const string FRONTAXLES = "Front axles";
    public const string FRONTCOUPLING = "Front coupling";
    public const string FRONTOVERHANG = "Front overhang (F)";
    /// <summary>
    /// FT, M, KMH and MILEH are bare unit symbols for imperial and metric lengths and speeds. None
    /// carries a leading or trailing space, so spacing next to a number is up to the caller.
    /// </summary>
    public const string FT = "ft";
    public const string GARBAGETRUCKLARGE = "Garbage truck large";
    public const string GARBAGETRUCKSMALL = "Garbage truck small";
    public const string GENERAL = "General";
    public const string GENERALDATA = "General data";
    public const string GENERALSETTINGS = "General Settings";
    public const string GENERALSETTINGSTEMPLATE = "General Settings Template";
    public const string GENERATEDPARAMETERS = "Automatic";
    public const string GRAPH = "Graph";
    public const string GROUNDCLEARANCE = "Ground clearance (GC)";
    public const string GUIDEDDRIVE = "Guided drive";
    public const string HATCH = "Hatch";
    public const string HatchPattern = "Hatch LineType";
    public const string HEAVYTRUCK = "Heavy truck";
    public const string HEIGHT = "Height";
    public const string HEIGHTUNIT = "Height (H)";
    public const string HIDE = "Hide";
    public const string HIDEALL = "Hide all";
    public const string HORIZONTALANALYSIS = "Horizontal analysis";
    public const string HORIZONTALENVELOPEBUFFER = "Horizontal envelope buffer";
    /// <summary>
    /// HORIZONTALSWEPTPATH holds the same text as HORIZONTALANALYSIS, and VERTICALSWEPTPATH the
    /// same as VERTICALANALYSIS, yet each is its own constant. Editing one member of a pair leaves
    /// the other unchanged, so places that use different members can end up showing different
    /// words.
    /// </summary>
    public const string HORIZONTALSWEPTPATH = "Horizontal analysis";
    public const string IMPERIAL = "Imperial";
    public const string IMPORT = "Import";
    public const string INFO = "Info";
    public const string INFORMATION = "Information";
    /// <summary>
    /// Like the demo message, this uses carriage-return and line-feed pairs: a single break after
    /// the first sentence, then a blank line before the closing question.
    /// </summary>
    public const string INFO_DUPLICATE = "Duplicating a vehicle is not allowed without a custom library. \r\nA custom library must be created first before duplicating the vehicle.\r\n\r\nDo you want to create a custom library?";
    public const string INFO_LIBRARYEDIT = "Library can not be edited.";
    public const string INNERTURN = "Inner turn";
    public const string INSERTVEHICLESTAMPAT = "Insert vehicle stamp at";
    /// <summary>
    /// Both messages use the phrase wild characters, but no member here lists which characters
    /// count. That set is decided wherever the input is checked.
    /// </summary>
    public const string INVALIDFILENAMECHARACTERS = "Template name must not contain wild characters";
    public const string INVALIDPATHNAMECHARACTERS = "Path address name must not contain wild characters";
    public const string KMH = "km/h";
    public const string BRIMERIX = "brimeRix";
    public const string LABELSHEIGHT = "Labels height";
    public const string LENGTH = "Length";
    public const string LENGTHUNIT = "Length (L)";
    public const string LIBRARY = "Library";
    public const string LIBRARYINFORMATION = "Library Information";
    public const string LIBRARYWITHTHESAMENAMEALREADYEXISTS = "Library with the same name already exists";
    public const string LINETYPELineType = "Linetype/Pattern";
    public const string LOCKMINIMUM = "Lock minimum";
    public const string LOCKTOLOCKTIMEFORWARD = "Lock-to-lock time forward";
    public const string LOCKTOLOCKTIMEREVERSE = "Lock-to-lock time reverse";
    public const string M = "m";
    public const string MAXHORARTICULATIONANGLE = "Max horizontal articulation angle";
    public const string MAXIMUMWHEELANGLE = "Maximum wheel angle";
    public const string MAXSTEERINGANGLE = "Max steering angle";
    public const string MAXVERTARTICULATIONANGLE = "Max vertical articulation angle";
    public const string METRIC = "Metric";
    public const string MICRO = "Micro";
    public const string MIDORDINATEDISTANCE = "Mid-ordinate distance";
    public const string MIDSIZETRUCK = "Mid-size truck";
    public const string MILEH = "mile/h";
    public const string MISCELLANEOUS = "Miscellaneous";
    public const string MIXERTRUCK = "Mixer truck";
    public const string MSA = "MSA";
    public const string NAME = "Name";
    public const string NEW = "New";
    public const string NO = "No";
    public const string OFFSET = "Offset";
    public const string OFFSETFROMPREVIOUSAXLE = "Offset from previous axle";
    public const string OK = "Ok";
    public const string PASSENGERCAR = "Passenger car";
    public const string PATH = "Path";
    public const string PAUSE = "Pause";
    public const string PICKUP = "Pickup";
    public const string PICKVEHICLEPOSITION = "Pick vehicle position";
    public const string PLACE_VEHICLE = "Place vehicle outline";
    /// <summary>
    /// PLACEHOLDERSEARCH and SEARCH both hold Search... with three separate dots rather than a
    /// single ellipsis character. They are distinct constants, so a change to one does not carry
    /// over to the other.
    /// </summary>
    public const string PLACEHOLDERSEARCH = "Search...";
    public const string PLACESTAMP = "Place stamp";
    /// <summary>
    /// Stored in upper case, unlike VERTICAL and the other view words, so it appears in capitals
    /// wherever it is used.
    /// </summary>
    public const string PLAN = "PLAN";
    public const string PLAY = "Play";
    public const string PLEASESELECTATEMPLATETOPROCEED = "Please select a template to proceed.";
    public const string RADIUS = "Radius";
    public const string REARAxle = "Rear axles";
    public const string REARCOUPLING = "Rear coupling";
    public const string REFRESH = "Refresh";
    public const string REMOVESTAMP = "Remove stamp";
    public const string RENAME = "Rename";
    public const string RENAMEPATH = "Rename Path";
    public const string REVERSE = "Reverse";
    public const string REVERSEPATHPREDICTION = "Reverse path prediction";
    public const string SCALEX = "Scale X";
    public const string SCALEY = "Scale Y";
    public const string SEARCH = "Search...";
    public const string SELECT = "Select";
    public const string SELECTAFOLDER = "Select a Folder";
    public const string SELECTATEMPLATE = "Select a Template";
    public const string SELECTCOLOR = "Select Color...";
    public const string SELECTFOLDER = "Select Folder";
    public const string SELECTGENERALSETTINGSTEMPLATE = "Select general settings template";
    public const string SELECTTRAILERTYPE = "Select trailer type";
    public const string SELECTVEHICLE = "Select Vehicle";
    public const string SELECTVIHECLELIBRARY = "Select vehicle library";
    public const string SEMITRAILER = "Semi-Trailer";
    public const string SEMITRAILERTRUCK = "Semi-trailer truck";
    public const string SETDIRECTION = "Set Direction";
    public const string SETTINGS = "Settings";
    public const string SETTINGSDIRECTORY = "Settings directory";
    public const string SETTINGSFOLDERMUSTNOTBEWILD = "Folder path must not contain any wild characters";
    public const string SHOW = "Show";
    public const string SHOWCLASHDETECTION = "Show conflict markers";
    public const string HIDECLASHDETECTION = "Hide conflict markers";
    public const string SHOWAXLESDATA = "Show axles data";
    public const string SHOWCOUPLINGSDATA = "Show couplings data";
    public const string SHOWGENERALDATA = "Show general data";
    public const string SHOWSTEERINGDATA = "Show steering data";
    public const string SHOWVEHICLEONLY = "Show vehicle only";
    public const string SIMULATIONASSISTANT = "Simulation Assistant";
    public const string SIMULATIONNAVIGATOR = "Simulation Navigator";
    public const string SPEED = "Speed";
    public const string SPEEDRATE = "Speed rate";
    public const string START = "Start";
    public const string STEERING = "Steering";
    public const string SUCCESS = "Success";
    public const string SWEPTPATH = "SweptPath";
    /// <summary>
    /// Unlike its neighbours, this value is a file name with its extension rather than display
    /// text. Any code that builds a path from it uses this exact name, so after a change, files
    /// written under the old name no longer match.
    /// </summary>
    public const string SWEPTPATHSETTINGSBIN = "SweptPathSettings.bin";
    public const string TEMPLATE = "Template";
    public const string TEMPLATENAME = "Template name";
    public const string TEMPLATENAMEALREADYINUSE = "Template name already in use";
    public const string TEMPLATENAMEMUSTNOTBEEMPTY = "Template name must not be empty";
    public const string TEMPLATEVEHICLE = "Template vehicle";
    public const string TEXT = "Text";
    public const string TEXTHEIGHT = "Text height";
    /// <summary>
    /// The member name is the sentence run together in upper case. The text holds two sentences and
    /// ends without a period, so any final punctuation has to be added by the caller.
    /// </summary>
    public const string THISVEHICLETYPEHASNOREARCOUPLINGPLEASEENABLEREARCOUPLINGPRIORADDINGANEWTRAILER = "This Vehicle Type has no rear Coupling. Please enable rear coupling prior adding a new trailer";
    public const string TRACTOR = "Tractor";
    public const string TRAILER = "Trailer";
    public const string TRAILERTYPES = "Trailer Types";
    public const string TRANSPARENCY = "Transparency";
    public const string TRUCKLARGE = "Truck large";
    public const string TRUCKMEDIUM = "Truck medium";
    public const string TRUCKMINI = "Truck mini";
    public const string TURNING = "Turning";
    public const string TURNPREDICTION = "Turn prediction";
    public const string TURNPREDICTIONFORWARD = "Turn prediction forward";
    public const string TURNPREDICTIONREVERSE = "Turn prediction reverse";
    public const string TURNWHEELSONSTOP = "Turn wheels on stop";
    public const string TYPE = "Type";
    public const string TYREDIAMETER = "Tire diameter";
    public const string TYREWIDTH = "Tire width";
    public const string UNABLETOACCESSTHISFOLDER = "Unable to access this Folder";
    public const string UNDEFINED = "Undefined";
    public const string UNDO = "Undo";
    public const string UNIT = "Unit";
    public const string UNITS = "Units";
    public const string USERDEFINED = "User defined";
    public const string VAN = "Van";
    public const string VANMINI = "MiniVan";
    public const string VEHICLE = "Vehicle";
    public const string VEHICLEBLOCKNAME = "Vehicle report block";
    public const string VEHICLEBODY = "Vehicle body";
    public const string VEHICLEINFORMATION = "Vehicle Information";
    public const string VEHICLEINFORMATIONSENTENCE = "Vehicle information";
    public const string VEHICLELIBRARY = "Vehicle Library";
    public const string VEHICLELIBRARYDIRECTORY = "Vehicle library directory";
    /// <summary>
    /// Ends with a period, unlike most of the short labels here, so it already reads as a complete
    /// sentence.
    /// </summary>
    public const string VEHICLELIBRARYUNITSANDTEMPLATESETTINGSUNITSDONOTMATCH = "Vehicle library units and template settings units do not match.";
    public const string VEHICLEPROFILE = "Vehicle profile";
    /// <summary>
    /// The name mentions reports but the text reads Insert profile. Whatever displays this member
    /// shows the text as written.
    /// </summary>
    public const string VEHICLEREPORTS = "Insert profile";
    public const string VEHICLESETTINGS = "Vehicle Settings";
    public const string VEHICLESPEED = "Vehicle speed";
    public const string VEHICLESTEP = "Vehicle step";
    public const string VEHICLETYPE = "Vehicle type";
    public const string VEHICLEUNITNAME = "Vehicle name";
    public const string VEHICLEUNITS = "Vehicle units";
    public const string VERTICAL = "Vertical";
    public const string VERTICALANALYSIS = "Vertical analysis";
    public const string VERTICALCLEARANCE = "Vertical clearance";
    public const string VERTICALENVELOPEBUFFER = "Vertical envelope buffer";
    public const string VERTICALSWEPTPATH = "Vertical analysis";
    public const string VIEW = "View";
    public const string VIEWCOLOR = "View color";
    public const string WALLTOWALL = "Wall to wall";
    public const string WALLTOWALLRADIUS = "Wall to wall radius";
    public const string WARNING = "Warning";
    /// <summary>
    /// Follows the same pattern as the other dimension labels: the full term, then its abbreviation
    /// in brackets, here WB.
    /// </summary>
    public const string WHEELBASE = "Wheelbase (WB)";
    public const string WHEELS = "Wheels for each axle side";
    public const string WHEELSOUTLINE = "Wheels outline";
    public const string WHEELTRACK = "Wheel track";
    public const string WIDTH = "Width";
    public const string WIDTHUNIT = "Width (W)";
    /// <summary>
    /// YES, NO, OK and CANCEL are single words. OK stores Ok with a lower-case k, so an ordinal
    /// comparison against the all-capitals OK will not match it.
    /// </summary>
    public const string YES = "Yes";
    public const string ZOOM_GRAPH = "Zoom to graph";
    public const string ZOOM_SIMULATION = "Zoom to simulation";
    /// <summary>
    /// ZOOM_TO ends in the word to and names no target, so the thing being zoomed to has to be
    /// supplied separately. ZOOM_GRAPH and ZOOM_SIMULATION carry their target in the text.
    /// </summary>
    public const string ZOOM_TO = "Zoom to";
}
