/*
 * Gathers the string keys that the WPF layer uses to name its resources, sorted into nested static
 * classes by the kind of resource each key refers to: colors, numbers, fonts, brushes, drawings,
 * styles, templates, a converter, bitmaps, corner radii and thicknesses. Nothing here holds state
 * or runs logic. Every member is a const string, so a reference such as
 * ResourceKeys.Style.DefaultSlider is replaced by its literal text at compile time, and it can be
 * used anywhere a constant is required. At run time only the string value matters, and it matches
 * a resource only when it is exactly equal, case included.
 */
namespace Mitero.WPF.Utilities;

/// <summary>
/// Contains all resource keys for WPF resources.
/// </summary>
internal static class ResourceKeys
{
    #region Colors

    /// <summary>
    /// Keys for color resources; each value equals its member name. Inside ResourceKeys, an
    /// unqualified Color means this nested class rather than System.Windows.Media.Color, and the
    /// same shadowing applies to every other nested class named after a WPF type. Code added inside
    /// ResourceKeys that needs the real type must qualify it. Because the containing class is
    /// internal, these public members are still reachable only from within the assembly.
    /// </summary>
    public static class Color
    {
        #region default colors

        /// <summary>
        /// SliderBackground has no Color suffix, and it is a different string from
        /// SolidColorBrush.SliderBackgroundBrush, so the two keys are looked up independently.
        /// </summary>
        public const string SliderBackground = "SliderBackground";
        /// <summary>
        /// DisabledFillColor, DisabledFillColor2 and DisabledFillColor3 are three separate keys;
        /// the digit is part of the string, so each names its own resource.
        /// </summary>
        public const string DisabledFillColor = "DisabledFillColor";
        public const string DisabledFillColor2 = "DisabledFillColor2";
        public const string DisabledFillColor3 = "DisabledFillColor3";
        public const string DisabledTextBorderColor = "DisabledTextBorderColor";
        public const string WarningColor = "WarningColor";
        public const string MouseOverColor = "MouseOverColor";
        public const string MouseOverWhiteColor = "MouseOverWhiteColor";
        public const string PressedColor = "PressedColor";
        /// <summary>
        /// The capital A in InActive is part of the key. Resource keys are compared by string
        /// equality, which is case-sensitive, so InactiveMouseOverColor would not find this
        /// resource.
        /// </summary>
        public const string InActiveMouseOverColor = "InActiveMouseOverColor";
        public const string GraySelectedColor = "GraySelectedColor";
        public const string DefaultForegroundMidColor = "DefaultForegroundMidColor";
        /// <summary>
        /// DefaultForeground and DefaultBackground lack the Color suffix but are grouped with the
        /// color keys; the name alone does not show which kind of resource they label.
        /// </summary>
        public const string DefaultForeground = "DefaultForeground";
        public const string DefaultBackground = "DefaultBackground";
        public const string MidBlueThemeColor = "MidBlueThemeColor";
        public const string BlueThemeColor = "BlueThemeColor";
        public const string DisabledTextColor = "DisabledTextColor";
        public const string AlmostTransparentColor = "AlmostTransparentColor";
        public const string SvgIconsColor = "SvgIconsColor";
        public const string SvgMouseOverColor = "SvgMouseOverColor";
        public const string ButtonFontColor = "ButtonFontColor";

        #endregion
    }

    #endregion Colors

    #region Fonts and Text

    /// <summary>
    /// Keys for numeric resources, with font sizes and lengths mixed together and grouped by value
    /// type rather than by use. Inside ResourceKeys the identifier Double refers to this class,
    /// while the keyword double still means System.Double, so the two are not interchangeable in
    /// code placed here.
    /// </summary>
    public static class Double
    {
        #region default values

        /// <summary>
        /// The lower-case t in DefaultDialogtitleFontSize is part of the key, and any lookup must
        /// spell it the same way.
        /// </summary>
        public const string DefaultDialogtitleFontSize = "DefaultDialogtitleFontSize";
        public const string DefaultFontSize = "DefaultFontSize";
        public const string DefaultBodySize = "DefaultBodySize";
        /// <summary>
        /// ButtonRadiusValue is a numeric key and is separate from CornerRadius.ButtonCornerRadius
        /// further down. The two strings differ, so each one finds only its own resource.
        /// </summary>
        public const string ButtonRadiusValue = "ButtonRadiusValue";
        public const string ThumbCircleWidth = "ThumbCircleWidth";
        public const string CheckBoxLength = "CheckBoxLength";
        public const string GridLineWidth = "GridLineWidth";

        #endregion
    }

    /// <summary>
    /// Holds the single key AnimDuration. Within ResourceKeys, the name Duration refers to this
    /// class and not to System.Windows.Duration.
    /// </summary>
    public static class Duration
    {
        #region default values

        public const string AnimDuration = "AnimDuration";

        #endregion
    }

    /// <summary>
    /// Two keys for font families: FontIcon and DefaultFont are distinct strings. Inside
    /// ResourceKeys, FontFamily means this class rather than System.Windows.Media.FontFamily.
    /// </summary>
    public static class FontFamily
    {
        #region default values

        public const string FontIcon = "FontIcon";
        public const string DefaultFont = "DefaultFont";

        #endregion
    }

    /// <summary>
    /// Holds separate weight keys for general text and for button text, so the two can differ.
    /// Inside ResourceKeys this class name hides System.Windows.FontWeight.
    /// </summary>
    public static class FontWeight
    {
        public const string DefaultFontWeight = "DefaultFontWeight";
        public const string ButtonFontWeight = "ButtonFontWeight";
    }

    #endregion Fonts and Text

    #region Brushes

