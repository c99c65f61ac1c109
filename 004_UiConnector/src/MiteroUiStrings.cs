/*
 * Gathers the user-facing text of the swept path tools into one object: command prompts and
 * keywords, property grid categories and labels, unit names, warning and error messages, and
 * vehicle profile labels. The constructor passes each English source string through the Translate
 * extension from Mitero.Translations and stores the result in a string property with a private
 * setter, so every value is fixed once the object is built and can only be read afterwards.
 * Callers reach a shared copy through Instance(), which builds it on first use and returns that
 * same object on every later call. Four values are assigned as plain literals without Translate.
 * Nothing in the class reads its own properties, so the order of the assignments has no effect on
 * the values.
 */
using Mitero.Translations;

/// <summary>
/// Holds only string properties and the static instance, with no members that change state after
/// construction; adding a new text means adding one property and one assignment in the constructor.
/// </summary>
public class MiteroUiStrings
{
    /// <summary>
    /// Static, so it is shared by every caller of Instance(); it starts null, is set on the first
    /// Instance() call and is never cleared, so the stored strings come from a single run of the
    /// constructor for as long as the type stays loaded.
    /// </summary>
    static MiteroUiStrings? m_instance { get; set; }

    /// <summary>
    /// The first call finds m_instance null, builds the object, which runs every Translate call in
    /// the constructor, and stores it. Each later call skips construction and returns the stored
    /// object, so whatever Translate returned on that first call is what every later caller sees.
    /// </summary>
    public static MiteroUiStrings Instance()
    {
        if (m_instance==null) m_instance = new MiteroUiStrings();
        return m_instance;
    }

