/*
 * Holds compile-time string constants that name resources in the app's WPF resource dictionaries.
 * The constants are grouped into nested static classes by the kind of object each key should
 * return, such as colours, brushes, styles, templates, drawings, sizes and fonts. Nothing here
 * loads or checks a resource: code looks a resource up by passing one of these strings where WPF
 * takes a resource key, and the match is a whole-string, case-sensitive comparison with the key
 * written in the markup. Most values come from nameof, so each string equals its own identifier;
 * the rest are literals that hold dots, which an identifier can't contain. There is no state and
 * no call order. The one rule is that each string must stay equal to the key in the dictionaries.
 */
using System;

namespace Mitero.WPF.Utilities
{
    /// <summary>
    /// Being internal, these keys are visible only inside this assembly. Because they are const,
    /// their values are copied into each use at compile time. Inside this class, the nested names
    /// Color, Style, Double, Thickness, FontFamily, FontWeight, CornerRadius, Duration and the rest
    /// hide the WPF and System types of the same names, so code added here that needs those types
    /// must name them with their namespace.
    /// </summary>
    internal static class ResourceKeys
    {
        /// <summary>
        /// Keys whose resources are held as Color values rather than brushes. The grouping is by
        /// naming only, so nothing ties a key to its type; casting a Color resource to Brush at a
        /// lookup site throws. A colour key and its brush counterpart must differ in text, as
        /// SliderBackground here and SliderBackgroundBrush below do, because one dictionary can't
        /// hold two entries under the same key.
        /// </summary>
        public static class Color
        {
            /// <summary>
            /// nameof yields the identifier text, so this value is exactly "WarningColor". Renaming
            /// the constant with a refactoring tool changes the string too, and a dictionary entry
            /// still keyed with the old text then stops matching until it is renamed to the same
            /// letters.
            /// </summary>
            public const string WarningColor = nameof(WarningColor);
            public const string InActiveMouseOverColor = nameof(InActiveMouseOverColor);
            public const string SvgIconsColor = nameof(SvgIconsColor);
            public const string MidBlueThemeColor = nameof(MidBlueThemeColor);
            public const string GraySelectedColor = nameof(GraySelectedColor);
            public const string DefaultForegroundMidColor = nameof(DefaultForegroundMidColor);
            public const string SliderBackground = nameof(SliderBackground);
            public const string DisabledTextColor = nameof(DisabledTextColor);
            public const string MouseOverColor = nameof(MouseOverColor);
            /// <summary>
            /// DisabledFillColor, DisabledFillColor2 and DisabledFillColor3 are three unrelated
            /// keys. The digit is just part of the text, and a lookup of one never falls back to
            /// another.
            /// </summary>
            public const string DisabledFillColor3 = nameof(DisabledFillColor3);
            public const string DefaultForeground = nameof(DefaultForeground);
            public const string DisabledFillColor2 = nameof(DisabledFillColor2);
            public const string SvgMouseOverColor = nameof(SvgMouseOverColor);
            public const string DisabledFillColor = nameof(DisabledFillColor);
            public const string BlueThemeColor = nameof(BlueThemeColor);
            public const string AlmostTransparentColor = nameof(AlmostTransparentColor);
            public const string PressedColor = nameof(PressedColor);
            public const string ButtonFontColor = nameof(ButtonFontColor);
            public const string DefaultBackground = nameof(DefaultBackground);
            public const string DisabledTextBorderColor = nameof(DisabledTextBorderColor);
            public const string MouseOverWhiteColor = nameof(MouseOverWhiteColor);
        }
        /// <summary>
        /// Keys for DataTemplate resources that are applied by setting a template property to the
        /// looked-up object. A string key never acts as the implicit DataType key that WPF uses to
        /// pick a template on its own.
        /// </summary>
        public static class DataTemplate
        {
            public const string CommandListTemplate = nameof(CommandListTemplate);
            public const string TabItemHeaderTemplate1 = nameof(TabItemHeaderTemplate1);
            public const string DefaultHeaderContent = nameof(DefaultHeaderContent);
            /// <summary>
            /// Matching is by whole string, not by prefix, so a lookup of DefaultHeaderContent
            /// never returns the ToggleSwitch variant.
            /// </summary>
            public const string DefaultHeaderContentToggleSwitch = nameof(DefaultHeaderContentToggleSwitch);
        }