    /// <summary>
    /// Keys for solid brushes. A member whose name has underscores holds a dotted value, for
    /// example ComboBox_Pressed_Border holds "ComboBox.Pressed.Border", because a C# identifier
    /// cannot contain a dot. The dotted string is the key that is matched at run time. Names
    /// without underscores hold a value equal to the name.
    /// </summary>
    public static class SolidColorBrush
    {
        /// <summary>
        /// The dotted keys read as control, state, part. ComboBox_Pressed_Border means control
        /// ComboBox, state Pressed, part Border. The editable variants insert Editable, and
        /// sometimes Editable then Button, before the part, as in
        /// ComboBox.Pressed.Editable.Button.Background.
        /// </summary>
        public const string ComboBox_Pressed_Border = "ComboBox.Pressed.Border";

        /// <summary>
        /// Defines the brush for the vertical glyph in ComboBox DropDown-Button
        /// </summary>
        public const string ComboBox_Pressed_Glyph = "ComboBox.Pressed.Glyph";

        /// <summary>
        /// Defines the background brush for the MouseOver state of ComboBox TextBox
        /// </summary>
        public const string ComboBox_MouseOver_Editable_Button_Background = "ComboBox.MouseOver.Editable.Button.Background";

        /// <summary>
        /// Defines the background brush for the Disabled state of ComboBox
        /// </summary>
        public const string ComboBox_Disabled_Background = "ComboBox.Disabled.Background";

        /// <summary>
        /// Defines the MouseOver state background brush for editable ComboBox
        /// </summary>
        public const string ComboBox_MouseOver_Editable_Background = "ComboBox.MouseOver.Editable.Background";

        /// <summary>
        /// The compiler does not stop two constants from holding the same string. If two keys here
        /// ever shared a value, both would resolve to one resource, so each new value must stay
        /// unique.
        /// </summary>
        public const string ComboBox_MouseOver_Editable_Button_Border = "ComboBox.MouseOver.Editable.Button.Border";
        public const string ComboBox_Pressed_Editable_Border = "ComboBox.Pressed.Editable.Border";
        public const string ComboBox_Static_Background = "ComboBox.Static.Background";
        public const string ComboBox_Disabled_Editable_Border = "ComboBox.Disabled.Editable.Border";
        public const string ComboBox_Pressed_Editable_Button_Background = "ComboBox.Pressed.Editable.Button.Background";
        public const string ComboBox_Static_Editable_Button_Background = "ComboBox.Static.Editable.Button.Background";
        public const string ComboBox_Disabled_Editable_Button_Background = "ComboBox.Disabled.Editable.Button.Background";

        /// <summary>
        /// TextBox keys sit in this class beside the ComboBox ones and use the same dotted pattern.
        /// The other TextBox keys, for the Focus, MouseOver and Static borders, appear further
        /// down.
        /// </summary>
        public const string TextBox_Static_Background = "TextBox.Static.Background";

        /// <summary>
        /// Defines the border brush for the MouseOver state of ComboBox
        /// </summary>
        public const string ComboBox_MouseOver_Border = "ComboBox.MouseOver.Border";

        /// <summary>
        /// Defines the border brush for the MouseOver state of editable ComboBox
        /// </summary>
        public const string ComboBox_MouseOver_Editable_Border = "ComboBox.MouseOver.Editable.Border";

        /// <summary>
        /// Defines the border brush of the TextBox in editable ComboBox
        /// </summary>
        public const string ComboBox_Static_Editable_Button_Border = "ComboBox.Static.Editable.Button.Border";

        /// <summary>
        /// Defines the background brush of the TextBox in a disabled, editable ComboBox
        /// </summary>
        public const string ComboBox_Disabled_Editable_Background = "ComboBox.Disabled.Editable.Background";

        /// <summary>
        /// Defines the background brush in the MouseOver state of ComboBox
        /// </summary>
        public const string ComboBox_MouseOver_Background = "ComboBox.MouseOver.Background";

        /// <summary>
        /// Defines the brush for the vertical glyph in ComboBox
        /// </summary>
        public const string ComboBox_Static_Glyph = "ComboBox.Static.Glyph";

        /// <summary>
        /// Defines the background brush for the Pressed state of ComboBox
        /// </summary>
        public const string ComboBox_Pressed_Background = "ComboBox.Pressed.Background";

        /// <summary>
        /// Defines the brush for the glyph in the Disabled-State
        /// </summary>
        public const string ComboBox_Disabled_Glyph = "ComboBox.Disabled.Glyph";

        /// <summary>
        /// Defines the border brush for the Disabled state of ComboBox
        /// </summary>
        public const string ComboBox_Disabled_Border = "ComboBox.Disabled.Border";

        /// <summary>
        /// Defines the brush for the vertical glyph in ComboBox DropDown-Button
        /// </summary>
        public const string ComboBox_MouseOver_Glyph = "ComboBox.MouseOver.Glyph";

        /// <summary>
        /// Defines the BorderBrush for the ComboBox TextBox
        /// </summary>
        public const string ComboBox_Static_Editable_Border = "ComboBox.Static.Editable.Border";

        /// <summary>
        /// Defines the border brush of the TextBox in editable ComboBox for the Pressed state
        /// </summary>
        public const string ComboBox_Pressed_Editable_Button_Border = "ComboBox.Pressed.Editable.Button.Border";

        /// <summary>
        /// Defines the border brush for the Static state of ComboBox
        /// </summary>
        public const string ComboBox_Static_Border = "ComboBox.Static.Border";

        /// <summary>
        /// Defines the Static background brush for a editable ComboBox
        /// </summary>
        public const string ComboBox_Static_Editable_Background = "ComboBox.Static.Editable.Background";

        /// <summary>
        /// Defines the background brush of the TextBox in editable, pressed state ComboBox
        /// </summary>
        public const string ComboBox_Pressed_Editable_Background = "ComboBox.Pressed.Editable.Background";

        /// <summary>
        /// Defines the border brush for editable ComboBox in the Disabled state
        /// </summary>
        public const string ComboBox_Disabled_Editable_Button_Border = "ComboBox.Disabled.Editable.Button.Border";