    /// <summary>
    /// Runs every translation up front. Each property must be set here: it is a non-nullable string
    /// with only a private setter, so no code outside this class can fill it, and one left out
    /// would stay null for every caller. Calling this constructor directly gives a separate object
    /// that repeats all Translate calls and is not the one Instance() returns.
    /// </summary>
    public MiteroUiStrings()
    {
        // Category names
        OpmCategoryName = "Mitero Swept Path".Translate();
        // The general, graph and profile category names carry the Mitero Swept Path prefix, while
        // Vehicle, Path, Envelope, the buffer, Axle Traces and Hatch are bare nouns.
        OpmCategoryNameVehicle = "Vehicle".Translate();
        OpmCategoryNamePath = "Path".Translate();
        OpmCategoryNameEnvelope = "Envelope".Translate();
        OpmCategoryNameEnvelopeBuffer = "Envelope Safety Buffer".Translate();
        OpmCategoryNameAxleTraces = "Axle Traces".Translate();
        OpmCategoryNameHatch = "Hatch".Translate();
        OpmCategoryNameGraph = "Mitero Swept Path Graph".Translate();
        OpmCategoryNameProfile = "Mitero Swept Path Profile".Translate();

        //Commands        
        SweptPathEntitySelectionPrompt = "Select a Swept path entity".Translate();
        // Selection prompts come in pairs: a request, and reject text for when the chosen entity
        // is of the wrong kind, as with the swept path entity and path entity strings here.
        SweptPathPathSelectionPrompt = "Select path entity".Translate();
        SweptPathEntitySelectionRejectPrompt = "Selected entity is not a Swept path entity".Translate();
        SweptPathPathSelectionRejectPrompt = "Selected entity is not a path entity".Translate();
        // This prompt ends in "or" and holds no options of its own; the keyword that follows it,
        // Continue, is a separate property.
        PickVehiclePositionPrompt = "Pick vehicle position or".Translate();
        ContinueSimulationKeyword = "Continue".Translate();
        PickTemplatePositionPrompt = "Pick template position".Translate();
        SelectVehicleDirectionPrompt = "Select vehicle direction".Translate();
        SelectAnalysisTypePrompt = "Select analysis type".Translate();
        SelectGraphPositionPrompt = "Pick graph position".Translate();
        // The simulation keywords are translated like the prompts, so the stored value is what
        // Translate returns and can differ from the English literal written here; code that
        // matches input against a keyword has to use the property, not the literal.
        SimulationForwardKeyward = "Forward".Translate();
        SimulationReverseKeyward = "Reverse".Translate();
        SimulationUndoKeyward = "Undo".Translate();
        SimulationSpiralKeyward = "Spiral".Translate();
        // This source text starts in lower case, unlike the other keywords, and Translate receives
        // it exactly as written.
        SimulationSpiralLessKeyward = "spiralLess".Translate();

        // Analysis types
        AnalysisTypeHorizontalKeyword = "Horizontal".Translate();
        // Conflicts is translated like the other keywords, but the two values assigned after it
        // are not.
        SimulationClashKeyward = "Conflicts".Translate();
        // SimulationClashOn and SimulationClashOff skip Translate, so they hold clashON and
        // clashOFF unchanged whatever the user's language.
        SimulationClashOn = "clashON";
        SimulationClashOff = "clashOFF";
        AnalysisTypeVerticalKeyword = "Vertical".Translate();
        SweptPathBodySelectPrompt = "Select vehicle body entity".Translate();
        SweptPathBodySelectionRejectPrompt = "Selected entity is not a vehicle body entity".Translate();
        // Like PickVehiclePositionPrompt, this text ends in "or" with nothing after it; the Select
        // and Close keywords assigned on the next two lines are stored separately.
        SweptPathBodyPointPrompt = "Pick vehicle body point or".Translate();
        SweptPathBodySelectEntityKeyword = "Select".Translate();
        SweptPathBodyCloseEntityKeyword = "Close".Translate();
        // These error texts end with an exclamation mark and are stored whole; nothing in this
        // class adds punctuation or context to them.
        SweptPathContinueRejectPrompt = "Selected analysis can't be continued!".Translate();
        SelectedGraphUnableToCreate = "Unable to create graph for selected entity!".Translate();
        SelectedGraphNoVerticalArticulation = "Selected analysis has no articulation angles!".Translate();
        SweptPathPathOffsetSelectionPrompt = "Enter path offset".Translate();
        SweptPathSelectClashes = "Select entities for conflict detection".Translate();

        // Settings Editor Dialog
        DefaultMatricTemplateName = "Metric";
        // Both default template names, Metric and Imperial, skip Translate as well, so they are
        // the same literal text in every language.
        DefaultImperialTemplateName = "Imperial";

        //Units
        UnitsUnitless = "Unitless".Translate();
        // Unit names cover Unitless and five length units from inches to meters; each is a
        // translated display name only, with no conversion factor attached here.
        UnitsInches = "Inches".Translate();
        UnitsMillimeters = "Millimeters".Translate();
        UnitsCentimeters = "Centimeters".Translate();
        UnitsDecimeters = "Decimeters".Translate();
        UnitsMeters = "Meters".Translate();

        // Simulation wrapper
        ErrorNoLibaries = "No libraries available!".Translate();
        // WarningSettingsDirChanged and WarningUnableToFindMessage are fragments with no object,
        // and WarningReportBlockMessage is lower case, so these need other text placed around them
        // before they read as a full message.
        ErrorNoSettingsTemplates = "No settings templates available!".Translate();
        WarningSettingsDirChanged = "Settings directory changed to".Translate();
        WarningDialogMessage = "Warning".Translate();
        WarningUnableToFindMessage = "Unable to find".Translate();
        WarningReportBlockMessage = "report block".Translate();
        WarningFolderEmptyFound = "Folder is empty".Translate();
        WarningEmptySettingsTemplatesFound = "Empty settings templates".Translate();
        WarningWrongLibraryFolder = "Wrong library folder".Translate();
        
        // Demo mode texts: a library name and a suffix, with the suffix passing its own
        // parentheses to Translate.
        SweptPathDModeLibraryName = "Demo vehicle library".Translate();
        SweptPathDModeSuffix = "(Demo)".Translate();
        
        // Property Names
        SweptPathPropertyName = "Analysis name".Translate();
        // Property grid labels; SweptPathPropertyName, the first of them, is assigned just above.
        SweptPathPropertyDescription = "Analysis description".Translate();
        SweptPathPropertyEnvelopeColor = "Envelope color".Translate();
        SweptPathPropertyPathColor = "Path color".Translate();
        SweptPathPropertyAxlesTracesColor = "Axles traces color".Translate();
        SweptPathPropertyVehicleColor = "Vehicle color".Translate();
        SweptPathPropertyShowEnvelope = "Show envelope".Translate();
        SweptPathPropertyShowPath = "Show path".Translate();
        SweptPathPropertyShowAxlesTraces = "Show axles traces".Translate();
        SweptPathPropertyShowHatch = "Show hatch".Translate();
        SweptPathPropertyPatternsHatch = "Hatch pattern".Translate();
        SweptPathPropertyTransparencyHatch = "Hatch transparency".Translate();
        SweptPathPropertyHatchColor = "Hatch color".Translate();
        SweptPathPropertyGraphOwnerName = "Owner analysis".Translate();
        SweptPathPropertyGraphXScale = "Scale X".Translate();
        SweptPathPropertyGraphYScale = "Scale Y".Translate();
        SweptPathPropertyGraphLabelsHeight = "Labels height".Translate();
        SweptPathPropertyGraphColor = "Graph view color".Translate();
        SweptPathPropertyVehicleName = "Vehicle name".Translate();
        SweptPathPropertyShowEnvelopeBuffer = "Show envelope safety buffer".Translate();
        SweptPathPropertyEnvelopeBuffer = "Envelope safety buffer".Translate();
        SweptPathPropertyEnvelopeBufferColor = "Envelope safety buffer color".Translate();
        SweptPathPropertyDrawingUnits = "Drawing units".Translate();
        SweptPathPropertyProfileGeneral = "Show general".Translate();
        SweptPathPropertyProfileAxles = "Show axles".Translate();
        SweptPathPropertyProfileSteering = "Show steering".Translate();
        SweptPathPropertyProfileCouplings = "Show couplings".Translate();
        SweptPathPropertyProfileDimColor = "Dimensions color".Translate();
        SweptPathPropertyProfileDimTxtSize = "Dimensions text height".Translate();
        SweptPathPropertyProfileTxtColor = "Text color".Translate();
        SweptPathPropertyProfileTxtSize = "Text height".Translate();

        // Linetype labels for the four drawn parts: envelope, axles traces, path and envelope
        // safety buffer.
        SweptPathPropertyEnvelopeLType = "Envelope linetype".Translate();
        SweptPathPropertyAxlesTracesLType = "Axles traces linetype".Translate();
        SweptPathPropertyPathLType = "Path linetype".Translate();
        SweptPathPropertyEnvelopeSafetyBufferLType = "Envelope safety buffer linetype".Translate();

        // Extract labels cover the same four drawn parts plus the hatch.
        SweptPathPropertyEnvelopeExtract = "Envelope extract".Translate();
        SweptPathPropertyBufferExtract = "Envelope safety buffer extract".Translate();
        SweptPathPropertyPathExtract = "Path extract".Translate();
        SweptPathPropertyAxlesTracesExtract = "Axles traces extract".Translate();
        SweptPathPropertyHatchExtract = "Hatch extract".Translate();

        // These three vehicle display labels are set in the property names group but declared
        // under the Vehicle/Trailer heading further down.
        SweptPathPropertyShowStartVehicle = "Show start vehicle".Translate();
        SweptPathPropertyShowEndVehicle = "Show end vehicle".Translate();
        SweptPathPropertyShowVehicleAtDirchange = "Show vehicle at dir. change".Translate();

        // Dynamic properties
        SweptPathUnmgdAxisName = "Axle".Translate();
        // SweptPathUnmgdAxisName, assigned just above, passes the same source text, Axle, as
        // SweptPathVehicleProfileAxle, and the direction values below share their source text with
        // the Forward and Reverse simulation keywords; they remain separate properties, so
        // changing one assignment leaves the others as they are.
        SweptPathUnmgdEntityTemplateName = "Analysis".Translate();
        // The Station:, Speed: and Direction: source texts end in a colon and have no trailing
        // space, so a value placed after them needs its own separator.
        SweptPathUnmgdDistancePrefix = "Station:".Translate();
        SweptPathUnmgdSpeedPrefix = "Speed:".Translate();
        SweptPathUnmgdDirection = "Direction:".Translate();
        SweptPathUnmgdDirectionForward = "Forward".Translate();
        SweptPathUnmgdDirectionReverse = "Reverse".Translate();

        // Vehicle Profile
        SweptPathVehicleProfileLength = "Length".Translate();
        // Length is assigned just above; the group goes on through general, axle, steering and
        // coupling fields.
        SweptPathVehicleProfileGeneral = "General".Translate();
        SweptPathVehicleProfileName = "Name".Translate();
        SweptPathVehicleProfileWidth = "Width".Translate();
        SweptPathVehicleProfileEWB = "EWB".Translate();
        SweptPathVehicleProfileFrontAxles = "Front axles".Translate();
        SweptPathVehicleProfileRearAxles = "Rear axles".Translate();
        SweptPathVehicleProfileNumAxles = "Number of axles".Translate();
        SweptPathVehicleProfileAxle = "Axle".Translate();
        SweptPathVehicleProfileWheeltrack = "Wheeltrack".Translate();
        SweptPathVehicleProfileOffsetFPA = "Offset from previous axle".Translate();
        SweptPathVehicleProfileAxleType = "Type".Translate();
        // The two axle type values, Fixed and Turning, follow the Type label they belong with.
        SweptPathVehicleProfileAxleTypeFixed = "Fixed".Translate();
        SweptPathVehicleProfileAxleTypeTurning = "Turning".Translate();
        SweptPathVehicleProfileSteering = "Steering".Translate();
        SweptPathVehicleProfileLtL = "Lock-to-lock time".Translate();
        SweptPathVehicleProfileMaxSteering = "Max. steering angle (virtual)".Translate();
        SweptPathVehicleProfileMaxWheelAngle = "Max. wheel angle".Translate();
        SweptPathVehicleProfileCurbToCurb = "Curb-To-Curb radius".Translate();
        SweptPathVehicleProfileWallToWall = "Wall-To-Wall radius".Translate();
        SweptPathVehicleProfileCouplings = "Couplings".Translate();
        SweptPathVehicleProfileOffset = "Offset".Translate();
        SweptPathVehicleProfileHeight = "Height".Translate();
        SweptPathVehicleProfileMaxHAngle = "Max. hor. articulation angle".Translate();
        SweptPathVehicleProfileMaxVAngle = "Max. vert. articulation angle".Translate();

        // Warning messages
        WarningInvalidName = "Invalid or empty vehicle/trailer name.".Translate();
        // Warnings come in pairs: a full sentence and a short Property label naming the field, as
        // with WarningInvalidName, assigned just above; the label's source text, Name, is also
        // used for SweptPathVehicleProfileName.
        WarningInvalidNameProperty = "Name".Translate();
        // WarningBlockDoesntExist is the only warning here with no matching Property label.
        WarningBlockDoesntExist = "Block file doesn't exists.".Translate();
        WarningInvalidCompositionName = "Invalid or empty vehicle/trailer composition name.".Translate();
        WarningInvalidCompositionNameProperty = "Composition Name".Translate();
        // The numeric checks named in these sentences all require a value greater than zero; the
        // steering warning alone says only that the value is invalid.
        WarningInvalidWheelbase = "Wheelbase should be greater than zero.".Translate();
        WarningInvalidWheelbaseProperty = "Wheelbase".Translate();
        WarningInvalidWidth = "Width should be greater than zero.".Translate();
        WarningInvalidWidthProperty = "Width".Translate();
        WarningInvalidHeight = "Height should be greater than zero.".Translate();
        WarningInvalidHeightProperty = "Height".Translate();
        WarningInvalidGroundClearance = "Ground clearance should be greater than zero.".Translate();
        WarningInvalidGroundClearanceProperty = "Ground clearance".Translate();
        WarningInvalidSteering = "Invalid steering value.".Translate();
        WarningInvalidSteeringProperty = "Steering".Translate();
        WarningInvalidLockToLock = "Lock-To-Lock time should be greater than zero.".Translate();
        WarningInvalidLockToLockProperty = "Lock-To-Lock".Translate();
    }

