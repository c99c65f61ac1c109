/*
 * Supplies French interface text as compile-time string constants, plus one CultureInfo for fr-FR.
 * There is no state apart from CULTURE, which is built once when the type is initialized. Const
 * values are copied into each calling assembly when it compiles, so edited text only reaches
 * callers after they are rebuilt, while CULTURE is read at run time. Several constants hold
 * identical text, so code that maps text back to a constant cannot tell those apart.
 */
using System;
using System.Globalization;

namespace Mitero.Shared.Langs
{
    /// <summary>
    /// Being static, the class cannot be instantiated or derived from; members are reached as
    /// StaticsFrench.NAME, and const members are implicitly static.
    /// </summary>
    public static class StaticsFrench
    {
        /// <summary>
        /// Readonly rather than const because a CultureInfo cannot be a compile-time constant. It
        /// is created when the type initializes, which reading the const members does not trigger
        /// since their values are compiled into the caller. If the constructor throws, the failure
        /// surfaces as a TypeInitializationException on access.
        /// </summary>
        public static readonly CultureInfo CULTURE = new CultureInfo("fr-FR");
        public const string ARTICULATEDBUS = "Bus articulé";
        public const string TURNPREDICTIONFORWARD = "Prédiction du virage avant";
        public const string TURNPREDICTIONREVERSE = "Prédiction du virage arrière";
        public const string MAXHORARTICULATIONANGLE = "Angle d'articulation horizontal max";
        public const string MAXVERTARTICULATIONANGLE = "Angle d'articulation vertical max";
        public const string ARTICULATIONANGLE = "Angle d'articulation";
        /// <summary>
        /// The three literals joined with + are folded by the compiler into one constant, so the
        /// value is still usable where a const is required. The \r\n pairs split it into a
        /// statement, a requirement and, after a blank line, a closing question. The first piece
        /// ends with a space before its line break.
        /// </summary>
        public const string INFO_Duplicate = "La duplication d'un véhicule n'est pas autorisée sans une bibliothèque personnalisée." +
                                                   " \r\nUne bibliothèque personnalisée doit être créée avant de dupliquer le véhicule." +
                                                   "\r\n\r\nSouhaitez-vous créer une bibliothèque personnalisée ?";
        public const string INFO_LIBRARYEDIT = "La bibliothèque ne peut pas être modifiée.";
        public const string ADDCATEGORY = "Ajouter une catégorie";
        public const string ADDNEWLIBRARY = "Ajouter une nouvelle bibliothèque";
        public const string ADDNEWVEHICLE = "Ajouter un nouveau véhicule";
        /// <summary>
        /// Ends in three ASCII periods, not a single ellipsis character; EDITCOPY,
        /// ENTERLIBRARYNAME, SELECTCOLOR, PLACEHOLDERSEARCH and SEARCH end the same way, so
        /// matching on this text must use the same dots.
        /// </summary>
        public const string ADDTRAILER = "Ajouter une remorque...";
        public const string ANIMATION = "Animation";
        public const string ARTICULATEDTRAILER = "Remorque articulée";
        public const string AXLE = "Essieu";
        public const string AXLESTRACES = "Traces des essieux";
        public const string AXLETYPE = "Type d'essieu";
        public const string BASICTRAILER = "Remorque de base";
        public const string BODYSTYLEPLAN = "Style de carrosserie - plan";
        public const string BODYSTYLEVERTICAL = "Style de carrosserie - vertical";
        public const string BROWSEFOLDER = "Parcourir le dossier";
        public const string BUS = "Bus";
        /// <summary>
        /// The bracketed short label is part of the text itself. CARGOSECTIONLENGTH, CHASSISWIDTH,
        /// EFFECTIVEWHEELBASE, FRONTOVERHANG, GROUNDCLEARANCE, HEIGHTUNIT, LENGTHUNIT, WIDTHUNIT
        /// and WHEELBASE carry one as well, so code that splits off or reads the label has to
        /// handle each of them.
        /// </summary>
        public const string CABINLENGTH = "Longueur de la cabine (CL)";
        public const string CALCULATEVALUEFORMAXSTEERINGANGLEFROM = "Définir la valeur pour l'angle de braquage maximal";
        public const string CAMPERVAN = "Camping-car";
        /// <summary>
        /// Holds the same text as UNDO, so the two show identically and a search by text finds
        /// both.
        /// </summary>
        public const string CANCEL = "Annuler";
        public const string CANTADDTRAILER = "Impossible d'ajouter la remorque";
        public const string CARGOSECTIONLENGTH = "Longueur de la section de chargement (CSL)";
        public const string CENTERLINE = "Ligne centrale";
        public const string CHASSISWIDTH = "Largeur du châssis (CW)";
        public const string CLEAR = "Effacer";
        public const string CLOSE = "Fermer";
        public const string CLOSE_DIALOG = "Fermer la boîte de dialogue";
        public const string COLOR = "Couleur";
        public const string CONFIRMREMOVECOMBINATION = "Êtes-vous sûr de vouloir supprimer l'unité sélectionnée ?";
        public const string CONFIRMREMOVELIBRARY = "Êtes-vous sûr de vouloir supprimer la bibliothèque ?";
        public const string CONTINUE_SIMULATION = "Continuer la simulation";
        public const string COUNTRY = "Pays";
        public const string COUPLINGOFFSET = "Décalage de l'attelage";
        public const string COUPLINGS = "Attelages";
        public const string CREATE = "Créer";
        public const string CREATE_GRAPH = "Créer un graphique";
        public const string CROSSOVER = "Croisement";
        public const string CURBTOCURB = "Bord à bord";
        public const string CURRENTRADIUS = "Rayon actuel";
        /// <summary>
        /// This entry and the two after it begin in lowercase, and nothing in this class changes
        /// that, so they appear lowercase wherever they are used as they stand.
        /// </summary>
        public const string CUSTOMIMPERIALLIBRARY = "bibliothèque impériale personnalisée";
        public const string CUSTOMLIBRARY = "bibliothèque personnalisée";
        public const string CUSTOMMETRICLIBRARY = "bibliothèque métrique personnalisée";
        public const string DEFAULT = "Par défaut";
        public const string DEFINEBODY = "Définir la carrosserie";
        public const string DELETE = "Supprimer";
        public const string DELETE_SEGMENT = "Supprimer le dernier segment";
        public const string DELETELIBRARY = "Supprimer la bibliothèque";
        public const string DELETETEMPLATE = "Supprimer le modèle";
        public const string DELETEVEHICLE = "Supprimer le véhicule";
        public const string DESCRIPTION = "Description";
        public const string DOUBLEDECKERBUS = "Bus à impériale";
        public const string DRAWBARTRAILER = "Barre de remorquage";
        public const string DRAWINGUNITS = "Unités de dessin";
        public const string DRIVE = "Conduire";
        public const string DRIVING = "Conduite";
        public const string DUPLICATE = "Dupliquer";
        public const string DUPLICATECOMBINATIONPREFIX = "Préfixe de combinaison dupliqué";
        public const string DUPLICATION = "Duplication";
        public const string EDIT = "Modifier";
        public const string EDITCOPY = "Modifier une copie...";
        public const string EDITTEMPLATE = "Modifier le modèle";
        public const string EFFECTIVEWHEELBASE = "Empattement effectif (EWB)";
        public const string ENTERLIBRARYNAME = "Entrez le nom de la bibliothèque...";
        public const string ENTERNEWNAME = "Entrez un nouveau nom";
        public const string ENVELOPE = "Enveloppe";
        public const string ERROR = "Erreur";
        public const string ERRORADDING = "Erreur lors de l'ajout";
        public const string EXPORT = "Exporter";
        public const string FIELDISEMPTY = "field is empty";
        public const string FIRETRUCKLARGE = "Grand camion de pompiers";
        public const string FIRETRUCKSMALL = "Petit camion de pompiers";
        public const string FIXED = "Fixe";
        public const string FORCESTRAIGHDRIVE = "Forcer la conduite en ligne droite";
        public const string FORKLIFT = "Chariot élévateur";
        public const string FORWARD = "Avant";
        public const string FORWARDPATHPREDICTION = "Prédiction de trajectoire avant";
        /// <summary>
        /// Same culture name that is passed to the CultureInfo constructor for CULTURE. The two are
        /// separate literals, so editing one leaves the other unchanged.
        /// </summary>
        public const string FRFR = "fr-FR";
        public const string FRONTAXLES = "Essieux avant";
        public const string FRONTCOUPLING = "Attelage avant";
        public const string FRONTOVERHANG = "Porte-à-faux avant (F)";
        /// <summary>
        /// M, FT, KMH and MILEH hold short unit symbols rather than words; FT holds the French
        /// abbreviation pi, not ft.
        /// </summary>
        public const string FT = "pi";
        public const string GARBAGETRUCKLARGE = "Grand camion à ordures";
        public const string GARBAGETRUCKSMALL = "Petit camion à ordures";
        public const string GENERAL = "Général";
        public const string GENERALDATA = "Données générales";
        public const string GENERALSETTINGS = "Paramètres généraux";
        public const string GENERALSETTINGSTEMPLATE = "Modèle de paramètres généraux";
        /// <summary>
        /// The single word stored here does not echo the key, so callers should reference the
        /// constant rather than look for wording that matches the name.
        /// </summary>
        public const string GENERATEDPARAMETERS = "Automatique";
        public const string GRAPH = "Graphique";
        public const string GROUNDCLEARANCE = "Garde au sol (GC)";
        /// <summary>
        /// HatchPattern on the next line uses mixed case, unlike its neighbours, as do REARAxle and
        /// VEHICLEenvelope. C# identifiers are case-sensitive, so references must use those exact
        /// spellings.
        /// </summary>
        public const string HATCH = "Hachures";
        public const string HatchPattern = "Motif de hachures";
        public const string HEAVYTRUCK = "Camion lourd";
        /// <summary>
        /// HEIGHT, LENGTH and WIDTH are plain words, while HEIGHTUNIT, LENGTHUNIT and WIDTHUNIT add
        /// a bracketed letter. Pick the variant that matches whether the letter should be shown.
        /// </summary>
        public const string HEIGHT = "Hauteur";
        public const string HEIGHTUNIT = "Hauteur (H)";
        public const string HIDE = "Cacher";
        public const string HIDEALL = "Tout cacher";
        public const string HORIZONTALANALYSIS = "Analyse horizontale";
        public const string HORIZONTALENVELOPEBUFFER = "Tampon d'enveloppe horizontal";
        /// <summary>
        /// Holds the same text as HORIZONTALANALYSIS, so the two labels cannot be told apart on
        /// screen.
        /// </summary>
        public const string HORIZONTALSWEPTPATH = "Analyse horizontale";
        public const string IMPERIAL = "Impérial";
        public const string IMPORT = "Importer";
        public const string INFO = "Info";
        public const string INNERTURN = "Virage intérieur";
        public const string INVALIDFILENAMECHARACTERS = "Le nom du modèle ne doit pas contenir de caractères spéciaux";
        public const string INVALIDPATHNAMECHARACTERS = "Le chemin ne doit pas contenir de caractères spéciaux";
        public const string KMH = "km/h";
        public const string BRIMERIX = "brimeRix";
        public const string LABELSHEIGHT = "Hauteur des étiquettes";
        public const string LENGTH = "Longueur";
        public const string LENGTHUNIT = "Longueur (L)";
        public const string LIBRARY = "Bibliothèque";
        public const string LIBRARYINFORMATION = "Informations sur la bibliothèque";
        public const string LIBRARYWITHTHESAMENAMEALREADYEXISTS = "Library with the same name already exists";
        public const string LOCKMINIMUM = "Verrouillage minimum";
        public const string LOCKTOLOCKTIMEFORWARD = "Temps de verrouillage avant";
        public const string LOCKTOLOCKTIMEREVERSE = "Temps de verrouillage arrière";
        public const string M = "m";
        public const string MAXIMUMWHEELANGLE = "Angle maximal des roues";
        public const string MAXSTEERINGANGLE = "Angle de braquage maximal";
        public const string METRIC = "Métrique";
        public const string MICRO = "Micro";
        /// <summary>
        /// Uses the typographic apostrophe U+2019, while entries such as AXLETYPE and
        /// INFO_Duplicate use the ASCII one. OFFSETFROMPREVIOUSAXLE, the rear-coupling notice,
        /// USERDEFINED and WHEELS also use U+2019, so exact string comparison has to keep the
        /// character as written.
        /// </summary>
        public const string MIDORDINATEDISTANCE = "Distance à l’ordonnée médiane";
        public const string MIDSIZETRUCK = "Camion de taille moyenne";
        public const string MILEH = "mile/h";
        public const string MISCELLANEOUS = "Divers";
        public const string MIXERTRUCK = "Camion toupie";
        /// <summary>
        /// The text is the key unchanged, so it reads the same in any language.
        /// </summary>
        public const string MSA = "MSA";
        public const string NAME = "Nom";
        public const string NEW = "Nouveau";
        public const string NO = "Non";
        public const string OFFSET = "Décalage";
        public const string OFFSETFROMPREVIOUSAXLE = "Décalage par rapport à l’essieu précédent";
        public const string OK = "Ok";
        public const string PASSENGERCAR = "Voiture de tourisme";
        public const string PATH = "Chemin";
        public const string PAUSE = "Pause";
        public const string PICKUP = "Pickup";
        public const string PICKVEHICLEPOSITION = "Choisir la position du véhicule";
        public const string PLACE_VEHICLE = "Placer le contour du véhicule";
        public const string PLACEHOLDERSEARCH = "Rechercher...";
        public const string PLACESTAMP = "Placer un tampon";
        /// <summary>
        /// Written entirely in capitals, unlike VERTICAL, which capitalizes only its first letter;
        /// the case shown is exactly this text.
        /// </summary>
        public const string PLAN = "PLAN";
        public const string PLAY = "Lecture";
        public const string PLEASESELECTATEMPLATETOPROCEED = "Veuillez sélectionner un modèle pour continuer.";
        public const string RADIUS = "Rayon";
        /// <summary>
        /// Holds the plural rear-axles label even though the key ends in singular Axle; FRONTAXLES
        /// is the matching front label.
        /// </summary>
        public const string REARAxle = "Essieux arrière";
        public const string REARCOUPLING = "Attelage arrière";
        public const string REFRESH = "Rafraîchir";
        public const string REMOVESTAMP = "Supprimer le tampon";
        public const string RENAME = "Renommer";
        public const string RENAMEPATH = "Renommer le chemin";
        public const string REVERSE = "Marche arrière";
        public const string REVERSEPATHPREDICTION = "Prédiction du chemin en marche arrière";
        public const string SCALEX = "Échelle X";
        public const string SCALEY = "Échelle Y";
        /// <summary>
        /// Identical to PLACEHOLDERSEARCH, so either constant can back the search prompt with the
        /// same result.
        /// </summary>
        public const string SEARCH = "Rechercher...";
        public const string SELECT = "Sélectionner";
        public const string SELECTAFOLDER = "Sélectionner un dossier";
        public const string SELECTATEMPLATE = "Sélectionner un modèle";
        public const string SELECTCOLOR = "Sélectionner une couleur...";
        /// <summary>
        /// Identical to SELECTAFOLDER.
        /// </summary>
        public const string SELECTFOLDER = "Sélectionner un dossier";
        public const string SELECTGENERALSETTINGSTEMPLATE = "Sélectionner un modèle de paramètres généraux";
        public const string SELECTTRAILERTYPE = "Sélectionner un type de remorque";
        public const string SELECTVIHECLELIBRARY = "Sélectionner la bibliothèque de véhicules";
        public const string SEMITRAILER = "Semi-remorque";
        public const string SEMITRAILERTRUCK = "Camion semi-remorque";
        public const string SETDEFAULT = "Définir par défaut";
        public const string SETDIRECTION = "Définir la direction";
        public const string SETTINGS = "Paramètres";
        public const string SETTINGSDIRECTORY = "Répertoire des paramètres";
        public const string SETTINGSFOLDERMUSTNOTBEEMPTY = "Le dossier des paramètres ne doit pas être vide";
        /// <summary>
        /// Holds the same text as INVALIDPATHNAMECHARACTERS, so the two messages cannot be told
        /// apart when shown.
        /// </summary>
        public const string SETTINGSFOLDERMUSTNOTBEWILD = "Le chemin ne doit pas contenir de caractères spéciaux";
        public const string SHOW = "Afficher";
        public const string SHOWLIBRARY = "Afficher la bibliothèque";
        public const string SHOWVEHICLEONLY = "Afficher uniquement le véhicule";
        public const string SIMULATIONASSISTANT = "Assistant de simulation";
        public const string SIMULATIONNAVIGATOR = "Navigateur de simulation";
        public const string SPEED = "Vitesse";
        public const string SPEEDRATE = "Taux de vitesse";
        public const string STEERING = "Direction";
        public const string SUCCESS = "Succès";
        public const string SWEPTPATH = "Trajectoire balayée";
        /// <summary>
        /// Shaped like a file name with a .bin extension and contains accented characters. Wherever
        /// it serves as a path, the file system receives those characters as written, and changing
        /// the text changes the name any such code reads or writes.
        /// </summary>
        public const string SWEPTPATHSETTINGSBIN = "TrajectoireBalayéeParamètres.bin";
        public const string TEMPLATE = "Modèle";
        public const string TEMPLATENAME = "Nom du modèle";
        public const string TEMPLATENAMEALREADYINUSE = "Nom de modèle déjà utilisé";
        public const string TEMPLATENAMEMUSTNOTBEEMPTY = "Le nom du modèle ne doit pas être vide";
        /// <summary>
        /// A single long sentence pair with no line breaks, unlike INFO_Duplicate, so any wrapping
        /// is left to the control that shows it.
        /// </summary>
        public const string THISVEHICLETYPEHASNOREARCOUPLINGPLEASEENABLEREARCOUPLINGPRIORADDINGANEWTRAILER = "Ce type de véhicule n’a pas d’attelage arrière. Veuillez activer l’attelage arrière avant d’ajouter une nouvelle remorque";
        public const string TRACTOR = "Tracteur";
        public const string TRAILER = "Remorque";
        public const string TRAILERTYPES = "Types de remorques";
        public const string TRANSPARENCY = "Transparence";
        public const string TRUCKLARGE = "Camion grand";
        public const string TRUCKMEDIUM = "Camion moyen";
        public const string TRUCKMINI = "Camion petit";
        public const string TURNING = "Virage";
        public const string TURNPREDICTION = "Prédiction du virage";
        public const string TURNWHEELSONSTOP = "Tourner les roues à l'arrêt";
        public const string TYPE = "Type";
        public const string TYREDIAMETER = "Diamètre du pneu";
        public const string TYREWIDTH = "Largeur du pneu";
        public const string UNABLETOACCESSTHISFOLDER = "Impossible d'accéder à ce dossier";
        public const string UNDEFINED = "Indéfini";
        /// <summary>
        /// Same text as CANCEL.
        /// </summary>
        public const string UNDO = "Annuler";
        public const string UNIT = "Unité";
        public const string UNITS = "Unités";
        public const string USERDEFINED = "Défini par l’utilisateur";
        public const string VAN = "Fourgonnette";
        public const string VANMINI = "Mini-fourgonnette";
        public const string VEHICLE = "Véhicule";
        public const string VEHICLEBODY = "Carrosserie du véhicule";
        public const string VEHICLEINFORMATION = "Informations sur le véhicule";
        public const string VEHICLELIBRARY = "Bibliothèque de véhicules";
        public const string VEHICLELIBRARYDIRECTORY = "Répertoire de la bibliothèque de véhicules";
        public const string VEHICLELIBRARYUNITSANDTEMPLATESETTINGSUNITSDONOTMATCH = "Les unités de la bibliothèque de véhicules et du modèle ne correspondent pas.";
        public const string VEHICLEPROFILE = "Profil du véhicule";
        public const string VEHICLESETTINGS = "Paramètres du véhicule";
        public const string VEHICLESPEED = "Vitesse du véhicule";
        public const string VEHICLESTEP = "Pas du véhicule";
        public const string VEHICLETYPE = "Type de véhicule";
        public const string VEHICLEUNITNAME = "Nom du véhicule";
        public const string VEHICLEUNITS = "Unités du véhicule";
        public const string VERTICAL = "Vertical";
        public const string VERTICALANALYSIS = "Analyse verticale";
        /// <summary>
        /// Holds the same text as VERTICALANALYSIS.
        /// </summary>
        public const string VERTICALSWEPTPATH = "Analyse verticale";
        public const string VIEW = "Vue";
        public const string VIEWCOLOR = "Couleur de la vue";
        public const string WALLTOWALL = "Mur à mur";
        public const string WALLTOWALLRADIUS = "Rayon mur à mur";
        public const string WARNING = "Avertissement";
        public const string WHEELBASE = "Empattement (WB)";
        /// <summary>
        /// The text narrows the plain key to wheels per axle side.
        /// </summary>
        public const string WHEELS = "Roues par côté d’essieu";
        public const string WHEELSOUTLINE = "Contour des roues";
        public const string WHEELTRACK = "Voie des roues";
        public const string WIDTH = "Largeur";
        public const string WIDTHUNIT = "Largeur (W)";
        public const string YES = "Oui";
        public const string ZOOM_GRAPH = "Zoomer sur le graphique";
        public const string ZOOM_SIMULATION = "Zoomer sur la simulation";
        public const string ZOOM_TO = "Zoomer vers";
        /// <summary>
        /// ENTITY and ENTITIES, and LAYER and LAYERS, come in singular and plural pairs, so a
        /// caller choosing a word by count needs both members of a pair. The entity words are
        /// lowercase, while the layer words are capitalized.
        /// </summary>
        public const string VEHICLEenvelope = "Vehicle envelope";
        public const string SELECTENTITIESINDRAWING = "Select entities in drawing";
        public const string ENTITY = "entity";
        public const string ENTITIES = "entities";
        public const string LAYER = "Layer";
        public const string LAYERS = "Layers";
        public const string SELECTED = "Selected";
        public const string VEHICLEENVELOPESAFETYBUFFER = "Vehicle envelope safety buffer";
    }
}