        /// <summary>
        /// Defines the border brush of the Focus state of ComboBox TextBox
        /// </summary>
        public const string TextBox_Focus_Border = "TextBox.Focus.Border";

        /// <summary>
        /// Together with TextBox_Focus_Border above, these give the TextBox border three states:
        /// Focus, MouseOver and Static.
        /// </summary>
        public const string TextBox_MouseOver_Border = "TextBox.MouseOver.Border";
        public const string TextBox_Static_Border = "TextBox.Static.Border";

        /// <summary>
        /// Defines the default brush of a ControlForeground in a Disabled state.
        /// </summary>
        public const string ControlDisabledBrush = "ControlDisabledBrush";

        /// <summary>
        /// Defines the color of the highlight background of text selections.
        /// </summary>
        public const string HighlightBrush = "HighlightBrush";

        /// <summary>
        /// Defines the brush of a gridline in a DataGrid.
        /// </summary>
        public const string GridLineBrush = "GridLineBrush";

        /// <summary>
        /// Defines the color of text selections in an inactive state of the control.
        /// </summary>
        public const string InactiveSelectionHighlightBrush = "InactiveSelectionHighlightBrush";

        /// <summary>
        /// Defines the brush of an Arrow for the expand/collapse Button for child items in a TreeView.
        /// </summary>
        public const string TreeViewItem_TreeArrow_MouseOver_Checked_Stroke = "TreeViewItem.TreeArrow.MouseOver.Checked.Stroke";

        /// <summary>
        /// Defines the fill in the expand/collapse Button for child items in a TreeView.
        /// </summary>
        public const string TreeViewItem_TreeArrow_Static_Fill = "TreeViewItem.TreeArrow.Static.Fill";

        /// <summary>
        /// Defines the brush of an Arrow for the expand/collapse Button for child items in a TreeView.
        /// </summary>
        public const string TreeViewItem_TreeArrow_MouseOver_Stroke = "TreeViewItem.TreeArrow.MouseOver.Stroke";

        /// <summary>
        /// Defines the brush of an Arrow for the collapse Button for child items in a TreeView.
        /// </summary>
        public const string TreeViewItem_TreeArrow_Static_Checked_Stroke = "TreeViewItem.TreeArrow.Static.Checked.Stroke";

        /// <summary>
        /// Defines the brush of an Arrow for the expand/collapse Button for child items in a TreeView.
        /// </summary>
        public const string TreeViewItem_TreeArrow_Static_Stroke = "TreeViewItem.TreeArrow.Static.Stroke";

        /// <summary>
        /// Defines the fill in the collapse Button for child items in a TreeView.
        /// </summary>
        public const string TreeViewItem_TreeArrow_Static_Checked_Fill = "TreeViewItem.TreeArrow.Static.Checked.Fill";

        /// <summary>
        /// Defines the fill in the expand/collapse Button for child items in a TreeView.
        /// </summary>
        public const string TreeViewItem_TreeArrow_MouseOver_Checked_Fill = "TreeViewItem.TreeArrow.MouseOver.Checked.Fill";

        /// <summary>
        /// Defines the fill in the expand/collapse Button for child items in a TreeView.
        /// </summary>
        public const string TreeViewItem_TreeArrow_MouseOver_Fill = "TreeViewItem.TreeArrow.MouseOver.Fill";


        #region default values

        /// <summary>
        /// The RadioButton keys cover the Static, MouseOver, Pressed and Disabled states, but not
        /// every state has every part. Static has only a Glyph key. MouseOver and Pressed each have
        /// Glyph, Border and Background keys. Disabled has Glyph, Border and Background keys too.
        /// </summary>
        public const string RadioButton_MouseOver_Glyph = "RadioButton.MouseOver.Glyph";
        public const string RadioButton_MouseOver_Border = "RadioButton.MouseOver.Border";
        public const string RadioButton_Disabled_Background = "RadioButton.Disabled.Background";
        public const string RadioButton_Pressed_Glyph = "RadioButton.Pressed.Glyph";
        public const string RadioButton_Pressed_Border = "RadioButton.Pressed.Border";
        public const string RadioButton_Static_Glyph = "RadioButton.Static.Glyph";
        public const string RadioButton_Disabled_Glyph = "RadioButton.Disabled.Glyph";
        public const string RadioButton_Disabled_Border = "RadioButton.Disabled.Border";
        public const string RadioButton_MouseOver_Background = "RadioButton.MouseOver.Background";
        public const string RadioButton_Pressed_Background = "RadioButton.Pressed.Background";
        /// <summary>
        /// ButtonPressedBrush is a plain key, distinct from the dotted Button.Pressed.Background
        /// further down. The strings differ, so the two name separate resources.
        /// </summary>
        public const string ButtonPressedBrush = "ButtonPressedBrush";
        public const string ButtonFontBrush = "ButtonFontBrush";
        public const string ControlBackground = "ControlBackground";
        public const string ControlPressedBrush = "ControlPressedBrush";
        /// <summary>
        /// ControlDisabledBrush2 and ControlDisabledBrush3 are separate from ControlDisabledBrush,
        /// which is declared higher up with its own summary.
        /// </summary>
        public const string ControlDisabledBrush2 = "ControlDisabledBrush2";
        public const string ControlDisabledBrush3 = "ControlDisabledBrush3";
        public const string ControlFontBrush = "ControlFontBrush";
        public const string MenuItemMouseoverBackgroundBrush = "MenuItemMouseoverBackgroundBrush";