    // Commands
    public string SweptPathEntitySelectionPrompt { get; private set; }
    /// <summary>
    /// Command strings follow the constructor's Commands and Analysis types groups, though declared
    /// in a different order; only the constructor writes them, since each setter is private.
    /// </summary>
    public string SweptPathPathSelectionPrompt { get; private set; }
    public string SweptPathEntitySelectionRejectPrompt { get; private set; }
    public string SweptPathPathSelectionRejectPrompt { get; private set; }
    public string PickVehiclePositionPrompt { get; private set; }
    public string ContinueSimulationKeyword { get; private set; }
    public string PickTemplatePositionPrompt { get; private set; }
    public string SelectVehicleDirectionPrompt { get; private set; }
    public string SelectAnalysisTypePrompt { get; private set; }
    public string SelectGraphPositionPrompt { get; private set; }
    public string SimulationForwardKeyward { get; private set; }
    public string SimulationReverseKeyward { get; private set; }
    public string SimulationUndoKeyward { get; private set; }
    public string SimulationClashKeyward { get; private set; }
    /// <summary>
    /// Hold the untranslated clashON and clashOFF literals, unlike SimulationClashKeyward declared
    /// just above.
    /// </summary>
    public string SimulationClashOn { get; private set; }
    public string SimulationClashOff { get; private set; }
    public string SimulationSpiralKeyward { get; private set; }
    public string SimulationSpiralLessKeyward { get; private set; }
    public string AnalysisTypeHorizontalKeyword { get; private set; }
    public string AnalysisTypeVerticalKeyword { get; private set; }
    public string SweptPathBodySelectPrompt { get; private set; }
    public string SweptPathBodySelectionRejectPrompt { get; private set; }
    public string SweptPathBodyPointPrompt { get; private set; }
    public string SweptPathBodySelectEntityKeyword { get; private set; }
    public string SweptPathBodyCloseEntityKeyword { get; private set; }
    public string SweptPathContinueRejectPrompt { get; private set; }
    public string SelectedGraphUnableToCreate { get; private set; }
    public string SelectedGraphNoVerticalArticulation { get; private set; }
    public string SweptPathPathOffsetSelectionPrompt { get; private set; }
    public string SweptPathSelectClashes { get; private set; }
    