        /// <summary>
        /// Keys for Style resources, plus a few other entries listed in the same group. Two forms
        /// appear here: nameof keys whose text is the identifier, and literal keys whose text is a
        /// dotted full type name. In the literal keys, each underscore in the constant name stands
        /// for a dot in the value.
        /// </summary>
        public static class Style
        {
            public const string DefaultStackPanel = nameof(DefaultStackPanel);
            public const string FocusVisualStyle = nameof(FocusVisualStyle);
            /// <summary>
            /// The value is the type's full name as text. WPF keys implicit styles by the Type
            /// object itself, and a string never equals a Type, so a lookup with this string finds
            /// only a resource whose key is this same text.
            /// </summary>
            public const string System_Windows_Controls_StackPanel = "System.Windows.Controls.StackPanel";
            public const string System_Windows_Controls_ToolTip = "System.Windows.Controls.ToolTip";
            public const string OptionMarkFocusVisual = nameof(OptionMarkFocusVisual);
            public const string DefaultControlFocusVisualStyle = nameof(DefaultControlFocusVisualStyle);
            public const string DefaultSeparator = nameof(DefaultSeparator);
            public const string DialogBorder = nameof(DialogBorder);
            public const string MenuItemStyle = nameof(MenuItemStyle);
            public const string System_Windows_Controls_MenuItem = "System.Windows.Controls.MenuItem";
            public const string DialogButtons = nameof(DialogButtons);
            public const string UiButtonStyle = nameof(UiButtonStyle);
            public const string CrossCloseStyle = nameof(CrossCloseStyle);
            /// <summary>
            /// Being plain text rather than a name taken from the class, this literal stays
            /// "Mitero.WPF.Controls.UIButton" even if the control class is renamed or moved.
            /// </summary>
            public const string Mitero_WPF_Controls_UIButton = "Mitero.WPF.Controls.UIButton";
            public const string BorderedIconButtonStyle = nameof(BorderedIconButtonStyle);
            public const string IconButtonStyle = nameof(IconButtonStyle);
            public const string ContextStyle = nameof(ContextStyle);
            public const string RoundedButtonStyle = nameof(RoundedButtonStyle);
            public const string System_Windows_Controls_Button = "System.Windows.Controls.Button";
            public const string DefaultButtonStyle = nameof(DefaultButtonStyle);
            public const string MediumHeaderTextBlockStyle = nameof(MediumHeaderTextBlockStyle);
            public const string System_Windows_Controls_TextBlock = "System.Windows.Controls.TextBlock";
            public const string DefaultUiTextBoxStyle = nameof(DefaultUiTextBoxStyle);
            /// <summary>
            /// The control literals differ in case: UiTextBlock and UiComboBox use Ui, while
            /// UIButton, UITabControl and UIDataGrid use UI. Since the comparison is
            /// case-sensitive, a key built with the other casing finds nothing.
            /// </summary>
            public const string Mitero_WPF_Controls_UiTextBlock = "Mitero.WPF.Controls.UiTextBlock";
            public const string DefaultTextBlockStyle = nameof(DefaultTextBlockStyle);
            public const string DefaultHeaderTextBlockStyle = nameof(DefaultHeaderTextBlockStyle);
            public const string DefaultContextStyle = nameof(DefaultContextStyle);
            public const string System_Windows_Controls_ContextMenu = "System.Windows.Controls.ContextMenu";
            public const string System_Windows_Controls_ListBox = "System.Windows.Controls.ListBox";
            public const string ListBoxStyle1 = nameof(ListBoxStyle1);
            /// <summary>
            /// FocusVisual, FocusVisualStyle, OptionMarkFocusVisual and
            /// DefaultControlFocusVisualStyle are four separate keys, even though their names
            /// overlap.
            /// </summary>
            public const string FocusVisual = nameof(FocusVisual);
            public const string ListBoxItemContainerStyle1 = nameof(ListBoxItemContainerStyle1);
            public const string Mitero_WPF_Controls_UIRadioButton = "Mitero.WPF.Controls.UIRadioButton";
            public const string Mitero_WPF_Controls_UITabControl = "Mitero.WPF.Controls.UITabControl";
            public const string TabControlStyle1 = nameof(TabControlStyle1);
            public const string TabItemStyle1 = nameof(TabItemStyle1);
            public const string Mitero_WPF_Controls_UITabItem = "Mitero.WPF.Controls.UITabItem";
            public const string ToggleButtonStyle1 = nameof(ToggleButtonStyle1);
            public const string ComboBoxEditableTextBox = nameof(ComboBoxEditableTextBox);
            public const string ComboBoxToggleButton = nameof(ComboBoxToggleButton);
            public const string System_Windows_Controls_ComboBoxItem = "System.Windows.Controls.ComboBoxItem";
            public const string Mitero_WPF_Controls_UiComboBox = "Mitero.WPF.Controls.UiComboBox";
            public const string Mitero_WPF_Controls_SwitchToggle = "Mitero.WPF.Controls.SwitchToggle";
            /// <summary>
            /// These two are literals rather than nameof, yet each literal equals its own
            /// identifier. They work like the nameof keys, except that renaming the constant leaves
            /// the text, and so the dictionary match, unchanged.
            /// </summary>
            public const string layout = "layout";
            public const string knopKey = "knopKey";
            public const string ToggleStyle = nameof(ToggleStyle);
            public const string TrackBorderStyle = nameof(TrackBorderStyle);
            public const string DefaultSlider = nameof(DefaultSlider);
            public const string RemainingSliderButtonStyle = nameof(RemainingSliderButtonStyle);
            public const string CircleThumbStyle = nameof(CircleThumbStyle);
            public const string System_Windows_Controls_Slider = "System.Windows.Controls.Slider";
            public const string PassedSliderButtonStyle = nameof(PassedSliderButtonStyle);
            public const string DummyCheckBox = nameof(DummyCheckBox);
            public const string DefaultCheckBox = nameof(DefaultCheckBox);
            /// <summary>
            /// DefaultCheckBox and DefaultCheckBoxNoContent are distinct entries, so choosing one
            /// is a choice of key, not a setting on the other.
            /// </summary>
            public const string DefaultCheckBoxNoContent = nameof(DefaultCheckBoxNoContent);
            public const string System_Windows_Controls_CheckBox = "System.Windows.Controls.CheckBox";
            public const string Mitero_WPF_Controls_NumericUpDown = "Mitero.WPF.Controls.NumericUpDown";
            public const string Mitero_WPF_Controls_SearchTextBox = "Mitero.WPF.Controls.SearchTextBox";
            public const string DefaultTextBoxStyle = nameof(DefaultTextBoxStyle);
            /// <summary>
            /// nameof keeps the lowercase first letter, so the matching resource key must be
            /// "propertyTagStyle" exactly.
            /// </summary>
            public const string propertyTagStyle = nameof(propertyTagStyle);
            /// <summary>
            /// The key text has a lowercase b, "SearchTextboxStyle", while the control literal
            /// above spells SearchTextBox. Each key keeps its own spelling, and the two must not be
            /// aligned in one place only.
            /// </summary>
            public const string SearchTextboxStyle = nameof(SearchTextboxStyle);
            public const string System_Windows_Controls_TextBox = "System.Windows.Controls.TextBox";
            public const string Mitero_WPF_Controls_TaggedTextBox = "Mitero.WPF.Controls.TaggedTextBox";
            public const string TaggedTextboxStyle = nameof(TaggedTextboxStyle);
            public const string Mitero_WPF_Controls_UIDataGrid = "Mitero.WPF.Controls.UIDataGrid";
            /// <summary>
            /// The DataGrid keys cover separate parts of the grid: drag indicator, row, row header,
            /// column header, cell and the two grippers. Each part has its own key rather than one
            /// shared style.
            /// </summary>
            public const string DataGridDragIndicatorStyle1 = nameof(DataGridDragIndicatorStyle1);
            public const string DataGridRowStyle1 = nameof(DataGridRowStyle1);
            public const string DataGridRowHeaderStyle1 = nameof(DataGridRowHeaderStyle1);
            public const string ColumnHeaderGripperStyle = nameof(ColumnHeaderGripperStyle);
            public const string DataGridColumnHeaderStyle1 = nameof(DataGridColumnHeaderStyle1);
            public const string DataGridCellStyle1 = nameof(DataGridCellStyle1);
            public const string RowHeaderGripperStyle = nameof(RowHeaderGripperStyle);
            /// <summary>
            /// ExpandCollapseToggleStyle and TreeViewItemStyle1 sit beside the UITreeView literal.
            /// They are independent strings, and their order in this class has no effect.
            /// </summary>
            public const string ExpandCollapseToggleStyle = nameof(ExpandCollapseToggleStyle);
            public const string TreeViewItemStyle1 = nameof(TreeViewItemStyle1);
            public const string Mitero_WPF_Controls_UITreeView = "Mitero.WPF.Controls.UITreeView";
            public const string HasSideIcon = nameof(HasSideIcon);
            public const string SeparatedContents = nameof(SeparatedContents);
        }