        public const string SvgMouseOverBrush = "SvgMouseOverBrush";
        public const string SliderBackgroundBrush = "SliderBackgroundBrush";
        public const string SliderThumbStrokBrush = "SliderThumbStrokBrush";
        public const string ButtonBackgroundBrush = "ButtonBackgroundBrush";
        public const string GraySelectedBrush = "GraySelectedBrush";
        public const string ControlMouseOverBrush = "ControlMouseOverBrush";
        public const string InActiveMouseOverBrush = "InActiveMouseOverBrush";
        public const string ControlBorderBrush = "ControlBorderBrush";
        public const string ControlBorderMidBrush = "ControlBorderMidBrush";
        public const string ControlBlueHighlightBrush = "ControlBlueHighlightBrush";
        public const string ControlInfoBrush = "ControlInfoBrush";
        public const string ControlWarningBrush = "ControlWarningBrush";
        public const string SvgIconsBrush = "SvgIconsBrush";
        public const string ControlDisabledTextBrush = "ControlDisabledTextBrush";
        public const string DisabledTextBorderBrush = "DisabledTextBorderBrush";
        public const string ControlMouseOverWhiteBrush = "ControlMouseOverWhiteBrush";
        /// <summary>
        /// AlmostTransparent is a brush key and differs from Color.AlmostTransparentColor. A lookup
        /// with one string never returns the resource stored under the other.
        /// </summary>
        public const string AlmostTransparent = "AlmostTransparent";
        public const string ControlBlueThemeBrush = "ControlBlueThemeBrush";
        public const string ControlForegroundBrush = "ControlForegroundBrush";
        /// <summary>
        /// The ListBox keys cover Static and Disabled, each with Background and Border. The Item
        /// keys carry no control prefix. Their states are MouseOver, SelectedActive and
        /// SelectedInactive, each with a Background key and a Border key.
        /// </summary>
        public const string ListBox_Disabled_Border = "ListBox.Disabled.Border";
        public const string Item_MouseOver_Background = "Item.MouseOver.Background";
        public const string ListBox_Disabled_Background = "ListBox.Disabled.Background";
        public const string Item_SelectedActive_Border = "Item.SelectedActive.Border";
        public const string ListBox_Static_Background = "ListBox.Static.Background";
        public const string Item_SelectedInactive_Background = "Item.SelectedInactive.Background";
        public const string Item_MouseOver_Border = "Item.MouseOver.Border";
        public const string Item_SelectedInactive_Border = "Item.SelectedInactive.Border";
        public const string Item_SelectedActive_Background = "Item.SelectedActive.Background";
        public const string ListBox_Static_Border = "ListBox.Static.Border";
        /// <summary>
        /// These TabItem keys cover Disabled, MouseOver, Static and Selected borders, plus Disabled
        /// and Selected backgrounds. The Static and MouseOver backgrounds are in
        /// LinearGradientBrush instead, so those two must be referenced through that class.
        /// </summary>
        public const string TabItem_Disabled_Border = "TabItem.Disabled.Border";
        public const string TabItem_Disabled_Background = "TabItem.Disabled.Background";
        public const string TabItem_MouseOver_Border = "TabItem.MouseOver.Border";
        public const string TabItem_Static_Border = "TabItem.Static.Border";
        public const string TabItem_Selected_Background = "TabItem.Selected.Background";
        public const string TabItem_Selected_Border = "TabItem.Selected.Border";
        /// <summary>
        /// The Button keys give Static, MouseOver, Pressed and Disabled each a Background key and a
        /// Border key. Disabled also has a Foreground key.
        /// </summary>
        public const string Button_MouseOver_Border = "Button.MouseOver.Border";
        public const string Button_Disabled_Border = "Button.Disabled.Border";
        public const string Button_Disabled_Foreground = "Button.Disabled.Foreground";
        public const string Button_MouseOver_Background = "Button.MouseOver.Background";
        public const string Button_Disabled_Background = "Button.Disabled.Background";
        public const string Button_Static_Border = "Button.Static.Border";
        public const string Button_Static_Background = "Button.Static.Background";
        public const string Button_Pressed_Background = "Button.Pressed.Background";
        public const string Button_Pressed_Border = "Button.Pressed.Border";
        #endregion
    }