    // Settings Editor Dialog
    public string DefaultMatricTemplateName { get; private set; }
    public string DefaultImperialTemplateName { get; private set; }

    //Units
    public string UnitsUnitless { get; private set; }
    public string UnitsInches { get; private set; }
    public string UnitsMillimeters { get; private set; }
    public string UnitsCentimeters { get; private set; }
    public string UnitsDecimeters { get; private set; }
    public string UnitsMeters { get; private set; }

    // Simulation wrapper
    public string ErrorNoLibaries { get; private set; }
    public string ErrorNoSettingsTemplates { get; private set; }
    public string WarningSettingsDirChanged { get; private set; }
    public string WarningDialogMessage { get; private set; }
    public string WarningUnableToFindMessage { get; private set; }
    public string WarningReportBlockMessage { get; private set; }
    public string WarningFolderEmptyFound { get; private set; }
    public string WarningEmptySettingsTemplatesFound { get; private set; }
    public string WarningWrongLibraryFolder { get; private set; }
    
    /// <summary>
    /// Demo mode library name and its parenthesised suffix.
    /// </summary>
    public string SweptPathDModeLibraryName { get; private set; }
    public string SweptPathDModeSuffix { get; private set; }

    // Vehicle Profiles
    public string SweptPathVehicleProfileLength { get; private set; }
    public string SweptPathVehicleProfileGeneral { get; private set; }
    public string SweptPathVehicleProfileName { get; private set; }
    public string SweptPathVehicleProfileWidth { get; private set; }
    public string SweptPathVehicleProfileEWB { get; private set; }
    public string SweptPathVehicleProfileFrontAxles { get; private set; }
    public string SweptPathVehicleProfileRearAxles { get; private set; }
    public string SweptPathVehicleProfileNumAxles { get; private set; }
    public string SweptPathVehicleProfileAxle { get; private set; }
    public string SweptPathVehicleProfileWheeltrack { get; private set; }
    public string SweptPathVehicleProfileOffsetFPA { get; private set; }
    public string SweptPathVehicleProfileAxleType { get; private set; }
    public string SweptPathVehicleProfileAxleTypeFixed { get; private set; }
    public string SweptPathVehicleProfileAxleTypeTurning { get; private set; }
    public string SweptPathVehicleProfileSteering { get; private set; }
    public string SweptPathVehicleProfileLtL { get; private set; }
    public string SweptPathVehicleProfileMaxSteering { get; private set; }
    public string SweptPathVehicleProfileMaxWheelAngle { get; private set; }
    public string SweptPathVehicleProfileCurbToCurb { get; private set; }
    public string SweptPathVehicleProfileWallToWall { get; private set; }
    public string SweptPathVehicleProfileCouplings { get; private set; }
    public string SweptPathVehicleProfileOffset { get; private set; }
    public string SweptPathVehicleProfileHeight { get; private set; }
    public string SweptPathVehicleProfileMaxHAngle { get; private set; }
    public string SweptPathVehicleProfileMaxVAngle { get; private set; }