        /// <summary>
        /// Keys for BitmapImage resources. Under WPF's default resource sharing, every lookup of
        /// one key in the same dictionary returns the same object, so a change made through one
        /// user is seen by all.
        /// </summary>
        public static class BitmapImage
        {
            public const string VerticalReport = nameof(VerticalReport);
            public const string GuidedDrive = nameof(GuidedDrive);
            public const string ConflictDetection = nameof(ConflictDetection);
            public const string Drive = nameof(Drive);
            public const string VerticalAnalysis = nameof(VerticalAnalysis);
        }

        /// <summary>
        /// Keys expected to return SolidColorBrush. The dotted literals follow a control, state,
        /// part pattern. For example, "Button.MouseOver.Border" is the button border in the
        /// mouse-over state, and the constant name swaps each dot for an underscore.
        /// </summary>
        public static class SolidColorBrush
        {
            public const string GraySelectedBrush = nameof(GraySelectedBrush);
            public const string ControlMouseOverBrush = nameof(ControlMouseOverBrush);
            public const string InActiveMouseOverBrush = nameof(InActiveMouseOverBrush);
            public const string ButtonBackgroundBrush = nameof(ButtonBackgroundBrush);
            public const string SvgMouseOverBrush = nameof(SvgMouseOverBrush);
            public const string ButtonPressedBrush = nameof(ButtonPressedBrush);
            public const string ControlBorderBrush = nameof(ControlBorderBrush);
            public const string ControlBackground = nameof(ControlBackground);
            public const string ControlBlueHighlightBrush = nameof(ControlBlueHighlightBrush);
            public const string ControlPressedBrush = nameof(ControlPressedBrush);
            public const string ControlDisabledBrush2 = nameof(ControlDisabledBrush2);
            public const string ControlDisabledBrush3 = nameof(ControlDisabledBrush3);
            public const string ButtonFontBrush = nameof(ButtonFontBrush);
            public const string SvgIconsBrush = nameof(SvgIconsBrush);
            public const string ControlWarningBrush = nameof(ControlWarningBrush);
            public const string ControlBorderMidBrush = nameof(ControlBorderMidBrush);
            /// <summary>
            /// The key text is exactly "SliderThumbStrokBrush", so the resource must carry the same
            /// letters.
            /// </summary>
            public const string SliderThumbStrokBrush = nameof(SliderThumbStrokBrush);
            public const string SliderBackgroundBrush = nameof(SliderBackgroundBrush);
            public const string ControlDisabledBrush = nameof(ControlDisabledBrush);
            public const string ControlDisabledTextBrush = nameof(ControlDisabledTextBrush);
            public const string ControlInfoBrush = nameof(ControlInfoBrush);
            public const string ControlMouseOverWhiteBrush = nameof(ControlMouseOverWhiteBrush);
            public const string DisabledTextBorderBrush = nameof(DisabledTextBorderBrush);
            public const string ControlFontBrush = nameof(ControlFontBrush);
            /// <summary>
            /// Unlike its neighbours, this key has no Brush suffix, while its colour counterpart is
            /// AlmostTransparentColor. The two texts differ, so both can live in one dictionary.
            /// </summary>
            public const string AlmostTransparent = nameof(AlmostTransparent);
            public const string ControlBlueThemeBrush = nameof(ControlBlueThemeBrush);
            public const string ControlForegroundBrush = nameof(ControlForegroundBrush);
            public const string MenuItemMouseoverBackgroundBrush = nameof(MenuItemMouseoverBackgroundBrush);
            /// <summary>
            /// The Item and ListBox keys pair a state (Static, MouseOver, SelectedActive,
            /// SelectedInactive or Disabled) with a part (Background or Border). For example,
            /// "Item.SelectedActive.Border" and "Item.SelectedActive.Background" are two separate
            /// lookups.
            /// </summary>
            public const string Item_SelectedActive_Border = "Item.SelectedActive.Border";
            public const string ListBox_Disabled_Border = "ListBox.Disabled.Border";
            public const string Item_MouseOver_Background = "Item.MouseOver.Background";
            public const string ListBox_Disabled_Background = "ListBox.Disabled.Background";
            public const string ListBox_Static_Background = "ListBox.Static.Background";
            public const string Item_SelectedInactive_Background = "Item.SelectedInactive.Background";
            public const string Item_MouseOver_Border = "Item.MouseOver.Border";
            public const string Item_SelectedInactive_Border = "Item.SelectedInactive.Border";
            public const string Item_SelectedActive_Background = "Item.SelectedActive.Background";
            public const string ListBox_Static_Border = "ListBox.Static.Border";
            /// <summary>
            /// The RadioButton keys add a Glyph part to Background and Border across the Static,
            /// MouseOver, Pressed and Disabled states. Static lists only a glyph key here.
            /// </summary>
            public const string RadioButton_MouseOver_Glyph = "RadioButton.MouseOver.Glyph";
            public const string RadioButton_Disabled_Glyph = "RadioButton.Disabled.Glyph";
            public const string RadioButton_Disabled_Border = "RadioButton.Disabled.Border";
            public const string RadioButton_MouseOver_Border = "RadioButton.MouseOver.Border";
            public const string RadioButton_MouseOver_Background = "RadioButton.MouseOver.Background";
            public const string RadioButton_Pressed_Glyph = "RadioButton.Pressed.Glyph";
            public const string RadioButton_Pressed_Border = "RadioButton.Pressed.Border";
            public const string RadioButton_Disabled_Background = "RadioButton.Disabled.Background";
            public const string RadioButton_Pressed_Background = "RadioButton.Pressed.Background";
            public const string RadioButton_Static_Glyph = "RadioButton.Static.Glyph";
            /// <summary>
            /// TabItem.Selected.Background and TabItem.Disabled.Background are listed as solid
            /// brushes, while the Static and MouseOver backgrounds are listed under
            /// LinearGradientBrush. Code that handles every TabItem background alike should use the
            /// common Brush type rather than either subclass.
            /// </summary>
            public const string TabItem_Selected_Background = "TabItem.Selected.Background";
            public const string TabItem_Selected_Border = "TabItem.Selected.Border";
            public const string TabItem_Disabled_Border = "TabItem.Disabled.Border";
            public const string TabItem_Disabled_Background = "TabItem.Disabled.Background";
            public const string TabItem_MouseOver_Border = "TabItem.MouseOver.Border";
            public const string TabItem_Static_Border = "TabItem.Static.Border";
            /// <summary>
            /// The Button keys use the same state and part pattern, with an extra Foreground entry
            /// for the Disabled state.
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
            /// <summary>
            /// The ComboBox keys come in three families. Plain keys look like
            /// "ComboBox.Static.Border". Editable keys look like "ComboBox.Static.Editable.Border",
            /// and editable-button keys look like "ComboBox.Static.Editable.Button.Border".
            /// Editable and Button are just extra segments of the text.
            /// </summary>
            public const string ComboBox_Pressed_Border = "ComboBox.Pressed.Border";
            public const string ComboBox_Pressed_Glyph = "ComboBox.Pressed.Glyph";
            public const string ComboBox_MouseOver_Editable_Button_Background = "ComboBox.MouseOver.Editable.Button.Background";
            public const string ComboBox_Disabled_Background = "ComboBox.Disabled.Background";
            public const string ComboBox_MouseOver_Editable_Background = "ComboBox.MouseOver.Editable.Background";
            public const string ComboBox_MouseOver_Editable_Button_Border = "ComboBox.MouseOver.Editable.Button.Border";
            public const string ComboBox_Pressed_Editable_Border = "ComboBox.Pressed.Editable.Border";
            public const string ComboBox_Static_Background = "ComboBox.Static.Background";
            public const string ComboBox_Disabled_Editable_Border = "ComboBox.Disabled.Editable.Border";
            public const string ComboBox_Pressed_Editable_Button_Background = "ComboBox.Pressed.Editable.Button.Background";
            public const string ComboBox_Static_Editable_Button_Background = "ComboBox.Static.Editable.Button.Background";
            public const string ComboBox_Disabled_Editable_Button_Background = "ComboBox.Disabled.Editable.Button.Background";
            /// <summary>
            /// The TextBox keys are mixed in with the ComboBox ones. Order within the class has no
            /// effect, since each constant stands alone.
            /// </summary>
            public const string TextBox_Static_Background = "TextBox.Static.Background";
            public const string ComboBox_MouseOver_Border = "ComboBox.MouseOver.Border";
            public const string ComboBox_MouseOver_Editable_Border = "ComboBox.MouseOver.Editable.Border";
            public const string ComboBox_Static_Editable_Button_Border = "ComboBox.Static.Editable.Button.Border";
            public const string ComboBox_Disabled_Editable_Background = "ComboBox.Disabled.Editable.Background";
            public const string ComboBox_MouseOver_Background = "ComboBox.MouseOver.Background";
            public const string ComboBox_Static_Glyph = "ComboBox.Static.Glyph";
            public const string ComboBox_Pressed_Background = "ComboBox.Pressed.Background";
            public const string ComboBox_Disabled_Glyph = "ComboBox.Disabled.Glyph";
            public const string ComboBox_Disabled_Border = "ComboBox.Disabled.Border";
            public const string ComboBox_MouseOver_Glyph = "ComboBox.MouseOver.Glyph";
            public const string ComboBox_Static_Editable_Border = "ComboBox.Static.Editable.Border";
            public const string ComboBox_Pressed_Editable_Button_Border = "ComboBox.Pressed.Editable.Button.Border";
            public const string ComboBox_Static_Border = "ComboBox.Static.Border";
            public const string ComboBox_Static_Editable_Background = "ComboBox.Static.Editable.Background";
            public const string ComboBox_Pressed_Editable_Background = "ComboBox.Pressed.Editable.Background";
            public const string ComboBox_Disabled_Editable_Button_Border = "ComboBox.Disabled.Editable.Button.Border";
            /// <summary>
            /// The TextBox border has Static, MouseOver and Focus keys, while only Static has a
            /// background key.
            /// </summary>
            public const string TextBox_Focus_Border = "TextBox.Focus.Border";
            public const string TextBox_MouseOver_Border = "TextBox.MouseOver.Border";
            public const string TextBox_Static_Border = "TextBox.Static.Border";
            /// <summary>
            /// HighlightBrush and InactiveSelectionHighlightBrush are plain nameof keys with no
            /// dots, unlike the state-pattern keys around them.
            /// </summary>
            public const string HighlightBrush = nameof(HighlightBrush);
            public const string InactiveSelectionHighlightBrush = nameof(InactiveSelectionHighlightBrush);
            /// <summary>
            /// The TreeArrow keys cross two states (Static and MouseOver), checked or not, with two
            /// parts (Fill and Stroke), which gives the eight combinations listed. For example,
            /// "TreeViewItem.TreeArrow.MouseOver.Checked.Fill" is one of the eight.
            /// </summary>
            public const string TreeViewItem_TreeArrow_MouseOver_Checked_Stroke = "TreeViewItem.TreeArrow.MouseOver.Checked.Stroke";
            public const string TreeViewItem_TreeArrow_Static_Fill = "TreeViewItem.TreeArrow.Static.Fill";
            public const string TreeViewItem_TreeArrow_MouseOver_Stroke = "TreeViewItem.TreeArrow.MouseOver.Stroke";
            public const string TreeViewItem_TreeArrow_Static_Checked_Stroke = "TreeViewItem.TreeArrow.Static.Checked.Stroke";
            public const string TreeViewItem_TreeArrow_Static_Stroke = "TreeViewItem.TreeArrow.Static.Stroke";
            public const string TreeViewItem_TreeArrow_Static_Checked_Fill = "TreeViewItem.TreeArrow.Static.Checked.Fill";
            public const string TreeViewItem_TreeArrow_MouseOver_Checked_Fill = "TreeViewItem.TreeArrow.MouseOver.Checked.Fill";
            public const string TreeViewItem_TreeArrow_MouseOver_Fill = "TreeViewItem.TreeArrow.MouseOver.Fill";
        }