    /// <summary>
    /// Keys for drawing brushes. Each key here has a counterpart in DrawingGroup, formed by a fixed
    /// rule. The db_ prefix is dropped, so db_Bus_Top becomes Bus_Top. The upper-case keys gain a
    /// suffix instead: _xaml for TYERWIDTH, TYERDIAMETER and OFFSETFROMPREVIOUSAXLE, and _GEO for
    /// the rest. The link exists only in the strings, so adding a key on one side alone leaves it
    /// without a partner.
    /// </summary>
    public static class DrawingBrush
    {
        /// <summary>
        /// The upper-case keys are kept exactly as written; a lookup must match both their spelling
        /// and their case.
        /// </summary>
        public const string MAXIMUMSTEERANGLE = "MAXIMUMSTEERANGLE";
        public const string LOCKTOLOCKTIMEFORWARD = "LOCKTOLOCKTIMEFORWARD";
        public const string CURBTOCURBRADIUS = "CURBTOCURBRADIUS";
        public const string MAXIMUMWHEELANGLE = "MAXIMUMWHEELANGLE";
        public const string WALLTOWALLRADIUS = "WALLTOWALLRADIUS";
        public const string COUPLINGS = "COUPLINGS";
        public const string TYERDIAMETER = "TYERDIAMETER";
        public const string REARCOUPLINGTHREEWHEELSHEIGHT = "REARCOUPLINGTHREEWHEELSHEIGHT";
        public const string REARCOUPLINGWIDTH = "REARCOUPLINGWIDTH";
        public const string REARCOUPLINGHEIGHT = "REARCOUPLINGHEIGHT";
        public const string REARCOUPLINGMAX = "REARCOUPLINGMAX";
        public const string REARCOUPLINGTHREEWHEELSFRONTOFFSET = "REARCOUPLINGTHREEWHEELSFRONTOFFSET";
        public const string REARCOUPLINGMAXTHREEWHEELS = "REARCOUPLINGMAXTHREEWHEELS";
        public const string REARCOUPLINGTHREEWHEELSREAROFFSET = "REARCOUPLINGTHREEWHEELSREAROFFSET";
        public const string TYERWIDTH = "TYERWIDTH";
        public const string OFFSETFROMPREVIOUSAXLE = "OFFSETFROMPREVIOUSAXLE";
        /// <summary>
        /// db_HorizontalArticulationAngle, db_TrailerRearAxle and db_VehicleRearAxle stand alone.
        /// From db_ArticulatedBus_Side onward, keys mostly come as a _Top view and a _Side view of
        /// one subject.
        /// </summary>
        public const string db_HorizontalArticulationAngle = "db_HorizontalArticulationAngle";
        public const string db_TrailerRearAxle = "db_TrailerRearAxle";
        public const string db_VehicleRearAxle = "db_VehicleRearAxle";
        public const string db_ArticulatedBus_Side = "db_ArticulatedBus_Side";
        public const string db_ArticulatedBus_Top = "db_ArticulatedBus_Top";
        public const string db_ArticulatedTrailer_Side = "db_ArticulatedTrailer_Side";
        public const string db_ArticulatedTrailer_Top = "db_ArticulatedTrailer_Top";
        /// <summary>
        /// The articulated trailer has two extra views, Middle_Top and Middle_Side, in addition to
        /// its plain Top and Side keys.
        /// </summary>
        public const string db_ArticulatedTrailer_Middle_Top = "db_ArticulatedTrailer_Middle_Top";
        public const string db_ArticulatedTrailer_Middle_Side = "db_ArticulatedTrailer_Middle_Side";
        public const string db_Bus_Top = "db_Bus_Top";
        public const string db_Bus_Side = "db_Bus_Side";
        public const string db_BusDoubleDecker_Side = "db_BusDoubleDecker_Side";
        public const string db_BusDoubleDecker_Top = "db_BusDoubleDecker_Top";
        public const string db_CamperVan_Top = "db_CamperVan_Top";
        public const string db_CamperVan_Side = "db_CamperVan_Side";
        /// <summary>
        /// Neighbouring Top and Side keys do not always share a stem. db_CrossOver_Top sits beside
        /// db_CrossOverPassanger_Side, and db_GarbageTruckLarge_Top beside db_GarbageLarge_Side.
        /// Building a key by appending _Top or _Side to a single stem therefore finds only one of
        /// each pair.
        /// </summary>
        public const string db_CrossOver_Top = "db_CrossOver_Top";
        public const string db_CrossOverPassanger_Side = "db_CrossOverPassanger_Side";
        public const string db_FIRETRUCKLARGE_Top = "db_FIRETRUCKLARGE_Top";
        public const string db_FIRETRUCKLARGE_Side = "db_FIRETRUCKLARGE_Side";
        public const string db_FireTruckSmall_Top = "db_FireTruckSmall_Top";
        public const string db_FireTruckSmall_Side = "db_FireTruckSmall_Side";
        public const string db_forkLift_Top = "db_forkLift_Top";
        public const string db_forkLift_Side = "db_forkLift_Side";
        public const string db_GarbageTruckLarge_Top = "db_GarbageTruckLarge_Top";
        public const string db_GarbageLarge_Side = "db_GarbageLarge_Side";
        public const string db_GarbageSmall_Top = "db_GarbageSmall_Top";
        public const string db_GarbageSmall_Side = "db_GarbageSmall_Side";
        /// <summary>
        /// db_minicar_Top and db_Minicar_Side differ in the case of the stem. Keys are compared
        /// exactly, so each must be written with its own casing.
        /// </summary>
        public const string db_minicar_Top = "db_minicar_Top";
        public const string db_Minicar_Side = "db_Minicar_Side";
        public const string db_MiniVan_Side = "db_MiniVan_Side";
        public const string db_MiniVan_Top = "db_MiniVan_Top";
        public const string db_Van_Top = "db_Van_Top";
        public const string db_Van_Side = "db_Van_Side";
        public const string db_Tractor_Top = "db_Tractor_Top";
        public const string db_Tractor_Side = "db_Tractor_Side";
        public const string db_TruckLarge_Top = "db_TruckLarge_Top";
        public const string db_TruckLarge_Side = "db_TruckLarge_Side";
        public const string db_TruckMedium_Top = "db_TruckMedium_Top";
        public const string db_TruckMedium_Side = "db_TruckMedium_Side";
        /// <summary>
        /// db_TruckMini_Side has no _Top counterpart in this class.
        /// </summary>
        public const string db_TruckMini_Side = "db_TruckMini_Side";
        public const string db_PassangerCar_Side = "db_PassangerCar_Side";
        public const string db_PassangerCar_Top = "db_PassangerCar_Top";
        public const string db_SemiTrailerTruck_Side = "db_SemiTrailerTruck_Side";
        public const string db_SemiTrailerTruck_Top = "db_SemiTrailerTruck_Top";
        public const string db_BasicTrailer_Side = "db_BasicTrailer_Side";
        public const string db_BasicTrailer_Top = "db_BasicTrailer_Top";
        public const string db_DrawBar_Side = "db_DrawBar_Side";
        public const string db_DrawBar_Top = "db_DrawBar_Top";
        public const string db_SemiTrailer_Side = "db_SemiTrailer_Side";
        public const string db_SemiTrailer_Top = "db_SemiTrailer_Top";
    }

    /// <summary>
    /// Drawing-group keys that mirror DrawingBrush one for one under the prefix and suffix rule
    /// described there. No string in this class starts with db_, and none of the upper-case ones
    /// lacks a suffix. As a result, no value here equals any value in DrawingBrush, and both sets
    /// can share one resource dictionary without a duplicate key.
    /// </summary>
    public static class DrawingGroup
    {

