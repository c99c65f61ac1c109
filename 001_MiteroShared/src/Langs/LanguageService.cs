/*
 * Resolves user-facing text by key. GetString finds a public static field of StaticsEnglish whose
 * name matches the key, ignoring case, and reads its value through reflection. When a Translator
 * is installed, that English text goes to the Translator, and the Translator's non-null result is
 * returned; otherwise the English text is returned. SelectedLanguage starts at English and changes
 * only through SetLanguage, and the one-argument GetString reads it on each call. StaticsDeutch
 * stores German texts as public static string fields, one field per key, in the same field-per-key
 * form that the reflection lookup reads.
 */
using Mitero.Shared.Langs;
using System.Reflection;

namespace Mitero.Shared.Langs
{
    /// <summary>
    /// Every member is static, so SelectedLanguage and Translator are shared by all callers in the
    /// process. Installing a Translator in one place changes what every later GetString call
    /// returns, wherever it is made.
    /// </summary>
    public static class LanguageService
    {
        #region Properties
        /// <summary>
        /// Starts as English, the enum's zero value, because a static auto-property begins at
        /// default(Language). The private setter lets only code in this class assign it, and here
        /// that is SetLanguage.
        /// </summary>
        public static Language SelectedLanguage { get; private set; }

        /// <summary>
        /// Optional hook that receives the English text, not the key, and returns the text to show.
        /// Leaving it null makes GetString return the English text unchanged, and a null return
        /// from Translate has the same effect because of the ?? fallback. It can be replaced or
        /// cleared at any time, and the next GetString call uses whatever is set then.
        /// </summary>
        public static ITranslator Translator { get; set; }

        #endregion

        /// <summary>
        /// Members take values in declaration order: English is 0, German 1, French 2. Inserting or
        /// reordering members changes these numbers, which matters wherever a Language is stored or
        /// compared as an integer.
        /// </summary>
        public enum Language
        {
            English,
            German,
            French,
        }
        /// <summary>
        /// Reads SelectedLanguage at the moment of the call. A later SetLanguage affects only
        /// strings fetched after it; strings already handed out stay as they were.
        /// </summary>
        public static string GetString(string key)
        {
            return GetString(key, SelectedLanguage);
        }

        /// <summary>
        /// Gets its result in two stages. First the key is matched against StaticsEnglish's public
        /// static fields with BindingFlags.IgnoreCase, so "zoom_graph" and "ZOOM_GRAPH" find the
        /// same field. A key with no matching field, or a field holding null, yields an empty
        /// string instead of an exception. Second, that text goes to Translator when one is set,
        /// and a non-null answer from it wins. A null key is passed straight to Type.GetField,
        /// which throws ArgumentNullException.
        /// </summary>
        public static string GetString(string key, Language lang)
        {
            // Each ?. ends the chain on null: GetField returns null for an unknown name, and
            // GetValue(null) reads a static field without an instance. ToString runs on the stored
            // object, so a matching static field of another type also yields text. Example: for
            // key "NO_SUCH_KEY", when no field has that name, GetField gives null and ?? turns it
            // into string.Empty. That empty string is still handed to Translator when one is set.
            string englishValue = typeof(StaticsEnglish)
                .GetField(key, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)
                ?.GetValue(null)?.ToString() ?? string.Empty;

            // If no external translator is set OR translation fails → return English
            return Translator?.Translate(englishValue) ?? englishValue;
        }

        /// <summary>
        /// Only stores the choice. It raises nothing and refreshes no text, so code that already
        /// called GetString must fetch its strings again to show the change. Passing the language
        /// that is already selected returns early and leaves everything as it was.
        /// </summary>
        public static void SetLanguage(Language lang)
        {
            if (SelectedLanguage == lang)
                return;

            SelectedLanguage = lang;
        }
    }