        /// <summary>
        /// Keys expected to return LinearGradientBrush. Both belong to the TabItem state family
        /// above, which keeps its other entries in the SolidColorBrush group.
        /// </summary>
        public static class LinearGradientBrush
        {
            public const string TabItem_Static_Background = "TabItem.Static.Background";
            public const string TabItem_MouseOver_Background = "TabItem.MouseOver.Background";
        }
        /// <summary>
        /// Keys for Thickness values. Inside ResourceKeys, the name Thickness means this class, not
        /// System.Windows.Thickness.
        /// </summary>
        public static class Thickness
        {
            public const string HorizontalGap = nameof(HorizontalGap);
            public const string VerticalGap = nameof(VerticalGap);
            /// <summary>
            /// The key text is exactly "StackSepartor", so the resource must use the same letters.
            /// </summary>
            public const string StackSepartor = nameof(StackSepartor);
            public const string WindowTitlePadding = nameof(WindowTitlePadding);
        }
        /// <summary>
        /// Keys for DrawingGroup resources: diagrams for vehicle parameters, then vehicle outlines.
        /// Most of them pair with a DrawingBrush key. Parameter drawings add _GEO or _xaml to the
        /// brush's stem, as "COUPLINGS_GEO" here pairs with "COUPLINGS" there and "cube_xaml" with
        /// "db_cube_xaml". The differing text is what lets both kinds sit in one dictionary.
        /// </summary>
        public static class DrawingGroup
        {
            public const string cube_xaml = nameof(cube_xaml);
            public const string MAXIMUMWHEELANGLE_GEO = nameof(MAXIMUMWHEELANGLE_GEO);
            public const string MAXIMUMSTEERANGLE_GEO = nameof(MAXIMUMSTEERANGLE_GEO);
            public const string LOCKTOLOCKTIMEFORWARD_GEO = nameof(LOCKTOLOCKTIMEFORWARD_GEO);
            public const string WALLTOWALLRADIUS_GEO = nameof(WALLTOWALLRADIUS_GEO);
            public const string COUPLINGS_GEO = nameof(COUPLINGS_GEO);
            public const string CURBTOCURBRADIUS_GEO = nameof(CURBTOCURBRADIUS_GEO);
            public const string TYERWIDTH_xaml = nameof(TYERWIDTH_xaml);
            public const string REARCOUPLINGTHREEWHEELSHEIGHT_GEO = nameof(REARCOUPLINGTHREEWHEELSHEIGHT_GEO);
            public const string OFFSETFROMPREVIOUSAXLE_xaml = nameof(OFFSETFROMPREVIOUSAXLE_xaml);
            public const string REARCOUPLINGWIDTH_GEO = nameof(REARCOUPLINGWIDTH_GEO);
            public const string REARCOUPLINGTHREEWHEELSFRONTOFFSET_GEO = nameof(REARCOUPLINGTHREEWHEELSFRONTOFFSET_GEO);
            public const string REARCOUPLINGTHREEWHEELSREAROFFSET_GEO = nameof(REARCOUPLINGTHREEWHEELSREAROFFSET_GEO);
            public const string REARCOUPLINGMAX_GEO = nameof(REARCOUPLINGMAX_GEO);
            public const string REARCOUPLINGHEIGHT_GEO = nameof(REARCOUPLINGHEIGHT_GEO);
            public const string REARCOUPLINGMAXTHREEWHEELS_GEO = nameof(REARCOUPLINGMAXTHREEWHEELS_GEO);
            public const string TYERDIAMETER_xaml = nameof(TYERDIAMETER_xaml);
            /// <summary>
            /// From this entry on, the partner brush key puts db_ in front instead of the drawing
            /// taking a suffix. For example, "TrailerRearAxle" here pairs with
            /// "db_TrailerRearAxle".
            /// </summary>
            public const string HorizontalArticulationAngle = nameof(HorizontalArticulationAngle);
            public const string TrailerRearAxle = nameof(TrailerRearAxle);
            public const string VehicleRearAxle = nameof(VehicleRearAxle);
            /// <summary>
            /// Vehicle drawings mostly come in Side and Top pairs under a shared stem, such as
            /// "Bus_Top" and "Bus_Side". The entries below show where the stems break that pattern.
            /// </summary>
            public const string ArticulatedBus_Side = nameof(ArticulatedBus_Side);
            public const string ArticulatedBus_Top = nameof(ArticulatedBus_Top);
            public const string ArticulatedTrailer_Side = nameof(ArticulatedTrailer_Side);
            public const string ArticulatedTrailer_Top = nameof(ArticulatedTrailer_Top);
            public const string ArticulatedTrailer_Middle_Top = nameof(ArticulatedTrailer_Middle_Top);
            public const string ArticulatedTrailer_Middle_Side = nameof(ArticulatedTrailer_Middle_Side);
            public const string Bus_Top = nameof(Bus_Top);
            public const string Bus_Side = nameof(Bus_Side);
            public const string BusDoubleDecker_Side = nameof(BusDoubleDecker_Side);
            public const string BusDoubleDecker_Top = nameof(BusDoubleDecker_Top);
            public const string CamperVan_Top = nameof(CamperVan_Top);
            public const string CamperVan_Side = nameof(CamperVan_Side);
            /// <summary>
            /// The Top and Side stems differ here: "CrossOver_Top" pairs with
            /// "CrossOverPassanger_Side". Replacing "_Top" with "_Side" would give
            /// "CrossOver_Side", which is not a key.
            /// </summary>
            public const string CrossOver_Top = nameof(CrossOver_Top);
            public const string CrossOverPassanger_Side = nameof(CrossOverPassanger_Side);
            /// <summary>
            /// The casing differs between vehicles: "FIRETRUCKLARGE_Top" is uppercase, while
            /// "FireTruckSmall_Top" and "forkLift_Top" are mixed. Each lookup must use the exact
            /// case.
            /// </summary>
            public const string FIRETRUCKLARGE_Top = nameof(FIRETRUCKLARGE_Top);
            public const string FIRETRUCKLARGE_Side = nameof(FIRETRUCKLARGE_Side);
            public const string FireTruckSmall_Top = nameof(FireTruckSmall_Top);
            public const string FireTruckSmall_Side = nameof(FireTruckSmall_Side);
            public const string forkLift_Top = nameof(forkLift_Top);
            public const string forkLift_Side = nameof(forkLift_Side);
            /// <summary>
            /// "GarbageTruckLarge_Top" pairs with "GarbageLarge_Side". A string edit from the Top
            /// key would produce "GarbageTruckLarge_Side", which does not exist.
            /// </summary>
            public const string GarbageTruckLarge_Top = nameof(GarbageTruckLarge_Top);
            public const string GarbageLarge_Side = nameof(GarbageLarge_Side);
            public const string GarbageSmall_Top = nameof(GarbageSmall_Top);
            public const string GarbageSmall_Side = nameof(GarbageSmall_Side);
            /// <summary>
            /// "minicar_Top" and "Minicar_Side" differ in the case of the first letter, so a lookup
            /// of "Minicar_Top" finds nothing.
            /// </summary>
            public const string minicar_Top = nameof(minicar_Top);
            public const string Minicar_Side = nameof(Minicar_Side);
            public const string MiniVan_Side = nameof(MiniVan_Side);
            public const string MiniVan_Top = nameof(MiniVan_Top);
            public const string Van_Top = nameof(Van_Top);
            public const string Van_Side = nameof(Van_Side);
            public const string Tractor_Top = nameof(Tractor_Top);
            public const string Tractor_Side = nameof(Tractor_Side);
            public const string TruckLarge_Top = nameof(TruckLarge_Top);
            public const string TruckLarge_Side = nameof(TruckLarge_Side);
            public const string TruckMedium_Top = nameof(TruckMedium_Top);
            public const string TruckMedium_Side = nameof(TruckMedium_Side);
            /// <summary>
            /// TruckMini has only a Side key. Any code that expects both views for every vehicle
            /// must handle the missing Top.
            /// </summary>
            public const string TruckMini_Side = nameof(TruckMini_Side);
            public const string PassangerCar_Side = nameof(PassangerCar_Side);
            public const string PassangerCar_Top = nameof(PassangerCar_Top);
            public const string SemiTrailerTruck_Side = nameof(SemiTrailerTruck_Side);
            public const string SemiTrailerTruck_Top = nameof(SemiTrailerTruck_Top);
            public const string BasicTrailer_Side = nameof(BasicTrailer_Side);
            public const string BasicTrailer_Top = nameof(BasicTrailer_Top);
            public const string DrawBar_Side = nameof(DrawBar_Side);
            public const string DrawBar_Top = nameof(DrawBar_Top);
            public const string SemiTrailer_Side = nameof(SemiTrailer_Side);
            public const string SemiTrailer_Top = nameof(SemiTrailer_Top);
        }
        /// <summary>
        /// Keys for numeric values stored as System.Double, such as font sizes and widths. Inside
        /// ResourceKeys the name Double means this class, while the double keyword still names
        /// System.Double.
        /// </summary>
        public static class Double
        {
            /// <summary>
            /// The key text is "DefaultDialogtitleFontSize" with a lowercase t, and the resource
            /// must match that case.
            /// </summary>
            public const string DefaultDialogtitleFontSize = nameof(DefaultDialogtitleFontSize);
            public const string DefaultFontSize = nameof(DefaultFontSize);
            public const string Heading6 = nameof(Heading6);
            public const string DefaultBodySize = nameof(DefaultBodySize);
            /// <summary>
            /// ButtonRadiusValue is a plain number and is separate from ButtonCornerRadius in the
            /// CornerRadius group, which is a four-corner value.
            /// </summary>
            public const string ButtonRadiusValue = nameof(ButtonRadiusValue);
            public const string ThumbCircleWidth = nameof(ThumbCircleWidth);
            public const string CheckBoxLength = nameof(CheckBoxLength);
            public const string GridLineWidth = nameof(GridLineWidth);
        }