        public const string MAXIMUMWHEELANGLE_GEO = "MAXIMUMWHEELANGLE_GEO";
        public const string MAXIMUMSTEERANGLE_GEO = "MAXIMUMSTEERANGLE_GEO";
        public const string LOCKTOLOCKTIMEFORWARD_GEO = "LOCKTOLOCKTIMEFORWARD_GEO";
        public const string WALLTOWALLRADIUS_GEO = "WALLTOWALLRADIUS_GEO";
        public const string COUPLINGS_GEO = "COUPLINGS_GEO";
        public const string CURBTOCURBRADIUS_GEO = "CURBTOCURBRADIUS_GEO";
        /// <summary>
        /// The suffix is _xaml rather than _GEO here, and also for TYERDIAMETER_xaml and
        /// OFFSETFROMPREVIOUSAXLE_xaml. So these three keys cannot be derived by adding _GEO to the
        /// DrawingBrush name.
        /// </summary>
        public const string TYERWIDTH_xaml = "TYERWIDTH_xaml";
        public const string REARCOUPLINGTHREEWHEELSHEIGHT_GEO = "REARCOUPLINGTHREEWHEELSHEIGHT_GEO";
        public const string OFFSETFROMPREVIOUSAXLE_xaml = "OFFSETFROMPREVIOUSAXLE_xaml";
        public const string REARCOUPLINGWIDTH_GEO = "REARCOUPLINGWIDTH_GEO";
        public const string REARCOUPLINGTHREEWHEELSFRONTOFFSET_GEO = "REARCOUPLINGTHREEWHEELSFRONTOFFSET_GEO";
        public const string REARCOUPLINGTHREEWHEELSREAROFFSET_GEO = "REARCOUPLINGTHREEWHEELSREAROFFSET_GEO";
        public const string REARCOUPLINGMAX_GEO = "REARCOUPLINGMAX_GEO";
        public const string REARCOUPLINGHEIGHT_GEO = "REARCOUPLINGHEIGHT_GEO";
        public const string REARCOUPLINGMAXTHREEWHEELS_GEO = "REARCOUPLINGMAXTHREEWHEELS_GEO";
        public const string TYERDIAMETER_xaml = "TYERDIAMETER_xaml";
        /// <summary>
        /// From here on, each value equals the DrawingBrush value with db_ removed; for example,
        /// db_SemiTrailer_Top becomes SemiTrailer_Top. The same stem quirks and casing carry over,
        /// and TruckMini again has only a Side key.
        /// </summary>
        public const string HorizontalArticulationAngle = "HorizontalArticulationAngle";
        public const string TrailerRearAxle = "TrailerRearAxle";
        public const string VehicleRearAxle = "VehicleRearAxle";
        public const string ArticulatedBus_Side = "ArticulatedBus_Side";
        public const string ArticulatedBus_Top = "ArticulatedBus_Top";
        public const string ArticulatedTrailer_Side = "ArticulatedTrailer_Side";
        public const string ArticulatedTrailer_Top = "ArticulatedTrailer_Top";
        public const string ArticulatedTrailer_Middle_Top = "ArticulatedTrailer_Middle_Top";
        public const string ArticulatedTrailer_Middle_Side = "ArticulatedTrailer_Middle_Side";
        public const string Bus_Top = "Bus_Top";
        public const string Bus_Side = "Bus_Side";
        public const string BusDoubleDecker_Side = "BusDoubleDecker_Side";
        public const string BusDoubleDecker_Top = "BusDoubleDecker_Top";
        public const string CamperVan_Top = "CamperVan_Top";
        public const string CamperVan_Side = "CamperVan_Side";
        public const string CrossOver_Top = "CrossOver_Top";
        public const string CrossOverPassanger_Side = "CrossOverPassanger_Side";
        public const string FIRETRUCKLARGE_Top = "FIRETRUCKLARGE_Top";
        public const string FIRETRUCKLARGE_Side = "FIRETRUCKLARGE_Side";
        public const string FireTruckSmall_Top = "FireTruckSmall_Top";
        public const string FireTruckSmall_Side = "FireTruckSmall_Side";
        public const string forkLift_Top = "forkLift_Top";
        public const string forkLift_Side = "forkLift_Side";
        public const string GarbageTruckLarge_Top = "GarbageTruckLarge_Top";
        public const string GarbageLarge_Side = "GarbageLarge_Side";
        public const string GarbageSmall_Top = "GarbageSmall_Top";
        public const string GarbageSmall_Side = "GarbageSmall_Side";
        public const string minicar_Top = "minicar_Top";
        public const string Minicar_Side = "Minicar_Side";
        public const string MiniVan_Side = "MiniVan_Side";
        public const string MiniVan_Top = "MiniVan_Top";
        public const string Van_Top = "Van_Top";
        public const string Van_Side = "Van_Side";
        public const string Tractor_Top = "Tractor_Top";
        public const string Tractor_Side = "Tractor_Side";
        public const string TruckLarge_Top = "TruckLarge_Top";
        public const string TruckLarge_Side = "TruckLarge_Side";
        public const string TruckMedium_Top = "TruckMedium_Top";
        public const string TruckMedium_Side = "TruckMedium_Side";
        public const string TruckMini_Side = "TruckMini_Side";
        public const string PassangerCar_Side = "PassangerCar_Side";
        public const string PassangerCar_Top = "PassangerCar_Top";
        public const string SemiTrailerTruck_Side = "SemiTrailerTruck_Side";
        public const string SemiTrailerTruck_Top = "SemiTrailerTruck_Top";
        public const string BasicTrailer_Side = "BasicTrailer_Side";
        public const string BasicTrailer_Top = "BasicTrailer_Top";
        public const string DrawBar_Side = "DrawBar_Side";
        public const string DrawBar_Top = "DrawBar_Top";
        public const string SemiTrailer_Side = "SemiTrailer_Side";
        public const string SemiTrailer_Top = "SemiTrailer_Top";
    }
    