    // Category names
    public string OpmCategoryName { get; private set; }
    public string OpmCategoryNameVehicle { get; private set; }
    public string OpmCategoryNamePath { get; private set; }
    public string OpmCategoryNameEnvelope { get; private set; }
    public string OpmCategoryNameEnvelopeBuffer { get; private set; }
    public string OpmCategoryNameAxleTraces { get; private set; }
    public string OpmCategoryNameHatch { get; private set; }
    public string OpmCategoryNameGraph { get; private set; }
    public string OpmCategoryNameProfile { get; private set; }

    //Property Grid    
    public string SweptPathPropertyName { get; private set; }
    public string SweptPathPropertyDescription { get; private set; }
    public string SweptPathPropertyEnvelopeColor { get; private set; }
    public string SweptPathPropertyPathColor { get; private set; }
    public string SweptPathPropertyAxlesTracesColor { get; private set; }
    public string SweptPathPropertyVehicleColor { get; private set; }
    public string SweptPathPropertyShowEnvelope { get; private set; }
    public string SweptPathPropertyShowPath { get; private set; }
    public string SweptPathPropertyShowAxlesTraces { get; private set; }
    public string SweptPathPropertyShowHatch { get; private set; }
    public string SweptPathPropertyPatternsHatch { get; private set; }
    public string SweptPathPropertyTransparencyHatch { get; private set; }
    public string SweptPathPropertyHatchColor { get; private set; }
    public string SweptPathPropertyGraphOwnerName { get; private set; }
    public string SweptPathPropertyGraphXScale { get; private set; }
    public string SweptPathPropertyGraphYScale { get; private set; }
    public string SweptPathPropertyGraphLabelsHeight { get; private set; }
    public string SweptPathPropertyGraphColor { get; private set; }
    public string SweptPathPropertyVehicleName { get; private set; }
    public string SweptPathPropertyShowEnvelopeBuffer { get; private set; }
    public string SweptPathPropertyEnvelopeBuffer { get; private set; }
    public string SweptPathPropertyEnvelopeBufferColor { get; private set; }
    public string SweptPathPropertyDrawingUnits { get; private set; }
    public string SweptPathPropertyProfileGeneral { get; private set; }
    public string SweptPathPropertyProfileAxles { get; private set; }
    public string SweptPathPropertyProfileSteering { get; private set; }            
    public string SweptPathPropertyProfileCouplings { get; private set; }
    public string SweptPathPropertyProfileDimColor { get; private set; }
    public string SweptPathPropertyProfileDimTxtSize { get; private set; }
    public string SweptPathPropertyProfileTxtColor { get; private set; }
    public string SweptPathPropertyProfileTxtSize { get; private set; }
    public string SweptPathPropertyEnvelopeLType { get; private set; }
    public string SweptPathPropertyAxlesTracesLType { get; private set; }
    public string SweptPathPropertyPathLType { get; private set; }
    public string SweptPathPropertyEnvelopeSafetyBufferLType { get; private set; }
    public string SweptPathPropertyEnvelopeExtract { get; private set; }
    public string SweptPathPropertyBufferExtract { get; private set; }
    public string SweptPathPropertyPathExtract { get; private set; }
    public string SweptPathPropertyAxlesTracesExtract { get; private set; }
    public string SweptPathPropertyHatchExtract { get; private set; }