        /// <summary>
        /// Keys for CornerRadius values, which set each corner of a Border.
        /// </summary>
        public static class CornerRadius
        {
            public const string ButtonCornerRadius = nameof(ButtonCornerRadius);
        }

        /// <summary>
        /// A DrawingBrush paints an area with a Drawing. These keys are for properties that take a
        /// Brush, and the DrawingGroup keys are for places that want a Drawing.
        /// </summary>
        public static class DrawingBrush
        {
            public const string db_cube_xaml = nameof(db_cube_xaml);
            public const string MAXIMUMSTEERANGLE = nameof(MAXIMUMSTEERANGLE);
            public const string LOCKTOLOCKTIMEFORWARD = nameof(LOCKTOLOCKTIMEFORWARD);
            public const string CURBTOCURBRADIUS = nameof(CURBTOCURBRADIUS);
            public const string MAXIMUMWHEELANGLE = nameof(MAXIMUMWHEELANGLE);
            public const string WALLTOWALLRADIUS = nameof(WALLTOWALLRADIUS);
            public const string COUPLINGS = nameof(COUPLINGS);
            public const string TYERDIAMETER = nameof(TYERDIAMETER);
            public const string REARCOUPLINGTHREEWHEELSHEIGHT = nameof(REARCOUPLINGTHREEWHEELSHEIGHT);
            public const string REARCOUPLINGWIDTH = nameof(REARCOUPLINGWIDTH);
            public const string REARCOUPLINGHEIGHT = nameof(REARCOUPLINGHEIGHT);
            public const string REARCOUPLINGMAX = nameof(REARCOUPLINGMAX);
            public const string REARCOUPLINGTHREEWHEELSFRONTOFFSET = nameof(REARCOUPLINGTHREEWHEELSFRONTOFFSET);
            public const string REARCOUPLINGMAXTHREEWHEELS = nameof(REARCOUPLINGMAXTHREEWHEELS);
            public const string REARCOUPLINGTHREEWHEELSREAROFFSET = nameof(REARCOUPLINGTHREEWHEELSREAROFFSET);
            public const string TYERWIDTH = nameof(TYERWIDTH);
            public const string OFFSETFROMPREVIOUSAXLE = nameof(OFFSETFROMPREVIOUSAXLE);
            /// <summary>
            /// From this entry on, each key is the DrawingGroup key with db_ in front, keeping the
            /// same stem. For example, "db_HorizontalArticulationAngle" pairs with
            /// "HorizontalArticulationAngle".
            /// </summary>
            public const string db_HorizontalArticulationAngle = nameof(db_HorizontalArticulationAngle);
            public const string db_TrailerRearAxle = nameof(db_TrailerRearAxle);
            public const string db_VehicleRearAxle = nameof(db_VehicleRearAxle);
            /// <summary>
            /// The vehicle brush keys repeat the DrawingGroup list in the same order, with the same
            /// irregular stems and casing. For example, "db_minicar_Top" and "db_Minicar_Side"
            /// differ in case, and there is no db_TruckMini_Top.
            /// </summary>
            public const string db_ArticulatedBus_Side = nameof(db_ArticulatedBus_Side);
            public const string db_ArticulatedBus_Top = nameof(db_ArticulatedBus_Top);
            public const string db_ArticulatedTrailer_Side = nameof(db_ArticulatedTrailer_Side);
            public const string db_ArticulatedTrailer_Top = nameof(db_ArticulatedTrailer_Top);
            public const string db_ArticulatedTrailer_Middle_Top = nameof(db_ArticulatedTrailer_Middle_Top);
            public const string db_ArticulatedTrailer_Middle_Side = nameof(db_ArticulatedTrailer_Middle_Side);
            public const string db_Bus_Top = nameof(db_Bus_Top);
            public const string db_Bus_Side = nameof(db_Bus_Side);
            public const string db_BusDoubleDecker_Side = nameof(db_BusDoubleDecker_Side);
            public const string db_BusDoubleDecker_Top = nameof(db_BusDoubleDecker_Top);
            public const string db_CamperVan_Top = nameof(db_CamperVan_Top);
            public const string db_CamperVan_Side = nameof(db_CamperVan_Side);
            public const string db_CrossOver_Top = nameof(db_CrossOver_Top);
            public const string db_CrossOverPassanger_Side = nameof(db_CrossOverPassanger_Side);
            public const string db_FIRETRUCKLARGE_Top = nameof(db_FIRETRUCKLARGE_Top);
            public const string db_FIRETRUCKLARGE_Side = nameof(db_FIRETRUCKLARGE_Side);
            public const string db_FireTruckSmall_Top = nameof(db_FireTruckSmall_Top);
            public const string db_FireTruckSmall_Side = nameof(db_FireTruckSmall_Side);
            public const string db_forkLift_Top = nameof(db_forkLift_Top);
            public const string db_forkLift_Side = nameof(db_forkLift_Side);
            public const string db_GarbageTruckLarge_Top = nameof(db_GarbageTruckLarge_Top);
            public const string db_GarbageLarge_Side = nameof(db_GarbageLarge_Side);
            public const string db_GarbageSmall_Top = nameof(db_GarbageSmall_Top);
            public const string db_GarbageSmall_Side = nameof(db_GarbageSmall_Side);
            public const string db_minicar_Top = nameof(db_minicar_Top);
            public const string db_Minicar_Side = nameof(db_Minicar_Side);
            public const string db_MiniVan_Side = nameof(db_MiniVan_Side);
            public const string db_MiniVan_Top = nameof(db_MiniVan_Top);
            public const string db_Van_Top = nameof(db_Van_Top);
            public const string db_Van_Side = nameof(db_Van_Side);
            public const string db_Tractor_Top = nameof(db_Tractor_Top);
            public const string db_Tractor_Side = nameof(db_Tractor_Side);
            public const string db_TruckLarge_Top = nameof(db_TruckLarge_Top);
            public const string db_TruckLarge_Side = nameof(db_TruckLarge_Side);
            public const string db_TruckMedium_Top = nameof(db_TruckMedium_Top);
            public const string db_TruckMedium_Side = nameof(db_TruckMedium_Side);
            public const string db_TruckMini_Side = nameof(db_TruckMini_Side);
            public const string db_PassangerCar_Side = nameof(db_PassangerCar_Side);
            public const string db_PassangerCar_Top = nameof(db_PassangerCar_Top);
            public const string db_SemiTrailerTruck_Side = nameof(db_SemiTrailerTruck_Side);
            public const string db_SemiTrailerTruck_Top = nameof(db_SemiTrailerTruck_Top);
            public const string db_BasicTrailer_Side = nameof(db_BasicTrailer_Side);
            public const string db_BasicTrailer_Top = nameof(db_BasicTrailer_Top);
            public const string db_DrawBar_Side = nameof(db_DrawBar_Side);
            public const string db_DrawBar_Top = nameof(db_DrawBar_Top);
            public const string db_SemiTrailer_Side = nameof(db_SemiTrailer_Side);
            public const string db_SemiTrailer_Top = nameof(db_SemiTrailer_Top);
        }