    /// <summary>
    /// Holds only the Static and MouseOver TabItem background keys. The remaining TabItem keys are
    /// in SolidColorBrush. Like the brush keys there, the dotted values are the real keys.
    /// </summary>
    public static class LinearGradientBrush
    {
        #region default values

        public const string TabItem_Static_Background = "TabItem.Static.Background";
        public const string TabItem_MouseOver_Background = "TabItem.MouseOver.Background";
        #endregion
    }

    #region Styles and Templates

    /// <summary>
    /// Keys for styles. Members named System_Windows_Controls_… or Mitero_WPF_Controls_… hold a
    /// dotted full type name, such as "System.Windows.Controls.Button", while the others hold their
    /// own name. These are still strings. WPF compares resource keys by equality, so a string key
    /// matches only a resource stored under that exact string, never one whose key is the Type
    /// object.
    /// </summary>
    public static class Style
    {
        public const string System_Windows_Controls_ToolTip = "System.Windows.Controls.ToolTip";

        /// <summary>
        /// FocusVisualStyle, DefaultControlFocusVisualStyle, OptionMarkFocusVisual and the later
        /// FocusVisual share a stem but are four distinct keys.
        /// </summary>
        public const string FocusVisualStyle = "FocusVisualStyle";
        public const string DefaultControlFocusVisualStyle = "DefaultControlFocusVisualStyle";
        public const string DefaultSeparator = "DefaultSeparator";
        public const string OptionMarkFocusVisual = "OptionMarkFocusVisual";
        public const string DialogBorder = "DialogBorder";
        public const string System_Windows_Controls_MenuItem = "System.Windows.Controls.MenuItem";
        public const string MenuItemStyle = "MenuItemStyle";
        /// <summary>
        /// Each type-name key is independent of the named styles beside it, such as UiButtonStyle.
        /// Choosing one string or the other selects a different resource.
        /// </summary>
        public const string Mitero_WPF_Controls_UIButton = "Mitero.WPF.Controls.UIButton";
        public const string UiButtonStyle = "UiButtonStyle";
        public const string DialogButtons = "DialogButtons";
        public const string CrossCloseStyle = "CrossCloseStyle";
        public const string IconButtonStyle = "IconButtonStyle";
        public const string ContextStyle = "ContextStyle";
        public const string RoundedButtonStyle = "RoundedButtonStyle";
        /// <summary>
        /// System.Windows.Controls.Button and DefaultButtonStyle are likewise two separate keys for
        /// styles associated by name with the same control.
        /// </summary>
        public const string System_Windows_Controls_Button = "System.Windows.Controls.Button";
        public const string DefaultButtonStyle = "DefaultButtonStyle";


        public const string DefaultUiTextBoxStyle = "DefaultUiTextBoxStyle";


        public const string Mitero_WPF_Controls_UiTextBlock = "Mitero.WPF.Controls.UiTextBlock";
        public const string DefaultTextBlockStyle = "DefaultTextBlockStyle";
        public const string DefaultHeaderTextBlockStyle = "DefaultHeaderTextBlockStyle";
        public const string System_Windows_Controls_TextBlock = "System.Windows.Controls.TextBlock";
        public const string DefaultContextStyle = "DefaultContextStyle";
        public const string System_Windows_Controls_ContextMenu = "System.Windows.Controls.ContextMenu";
        public const string System_Windows_Controls_ListBox = "System.Windows.Controls.ListBox";
        public const string ListBoxStyle1 = "ListBoxStyle1";
        public const string FocusVisual = "FocusVisual";
        public const string ListBoxItemContainerStyle1 = "ListBoxItemContainerStyle1";
        public const string Mitero_WPF_Controls_UIRadioButton = "Mitero.WPF.Controls.UIRadioButton";
        public const string TabItemStyle1 = "TabItemStyle1";
        public const string System_Windows_Controls_TabItem = "System.Windows.Controls.TabItem";
        public const string ToggleButtonStyle1 = "ToggleButtonStyle1";
        public const string ComboBoxEditableTextBox = "ComboBoxEditableTextBox";
        public const string Mitero_WPF_Controls_UiComboBox = "Mitero.WPF.Controls.UiComboBox";
        public const string ComboBoxToggleButton = "ComboBoxToggleButton";
        public const string System_Windows_Controls_ComboBoxItem = "System.Windows.Controls.ComboBoxItem";
        /// <summary>
        /// layout and knopKey begin with a lower-case letter, and that case must be kept in any
        /// lookup.
        /// </summary>
        public const string layout = "layout";
        public const string knopKey = "knopKey";
        public const string Mitero_WPF_Controls_SwitchToggle = "Mitero.WPF.Controls.SwitchToggle";
        public const string ToggleStyle = "ToggleStyle";
        public const string TrackBorderStyle = "TrackBorderStyle";
        public const string DefaultSlider = "DefaultSlider";
        public const string RemainingSliderButtonStyle = "RemainingSliderButtonStyle";
        public const string CircleThumbStyle = "CircleThumbStyle";
        public const string System_Windows_Controls_Slider = "System.Windows.Controls.Slider";
        public const string PassedSliderButtonStyle = "PassedSliderButtonStyle";
        /// <summary>
        /// DummyCheckBox, DefaultCheckBox, DefaultCheckBoxNoContent and the CheckBox type-name key
        /// are four separate strings. Each one resolves on its own.
        /// </summary>
        public const string DummyCheckBox = "DummyCheckBox";
        public const string DefaultCheckBox = "DefaultCheckBox";
        public const string System_Windows_Controls_CheckBox = "System.Windows.Controls.CheckBox";
        public const string DefaultCheckBoxNoContent = "DefaultCheckBoxNoContent";
        public const string Mitero_WPF_Controls_NumericUpDown = "Mitero.WPF.Controls.NumericUpDown";
        public const string DefaultTextBoxStyle = "DefaultTextBoxStyle";
        /// <summary>
        /// propertyTagStyle begins with a lower-case p, unlike most style keys, and it must be
        /// matched as written.
        /// </summary>
        public const string propertyTagStyle = "propertyTagStyle";
        public const string Mitero_WPF_Controls_TaggedTextBox = "Mitero.WPF.Controls.TaggedTextBox";
        /// <summary>
        /// SearchTextboxStyle and TaggedTextboxStyle write Textbox with a lower-case b, while the
        /// type-name keys use TextBox. Each key must be used with its own casing.
        /// </summary>
        public const string SearchTextboxStyle = "SearchTextboxStyle";
        public const string System_Windows_Controls_TextBox = "System.Windows.Controls.TextBox";
        public const string TaggedTextboxStyle = "TaggedTextboxStyle";
        public const string Mitero_WPF_Controls_SearchTextBox = "Mitero.WPF.Controls.SearchTextBox";
        /// <summary>
        /// The DataGrid keys pair the UIDataGrid type-name key with row, row header, column header,
        /// cell, drag-indicator and gripper style keys. Each is a distinct string.
        /// </summary>
        public const string DataGridDragIndicatorStyle1 = "DataGridDragIndicatorStyle1";
        public const string Mitero_WPF_Controls_UIDataGrid = "Mitero.WPF.Controls.UIDataGrid";
        public const string DataGridRowStyle1 = "DataGridRowStyle1";
        public const string DataGridRowHeaderStyle1 = "DataGridRowHeaderStyle1";
        public const string ColumnHeaderGripperStyle = "ColumnHeaderGripperStyle";
        public const string DataGridColumnHeaderStyle1 = "DataGridColumnHeaderStyle1";
        public const string DataGridCellStyle1 = "DataGridCellStyle1";
        public const string RowHeaderGripperStyle = "RowHeaderGripperStyle";
        /// <summary>
        /// The UITreeView type-name key stands beside ExpandCollapseToggleStyle and
        /// TreeViewItemStyle1, which are separate keys.
        /// </summary>
        public const string Mitero_WPF_Controls_UITreeView = "Mitero.WPF.Controls.UITreeView";
        public const string ExpandCollapseToggleStyle = "ExpandCollapseToggleStyle";
        public const string TreeViewItemStyle1 = "TreeViewItemStyle1";
        /// <summary>
        /// HasSideIcon and SeparatedContents close the style keys and, like the other plain names,
        /// hold values equal to their names.
        /// </summary>
        public const string HasSideIcon = "HasSideIcon";
        public const string SeparatedContents = "SeparatedContents";
    }