    #region Languages string definations
    /// <summary>
    /// German texts, one per field, with the field name serving as the key. Because keys are
    /// matched by field name through reflection, renaming a field changes its key. A by-name lookup
    /// like the one GetString runs would then return an empty string for the old name. The fields
    /// are plain public static strings, not const or readonly, so code can assign them at run time.
    /// </summary>
    public static class StaticsDeutch
    {
        #region Comands
        public static string ZOOM_SIMULATION = "Zur Simulation zoomen";
        public static string ZOOM_GRAPH = "Zum Diagramm zoomen";
        public static string CLOSE_DIALOG = "Dialog schließen";
        public static string ZOOM_TO = "Zoom to";
        #endregion
        #region General texts
        public static string CULTURE = "en-US";
        public static string GENERAL = "Allgemein";
        public static string IMPERIAL = "Imperial";
        public static string BRIMERIX = "brimeRix";
        public static string METRIC = "Metrisch";
        public static string PATH = "Pfad";
        public static string PLAN = "Plan";
        public static string VERTICAL = "Vertikal";
        #endregion
        #region Texts
        public static string ADDCATEGORY = "Add Category";
        public static string ADDFROMDRAWING = "Add from drawing";
        public static string ADDNEWLIBRARY = "+ Bibliothek erstellen";
        public static string ADDNEWVEHICLE = "Add new vehicle";
        public static string ADDTRAILER = "+ Anhänger hinzufügen";
        public static string ADVANCEDSETTINGS = "Erweiterte Einstellungen";
        public static string ANIMATION = "Animation";
        public static string ARTICULATEDBUS = "Gelenkbus";
        public static string ARTICULATEDTRAILER = "Sattelanhänger";
        public static string ARTICULATEDTRAILERMIDDLE = "Gelenkfahrzeug Mitte";
        public static string ARTICULATIONANGLE = "Artikulationswinkel";
        public static string AXLE = "Achse";
        public static string AXLESTRACES = "Achsspuren";
        public static string AXLETYPE = "Achsentyp";
        public static string BASICTRAILER = "Anhänger";
        public static string BLOCKS = "Blocks";
        public static string BLOCKSLIBRARYDIRECTORY = "Verzeichnis der Blöcke für Berichte";
        public static string BODYSTYLEPLAN = "Karosserietyp – Draufsicht";
        public static string BODYSTYLEVERTICAL = "Karosserietyp - vertikal";
        public static string BROWSEFOLDER = "Ordner durchsuchen";
        public static string BUS = "Bus";
        public static string CABINLENGTH = "Kabinenlänge";
        public static string CALCULATEVALUEFORMAXSTEERINGANGLEFROM = "Maximalen Lenkwinkel festlegen";
        public static string CAMPERVAN = "Wohnmobil";
        public static string CANCEL = "Abbrechen";
        public static string CANTADDTRAILER = "Can't Add Trailer";
        public static string CARGOSECTIONLENGTH = "Laderaumlänge";
        public static string CENTERLINE = "Mittellinie";
        public static string CHANGE = "Ändern";
        public static string CHASSISWIDTH = "Fahrwerksbreite";
        public static string CLASHDETECTION = "Konflikterkennung";
        public static string CLASHSETTINGS = "Einstellungen für Konflikterkennung";
        public static string CLEAR = "Löschen";
        public static string CLEARENTITIES = "Clear Entities";
        public static string CLOSE = "Schließen";
        public static string COLOR = "Farbe";
        public static string COMBINATIONWITHTHESAMENAMEALREADYEXISTS = "Kombination mit demselben Namen existiert bereits";
        public static string CONFIRMREMOVECOMBINATION = "Möchten Sie die ausgewählte Einheit wirklich löschen?";
        public static string CONFIRMREMOVELIBRARY = "Sind Sie sicher, dass Sie die Bibliothek löschen möchten?";
        public static string CONTINUE_SIMULATION = "Simulation fortsetzen";
        public static string COUNTRY = "Land";
        public static string COUPLINGOFFSET = "Kupplungsversatz";
        public static string COUPLINGS = "Kupplungen";
        public static string CREATE = "Erstellen";
        public static string CREATE_GRAPH = "Diagramm erstellen";
        public static string CREATENEWVEHICLE = "Neues Fahrzeug erstellen";
        public static string CREATEVEHICLE = "+ Fahrzeug erstellen";
        public static string CREATEVEHICLEREPORTS = "Create vehicle report";
        public static string CROSSOVER = "Geländewagen";
        public static string CURBTOCURB = "Bordstein zu Bordstein";
        public static string CURRENTRADIUS = "Aktueller Radius";
        public static string CUSTOMIMPERIALLIBRARY = "custom imperial library";
        public static string CUSTOMLIBRARY = "Benutzerdefinierte Bibliothek";
        public static string CUSTOMMETRICLIBRARY = "Benutzerdefinierte metrische Bibliothek";
        public static string DEFAULT = "Standard";
        public static string DEFINEBODY = "Define body";
        /// <summary>
        /// DELETE and CLEAR hold the same text but are separate fields. Editing one leaves the
        /// other unchanged, and the key a caller passes decides which text appears.
        /// HEIGHT/HEIGHTUNIT, LENGTH/LENGTHUNIT and WIDTH/WIDTHUNIT pair up the same way.
        /// </summary>
        public static string DELETE = "Löschen";
        public static string DELETE_SEGMENT = "Delete last segment";
        public static string DELETELIBRARY = "Delete library";
        public static string DELETETEMPLATE = "Vorlage löschen";
        public static string DELETEVEHICLE = "Delete vehicle";
        public static string DESCRIPTION = "Beschreibung";
        public static string DIMENSIONS = "Abmessungen";
        public static string DIRECTIONCHANGES = "Richtungsänderungen";
        public static string DOUBLEDECKERBUS = "Doppeldeckerbus";
        public static string DRAWBARTRAILER = "Deichsel";
        public static string DRAWINGUNITS = "Zeichnungseinheiten";
        public static string DRIVE = "Bewegen";
        public static string DRIVING = "Fahren";
        public static string DUPLICATE = "Duplizieren";
        public static string DUPLICATECOMBINATIONPREFIX = "Duplizierter Kombinationspräfix";
        public static string DUPLICATION = "Duplizieren";
        public static string EDIT = "Bearbeiten";
        public static string EDITCOPY = "Bearbeiten Sie eine Kopie...";
        public static string EDITTEMPLATE = "Vorlage bearbeiten";
        public static string EFFECTIVEWHEELBASE = "Effektiver Radstand";
        public static string END = "Ende";
        public static string ENTERLIBRARYNAME = "Bibliotheksnamen eingeben ...";
        public static string ENTERNEWNAME = "Neuen Namen eingeben";
        public static string ENTITIESSELECTED = "entities selected";
        public static string ENTITYSELECTED = "entity selected";
        public static string ENUS = "en-US";
        public static string ENVELOPE = "Kontur";
        public static string ERROR = "Error";
        public static string ERRORADDING = "Error Adding";
        public static string EXPORT = "Export";
        public static string FIELDISEMPTY = "field is empty";
        public static string FIRETRUCKLARGE = "Feuerwehrfahrzeug groß";
        public static string FIRETRUCKSMALL = "Feuerwehrfahrzeug klein";
        public static string FIXED = "Fest";
        public static string FOLDERMUSTNOTBEEMPTY = "Folder path must not be empty";
        public static string FORCESTRAIGHDRIVE = "Force straight drive";
        public static string FORKLIFT = "Gabelstapler";
        public static string FORWARD = "Vorwärts";
        public static string FORWARDPATHPREDICTION = "Vorwärtspfadvorhersage";
        public static string FRONTAXLES = "Vorderachsen";
        public static string FRONTCOUPLING = "Kupplung vorne";
        public static string FRONTOVERHANG = "Front overhang (F)";
        /// <summary>
        /// Unit entries such as FT, M, KMH and MILEH hold symbols rather than words, so they read
        /// the same next to a number in any sentence.
        /// </summary>
        public static string FT = "ft";
        public static string GARBAGETRUCKLARGE = "Müllwagen groß";
        public static string GARBAGETRUCKSMALL = "Müllwagen klein";
        public static string GENERALDATA = "Allgemeine Daten";
        public static string GENERALSETTINGS = "Allgemeine Einstellungen";
        public static string GENERALSETTINGSTEMPLATE = "Vorlage für allgemeine Einstellungen";
        public static string GENERATEDPARAMETERS = "Automatisch";
        public static string GRAPH = "Grafik";
        public static string GROUNDCLEARANCE = "Bodenfreiheit";
        public static string GUIDEDDRIVE = "Guided drive";
        public static string HATCH = "Schraffur";
        /// <summary>
        /// Like LINETYPELineType and REARAxle, this name is mixed case. That makes no difference to
        /// a lookup with BindingFlags.IgnoreCase. Adding a second field whose name differs only in
        /// case, for example HATCHPATTERN, would make such a lookup throw AmbiguousMatchException.
        /// </summary>
        public static string HatchPattern = "Hatch LineType";
        public static string HEAVYTRUCK = "Heavy truck";
        public static string HEIGHT = "Höhe";
        public static string HEIGHTUNIT = "Höhe";
        public static string HIDE = "Ausblenden";
        public static string HIDEALL = "Alle ausblenden";
        public static string HIDECLASHDETECTION = "Hide conflict detection";
        public static string HORIZONTALANALYSIS = "Horizontale Analyse";
        public static string HORIZONTALENVELOPEBUFFER = "Horizontaler Hüllkurvenpuffer";
        /// <summary>
        /// Same text as HORIZONTALANALYSIS, and VERTICALSWEPTPATH matches VERTICALANALYSIS in the
        /// same way. Both keys of a pair produce identical labels while remaining separately
        /// editable.
        /// </summary>
        public static string HORIZONTALSWEPTPATH = "Horizontale Analyse";
        public static string IMPORT = "Import";
        public static string INFO = "Information";
        /// <summary>
        /// The \r\n escapes put Windows line breaks into the message. The doubled pair leaves an
        /// empty line before the closing question, so an edited translation needs to keep the
        /// escapes to keep that layout.
        /// </summary>
        public static string INFO_DUPLICATE = "Das Duplizieren eines Fahrzeugs ist ohne eine benutzerdefinierte Bibliothek nicht erlaubt. \r\nEs muss zuerst eine benutzerdefinierte Bibliothek erstellt werden, bevor das Fahrzeug dupliziert werden kann.\r\n\r\nMöchten Sie eine benutzerdefinierte Bibliothek erstellen?";
        public static string INFO_LIBRARYEDIT = "Library can’t be edited.";
        public static string INNERTURN = "Innere Kurve";
        public static string INSERTVEHICLESTAMPAT = "Fahrzeugstempel einfügen bei";
        public static string INVALIDFILENAMECHARACTERS = "Template name must not contain wild characters";
        public static string INVALIDPATHNAMECHARACTERS = "Path address name must not contain wild characters";
        public static string KMH = "km/h";
        public static string LABELSHEIGHT = "Beschriftungshöhe";
        public static string LAYERSELECTED = "Layer selected";
        public static string LAYERSELECTION = "Layerauswahl";
        public static string LAYERSSELECTED = "layers selected";
        public static string LENGTH = "Länge";
        public static string LENGTHUNIT = "Länge";
        public static string LIBRARY = "Bibliothek";
        public static string LIBRARYINFORMATION = "Bibliotheksinformationen";
        public static string LIBRARYWITHTHESAMENAMEALREADYEXISTS = "Bibliothek mit demselben Namen existiert bereits";
        public static string LINETYPELineType = "Linientyp/Muster";
        public static string LOCKMINIMUM = "Minimum sperren";
        public static string LOCKTOLOCKTIMEFORWARD = "Lenkzeit vorwärts";
        public static string LOCKTOLOCKTIMEREVERSE = "Lenkzeit rückwärts ";
        public static string M = "m";
        public static string MAXHORARTICULATIONANGLE = "Max. horizontal Gelenkwinkel";
        public static string MAXIMUMWHEELANGLE = "Maximaler Radeinschlag";
        public static string MAXSTEERINGANGLE = "Maximaler Lenkwinkel";
        public static string MAXVERTARTICULATIONANGLE = "Max. vertikaler Gelenkwinkel";
        public static string MICRO = "Mikro";
        public static string MIDORDINATEDISTANCE = "Abstand der Mittelschnur";
        public static string MIDSIZETRUCK = "Mid-size truck";
        public static string MILEH = "mile/h";
        public static string MISCELLANEOUS = "Verschiedenes";
        public static string MIXERTRUCK = "Mixer truck";
        public static string MSA = "MLW";
        public static string NAME = "Name";
        public static string NEW = "New";
        public static string NO = "Nein";
        public static string NOENTITIESSELECTED = "No entities selected";
        public static string NOLAYERSELECTED = "No layers selected";
        public static string OFF = "Aus";
        public static string OFFSET = "Versatz";
        public static string OFFSETFROMPREVIOUSAXLE = "Versatz von vorheriger Achse";
        public static string OK = "Ok";
        public static string ON = "Ein";
        public static string PASSENGERCAR = "Personenwagen";
        public static string PAUSE = "Pause";
        public static string PICKUP = "Pickup";
        public static string PICKVEHICLEPOSITION = "Fahrzeugposition wählen";
        public static string PLACE_VEHICLE = "Place vehicle outline";
        public static string PLACEHOLDERSEARCH = "Suchen";
        public static string PLACESTAMP = "Place stamp";
        public static string PLAY = "Abspielen";
        public static string PLEASESELECTATEMPLATETOPROCEED = "Please select a template to proceed.";
        public static string RADIUS = "Radius";
        public static string REARAxle = "Hinterachsen";
        public static string REARCOUPLING = "Kupplung hinten";
        public static string REFRESH = "Refresh";
        public static string REMOVESTAMP = "Stempel entfernen";
        public static string RENAME = "Umbenennen";
        public static string RENAMEPATH = "Pfad umbenennen";
        public static string REVERSE = "RÜckwärts";
        public static string REVERSEPATHPREDICTION = "Rückwärtspfadvorhersage";
        public static string SCALEX = "Maßstab  X";
        public static string SCALEY = "Maßstab  Y";
        public static string SEARCH = "Suchen";
        public static string SELECT = "Auswählen";
        public static string SELECTAFOLDER = "Ordner auswählen";
        public static string SELECTALL = "Alle auswählen";
        public static string SELECTATEMPLATE = "Select a Template";
        public static string SELECTCOLOR = "Farbe auswählen...";
        public static string SELECTEDLAYERS = "Selected layers";
        public static string SELECTENTITIESINDRAWING = "Objekte in Zeichnung auswählen";
        public static string SELECTFOLDER = "Select Folder";
        public static string SELECTGENERALSETTINGSTEMPLATE = "Vorlage für allgemeine Einstellungen auswählen";
        public static string SELECTINDRAWING = "In Zeichnung auswählen";
        public static string SELECTLAYERS = "Select layers";
        public static string SELECTTRAILERTYPE = "Select trailer type";
        public static string SELECTVEHICLE = "Fahrzeug auswählen";
        public static string SELECTVIHECLELIBRARY = "Fahrzeugbibliothek auswählen";
        public static string SEMITRAILER = "Sattelauflieger";
        public static string SEMITRAILERTRUCK = "Sattelzugmaschine";
        public static string SETDIRECTION = "Richtung einstellen";
        public static string SETTINGS = "Einstellungen";
        public static string SETTINGSDIRECTORY = "Einstellungsverzeichnis";
        public static string SETTINGSFOLDERMUSTNOTBEWILD = "Folder path must not contain any wild characters";
        public static string SHOW = "Show";
        public static string SHOWAXLESDATA = "Achsen-Daten anzeigen";
        public static string SHOWCLASHDETECTION = "Show conflict markers";
        public static string SHOWCOUPLINGSDATA = "Kupplungsdaten anzeigen";
        public static string SHOWGENERALDATA = "Allgemeine Daten anzeigen";
        public static string SHOWSTEERINGDATA = "Lenkungsdaten anzeigen";
        public static string SHOWVEHICLEONLY = "Nur Fahrzeug anzeigen";
        public static string SIMULATIONASSISTANT = "Simulationsassistent";
        public static string SIMULATIONNAVIGATOR = "Simulationsnavigator";
        public static string SPEED = "Geschwindigkeit";
        public static string SPEEDRATE = "Wiedergabegeschwindigkeit";
        public static string START = "Start";
        public static string STEERING = "Lenkung";
        public static string SUCCESS = "Success";
        public static string SWEPTPATH = "SweptPath";
        /// <summary>
        /// Holds a file name with its extension rather than display text. Editing it changes the
        /// name of any file a caller builds from this value, not a label.
        /// </summary>
        public static string SWEPTPATHSETTINGSBIN = "SweptPathSettings.bin";
        public static string TEMPLATE = "Vorlage";
        public static string TEMPLATENAME = "Vorlagenname";
        public static string TEMPLATENAMEALREADYINUSE = "Vorlagenname bereits in Verwendung";
        public static string TEMPLATENAMEMUSTNOTBEEMPTY = "Template name must not be empty";
        public static string TEMPLATEVEHICLE = "Fahrzeugvorlage";
        public static string TEXT = "Text";
        public static string TEXTHEIGHT = "Textgröße";
        /// <summary>
        /// The field name spells out the whole English sentence. Since the name is the lookup key,
        /// a caller must pass it exactly, apart from letter case.
        /// </summary>
        public static string THISVEHICLETYPEHASNOREARCOUPLINGPLEASEENABLEREARCOUPLINGPRIORADDINGANEWTRAILER = "Dieser Fahrzeugtyp hat keine Kupplung hinten. Bitte aktivieren Sie die Heckkupplung, bevor Sie einen neuen Anhänger hinzufügen";
        public static string TRACTOR = "Traktor";
        public static string TRAILER = "Trailer";
        public static string TRAILERTYPES = "Anhängertypen";
        public static string TRANSPARENCY = "Transparenz";
        public static string TRUCKLARGE = "LKW groß";
        public static string TRUCKMEDIUM = "LKW mittel";
        public static string TRUCKMINI = "LKW klein";
        public static string TURNING = "Drehung";
        public static string TURNPREDICTION = "Turn prediction";
        public static string TURNPREDICTIONFORWARD = "Kurvenvorhersage vorwärts";
        public static string TURNPREDICTIONREVERSE = "Kurvenvorhersage rückwärts";
        public static string TURNWHEELSONSTOP = "Räder im Stand drehen";
        public static string TYPE = "Typ";
        public static string TYREDIAMETER = "Reifendurchmesser";
        public static string TYREWIDTH = "Reifenbreite";
        public static string UNABLETOACCESSTHISFOLDER = "Unable to access this Folder";
        public static string UNDEFINED = "Undefiniert";
        public static string UNDO = "Rückgängig";
        public static string UNIT = "Einheit";
        public static string UNITS = "Einheit";
        public static string USERDEFINED = "Benutzerdefiniert";
        public static string VAN = "Kastenwagen";
        public static string VANMINI = "MiniVan";
        public static string VEHICLE = "Fahrzeug";
        public static string VEHICLEAXLESTRACES = "Fahrzeugachsenverlauf";
        public static string VEHICLEBLOCKNAME = "Fahrzeugbericht";
        public static string VEHICLEBODY = "Fahrzeugaufbau";
        public static string VEHICLEENVELOPE = "Fahrzeugumgrenzung";
        public static string VEHICLEENVELOPESAFETYBUFFER = "Sicherheitsabstand der Fahrzeugumgrenzung";
        public static string VEHICLEINFORMATION = "Fahrzeuginformationen";
        public static string VEHICLELIBRARY = "Fahrzeugbibliothek";
        public static string VEHICLELIBRARYDIRECTORY = "Fahrzeugbibliotheksverzeichnis";
        public static string VEHICLELIBRARYUNITSANDTEMPLATESETTINGSUNITSDONOTMATCH = "Einheiten der Fahrzeugbibliothek und der Vorlageneinstellungen stimmen nicht überein.";
        public static string VEHICLEPROFILE = "Vehicle profile";
        public static string VEHICLEREPORTS = "Profil einfügen";
        public static string VEHICLESETTINGS = "Fahrzeugeinstellungen";
        public static string VEHICLESPEED = "Fahrzeuggeschwindigkeit";
        public static string VEHICLESTEP = "Fahrzeugschritt";
        public static string VEHICLETYPE = "Fahrzeugtyp";
        public static string VEHICLEUNITNAME = "Fahrzeugname";
        public static string VEHICLEUNITS = "Vehicle units";
        public static string VERTICALANALYSIS = "Vertikale Analyse";
        public static string VERTICALCLEARANCE = "Lichtraumprofil";
        public static string VERTICALENVELOPEBUFFER = "Vertikaler Umgrenzungspuffer";
        public static string VERTICALSWEPTPATH = "Vertikale Analyse";
        public static string VIEW = "Ansicht";
        public static string VIEWCOLOR = "zur Anzeigefarbe";
        public static string WALLTOWALL = "Wand zu Wand";
        public static string WALLTOWALLRADIUS = "Wand-zu-Wand-Radius";
        public static string WARNING = "Warnung";
        public static string WHEELBASE = "Radstand ";
        public static string WHEELS = "Räder pro Achsseite";
        public static string WHEELSOUTLINE = "Kontur der Reifen";
        public static string WHEELTRACK = "Spurweite";
        public static string WIDTH = "Breite";
        public static string WIDTHUNIT = "Breite";
        public static string YES = "Ja";


        #endregion

    }

    #endregion

}