        /// <summary>
        /// Duration is WPF's animation length type and may also be Automatic or Forever. Code that
        /// reads this resource as a time span should check HasTimeSpan first, because reading
        /// TimeSpan otherwise throws.
        /// </summary>
        public static class Duration
        {
            public const string AnimDuration = nameof(AnimDuration);
        }

        /// <summary>
        /// Inside ResourceKeys, this group's name hides the WPF converter class of the same name,
        /// so code here that needs that class must name it with its namespace.
        /// </summary>
        public static class BooleanToVisibilityConverter
        {
            public const string bool2VisibilityConverter = nameof(bool2VisibilityConverter);
        }
       
        /// <summary>
        /// MenuItemPanelTemplate is a separate key from MenuItemStyle in the Style group, even
        /// though both names refer to menu items.
        /// </summary>
        public static class ItemsPanelTemplate
        {
            public const string MenuItemPanelTemplate = nameof(MenuItemPanelTemplate);
        }
        /// <summary>
        /// Keys for ControlTemplate resources. HorizontalSlider here is separate from DefaultSlider
        /// in the Style group. ComboBoxTemplate and ComboBoxEditableTemplate split the same way as
        /// the plain and Editable ComboBox brush keys.
        /// </summary>
        public static class ControlTemplate
        {
            public const string UIRadioButtonTemplate = nameof(UIRadioButtonTemplate);
            public const string ComboBoxTemplate = nameof(ComboBoxTemplate);
            public const string ComboBoxEditableTemplate = nameof(ComboBoxEditableTemplate);
            public const string HorizontalSlider = nameof(HorizontalSlider);
        }
        /// <summary>
        /// The key texts are exactly "level1" and "level2", in lowercase.
        /// </summary>
        public static class HierarchicalDataTemplate
        {
            public const string level1 = nameof(level1);
            public const string level2 = nameof(level2);
        }
        /// <summary>
        /// Keys for FontFamily resources. DefaultFont and FontIcon are separate entries.
        /// </summary>
        public static class FontFamily
        {
            public const string DefaultFont = nameof(DefaultFont);
            public const string FontIcon = nameof(FontIcon);
        }
        /// <summary>
        /// FontWeight values are structs such as Normal or Bold. DefaultFontWeight and
        /// ButtonFontWeight are separate keys, so button text can be weighted apart from other
        /// text.
        /// </summary>
        public static class FontWeight
        {
            public const string DefaultFontWeight = nameof(DefaultFontWeight);
            public const string ButtonFontWeight = nameof(ButtonFontWeight);
        }
    }
}