    #endregion Styles and Templates

    #endregion Brushes

    #region Templates

    /// <summary>
    /// Two data-template keys. Inside ResourceKeys this class hides System.Windows.DataTemplate.
    /// </summary>
    public static class DataTemplate
    {
        public const string CommandListTemplate = "CommandListTemplate";
        public const string TabItemHeaderTemplate1 = "TabItemHeaderTemplate1";
    }
    /// <summary>
    /// Control-template keys. HorizontalSlider is separate from Style.DefaultSlider and the Slider
    /// type-name key. ComboBoxTemplate and ComboBoxEditableTemplate are separate from
    /// Style.ComboBoxEditableTextBox and Style.ComboBoxToggleButton.
    /// </summary>
    public static class ControlTemplate
    {
        public const string UIRadioButtonTemplate = "UIRadioButtonTemplate";
        public const string ComboBoxTemplate = "ComboBoxTemplate";
        public const string ComboBoxEditableTemplate = "ComboBoxEditableTemplate";
        public const string HorizontalSlider = "HorizontalSlider";
    }

    /// <summary>
    /// Holds the single key for the menu item panel template. The class name hides the WPF
    /// ItemsPanelTemplate type inside ResourceKeys.
    /// </summary>
    public static class ItemsPanelTemplate
    {
        public const string MenuItemPanelTemplate = "MenuItemPanelTemplate";
    }

    /// <summary>
    /// Two lower-case keys, level1 and level2. Nothing in the code relates them beyond their names.
    /// </summary>
    public static class HierarchicalDataTemplate
    {
        public const string level1 = "level1";
        public const string level2 = "level2";
    }


    #endregion Templates

    #region Bools

    /// <summary>
    /// Named after the WPF converter type and holding its one key. Inside ResourceKeys, the bare
    /// name BooleanToVisibilityConverter refers to this class, so code placed here that needs the
    /// converter itself must qualify it with System.Windows.Controls.
    /// </summary>
    public static class BooleanToVisibilityConverter
    {
        public const string bool2VisibilityConverter = "bool2VisibilityConverter";
    }

    #endregion Bools

    #region Bitmaps

    /// <summary>
    /// Five bitmap keys, each value equal to its member name. Inside ResourceKeys, BitmapImage
    /// refers to this class rather than the imaging type.
    /// </summary>
    public static class BitmapImage
    {
        public const string Drive = "Drive";
        public const string GuidedDrive = "GuidedDrive";
        public const string VerticalAnalysis = "VerticalAnalysis";
        public const string ConflictDetection = "ConflictDetection";
        public const string VerticalReport = "VerticalReport";

    }

    #endregion Bitmaps

    #region Corners

    /// <summary>
    /// Holds one corner-radius key, which is separate from Double.ButtonRadiusValue.
    /// </summary>
    public static class CornerRadius
    {
        public const string ButtonCornerRadius = "ButtonCornerRadius";
    }

    #endregion Corners

    #region Thicknesses

    /// <summary>
    /// Three thickness keys, each value equal to its member name, with StackSepartor spelled as it
    /// stands; a lookup must match each one letter for letter.
    /// </summary>
    public static class Thickness
    {
        public const string TabBorderThickness = "TabBorderThickness";
        public const string StackSepartor = "StackSepartor";
        public const string WindowTitlePadding = "WindowTitlePadding";
    }

    #endregion Thicknesses
}