    // Vehicle/Trailer
    public string SweptPathPropertyShowStartVehicle { get; private set; }
    public string SweptPathPropertyShowEndVehicle { get; private set; }
    public string SweptPathPropertyShowVehicleAtDirchange { get; private set; }

    // Unmanaged Entities strings
    public string SweptPathUnmgdAxisName { get; private set; }
    public string SweptPathUnmgdEntityTemplateName { get; private set; }
    public string SweptPathUnmgdDistancePrefix { get; private set; }
    public string SweptPathUnmgdSpeedPrefix { get; private set; }
    public string SweptPathUnmgdDirection { get; private set; }    
    public string SweptPathUnmgdDirectionForward { get; private set; }
    public string SweptPathUnmgdDirectionReverse { get; private set; }

    // Warning messages
    public string WarningInvalidName { get; private set; }
    public string WarningInvalidNameProperty { get; private set; }
    public string WarningBlockDoesntExist { get; private set; }
    public string WarningInvalidCompositionName { get; private set; }
    public string WarningInvalidCompositionNameProperty { get; private set; }
    public string WarningInvalidWheelbase { get; private set; }
    public string WarningInvalidWheelbaseProperty { get; private set; }
    public string WarningInvalidWidth { get; private set; }
    public string WarningInvalidWidthProperty { get; private set; }
    public string WarningInvalidHeight { get; private set; }
    public string WarningInvalidHeightProperty { get; private set; }
    public string WarningInvalidGroundClearance { get; private set; }
    public string WarningInvalidGroundClearanceProperty { get; private set; }
    public string WarningInvalidSteering { get; private set; }
    public string WarningInvalidSteeringProperty { get; private set; }
    public string WarningInvalidLockToLock { get; private set; }
    /// <summary>
    /// Last of the pairs; its label, Lock-To-Lock, is capitalised differently from the Lock-to-lock
    /// time text used for SweptPathVehicleProfileLtL.
    /// </summary>
    public string WarningInvalidLockToLockProperty { get; private set; }
}
