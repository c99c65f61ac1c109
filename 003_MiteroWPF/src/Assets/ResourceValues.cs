/*
 * Wraps the key lookups of one shared WPF resource dictionary in static, strongly typed getters.
 * Code can then ask for a brush, style, template, image or drawing without writing the key or a
 * cast itself. No getter caches anything. Each read passes the current
 * MiteroStyleGlobals.StyleResources and one key literal to ResourceEx.FindName, so the result
 * follows whatever that member holds at the moment of the call. That member therefore has to hold
 * the dictionary before the first getter is read. The type argument of each getter is set by the
 * nested class it sits in, so the nested class an entry belongs to depends on the WPF type stored
 * under its key.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using Mitero.WPF.Utilities;
using System.Windows.Media.Imaging;

namespace Mitero.WPF.Assets;

/// <summary>
/// Typed, named access to the theme's shared resource dictionary. Each nested class groups entries
/// by their WPF type, and every property reads MiteroStyleGlobals.StyleResources through
/// ResourceEx.FindName with a fixed key string. The property names are for callers. Only the string
/// literal has to match the key declared in the resource dictionary, so renaming a resource means
/// changing that literal as well.
/// </summary>
public static class ResourceValues
{
    #region Brushes
    /// <summary>
    /// Every getter here passes SolidColorBrush as the type argument. An entry belongs in this
    /// section only if the dictionary stores it as a solid brush. Two TabItem backgrounds are read
    /// as gradients and live in LinearGradientBrushs, even though the other TabItem keys are here.
    /// </summary>
    public static class SolidColorBrushs
    {
        /// <summary>
        /// Colors has a GraySelectedColor getter, but that is a separate key. This getter reads
        /// only "GraySelectedBrush", so each of the two entries is looked up on its own.
        /// </summary>
        public static SolidColorBrush GraySelectedBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "GraySelectedBrush");

        /// <summary>
        /// The getter runs again on every access. A caller that keeps the returned brush in a field
        /// keeps that object, even if StyleResources later points at a different dictionary.
        /// Reading the property again is what picks up the current entry.
        /// </summary>
        public static SolidColorBrush ControlMouseOverBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlMouseOverBrush");

        /// <summary>
        /// InActiveMouseOverColor in Colors shares this name stem, but only by name. The two
        /// getters use different keys and different type arguments.
        /// </summary>
        public static SolidColorBrush InActiveMouseOverBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "InActiveMouseOverBrush");

        /// <summary>
        /// The plain "ButtonBackgroundBrush" key and the dotted "Button.Static.Background" key
        /// further down are distinct entries. Each getter reads only its own literal.
        /// </summary>
        public static SolidColorBrush ButtonBackgroundBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ButtonBackgroundBrush");

        /// <summary>
        /// SvgMouseOverColor is the Color with the same stem. Color is a struct and not a Brush, so
        /// assigning it to a Brush-typed property such as Fill or Background does not compile. This
        /// getter is the one to use there.
        /// </summary>
        public static SolidColorBrush SvgMouseOverBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "SvgMouseOverBrush");

        public static SolidColorBrush ButtonPressedBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ButtonPressedBrush");

        /// <summary>
        /// ControlBorderMidBrush below is a different key with its own getter. Choosing between the
        /// two only changes which literal is passed to FindName.
        /// </summary>
        public static SolidColorBrush ControlBorderBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlBorderBrush");

        public static SolidColorBrush ControlBackground => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlBackground");

        public static SolidColorBrush ControlBlueHighlightBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlBlueHighlightBrush");

        public static SolidColorBrush ControlPressedBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlPressedBrush");

        /// <summary>
        /// The numbered disabled brushes are three separate keys: "ControlDisabledBrush",
        /// "ControlDisabledBrush2" and "ControlDisabledBrush3". The digit is part of the literal
        /// passed here, so this getter reads the numbered key only.
        /// </summary>
        public static SolidColorBrush ControlDisabledBrush2 => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlDisabledBrush2");

        public static SolidColorBrush ControlDisabledBrush3 => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlDisabledBrush3");

        public static SolidColorBrush ButtonFontBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ButtonFontBrush");

        /// <summary>
        /// SvgIconsColor in Colors has the same stem. The getters differ in key and in type, a
        /// brush here and a Color struct there.
        /// </summary>
        public static SolidColorBrush SvgIconsBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "SvgIconsBrush");

        /// <summary>
        /// Colors holds WarningColor under a different stem. This getter reads only
        /// "ControlWarningBrush".
        /// </summary>
        public static SolidColorBrush ControlWarningBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlWarningBrush");

        public static SolidColorBrush ControlBorderMidBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlBorderMidBrush");

        /// <summary>
        /// Slider entries are spread by type. This brush and SliderBackgroundBrush are here.
        /// SliderBackground is in Colors and ThumbCircleWidth in Doubles. The slider styles sit in
        /// Styles and the HorizontalSlider template in ControlTemplates.
        /// </summary>
        public static SolidColorBrush SliderThumbStrokBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "SliderThumbStrokBrush");

        public static SolidColorBrush SliderBackgroundBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "SliderBackgroundBrush");

        public static SolidColorBrush ControlDisabledBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlDisabledBrush");

        public static SolidColorBrush ControlDisabledTextBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlDisabledTextBrush");

        public static SolidColorBrush ControlInfoBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlInfoBrush");

        public static SolidColorBrush ControlMouseOverWhiteBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlMouseOverWhiteBrush");

        public static SolidColorBrush DisabledTextBorderBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "DisabledTextBorderBrush");

        public static SolidColorBrush ControlFontBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlFontBrush");

        /// <summary>
        /// The brush key "AlmostTransparent" and the Color key "AlmostTransparentColor" differ only
        /// by their suffix. Picking the Color getter where a Brush is needed gives a struct the
        /// compiler will not accept for a Brush property.
        /// </summary>
        public static SolidColorBrush AlmostTransparent => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "AlmostTransparent");

        /// <summary>
        /// Colors has BlueThemeColor and MidBlueThemeColor. This brush is read under its own key
        /// and is not built from either of them by this code.
        /// </summary>
        public static SolidColorBrush ControlBlueThemeBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlBlueThemeBrush");

        public static SolidColorBrush ControlForegroundBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ControlForegroundBrush");

        /// <summary>
        /// MenuItem styling also draws on Styles.MenuItemStyle,
        /// Styles.System_Windows_Controls_MenuItem and ItemsPanelTemplates.MenuItemPanelTemplate.
        /// Each of these is a separate lookup.
        /// </summary>
        public static SolidColorBrush MenuItemMouseoverBackgroundBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "MenuItemMouseoverBackgroundBrush");

        /// <summary>
        /// A C# identifier cannot contain a dot, so dotted keys become underscores in property
        /// names. Here Item_SelectedActive_Border reads "Item.SelectedActive.Border". Only the
        /// literal has to follow the dictionary.
        /// </summary>
        public static SolidColorBrush Item_SelectedActive_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Item.SelectedActive.Border");

        /// <summary>
        /// The ListBox keys cover the Static and Disabled states, each with a Border and a
        /// Background. They are interleaved with the Item keys used for entries in the list.
        /// </summary>
        public static SolidColorBrush ListBox_Disabled_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ListBox.Disabled.Border");

        public static SolidColorBrush Item_MouseOver_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Item.MouseOver.Background");

        public static SolidColorBrush ListBox_Disabled_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ListBox.Disabled.Background");

        public static SolidColorBrush ListBox_Static_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ListBox.Static.Background");

        /// <summary>
        /// The Item keys pair a state (MouseOver, SelectedActive, SelectedInactive) with a part
        /// (Border, Background). All six combinations are present. For example, SelectedInactive
        /// plus Background gives the key "Item.SelectedInactive.Background".
        /// </summary>
        public static SolidColorBrush Item_SelectedInactive_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Item.SelectedInactive.Background");

        public static SolidColorBrush Item_MouseOver_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Item.MouseOver.Border");

        public static SolidColorBrush Item_SelectedInactive_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Item.SelectedInactive.Border");

        public static SolidColorBrush Item_SelectedActive_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Item.SelectedActive.Background");

        public static SolidColorBrush ListBox_Static_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ListBox.Static.Border");

        /// <summary>
        /// The RadioButton keys follow State.Part. MouseOver, Pressed and Disabled each have Glyph,
        /// Border and Background. The Static state is exposed only through
        /// RadioButton_Static_Glyph.
        /// </summary>
        public static SolidColorBrush RadioButton_MouseOver_Glyph => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "RadioButton.MouseOver.Glyph");

        public static SolidColorBrush RadioButton_Disabled_Glyph => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "RadioButton.Disabled.Glyph");

        public static SolidColorBrush RadioButton_Disabled_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "RadioButton.Disabled.Border");

        public static SolidColorBrush RadioButton_MouseOver_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "RadioButton.MouseOver.Border");

        public static SolidColorBrush RadioButton_MouseOver_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "RadioButton.MouseOver.Background");

        public static SolidColorBrush RadioButton_Pressed_Glyph => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "RadioButton.Pressed.Glyph");

        public static SolidColorBrush RadioButton_Pressed_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "RadioButton.Pressed.Border");

        public static SolidColorBrush RadioButton_Disabled_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "RadioButton.Disabled.Background");

        public static SolidColorBrush RadioButton_Pressed_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "RadioButton.Pressed.Background");

        /// <summary>
        /// Read together with the MouseOver, Pressed and Disabled glyph getters above. Each state
        /// is its own key, so a control template that switches brushes by state needs every one of
        /// them present in the dictionary.
        /// </summary>
        public static SolidColorBrush RadioButton_Static_Glyph => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "RadioButton.Static.Glyph");

        /// <summary>
        /// TabItem keys are split by type. The borders and the Disabled and Selected backgrounds
        /// are solid brushes here. The Static and MouseOver backgrounds are requested as
        /// LinearGradientBrush in LinearGradientBrushs.
        /// </summary>
        public static SolidColorBrush TabItem_Disabled_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TabItem.Disabled.Border");

        public static SolidColorBrush TabItem_Disabled_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TabItem.Disabled.Background");

        public static SolidColorBrush TabItem_MouseOver_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TabItem.MouseOver.Border");

        public static SolidColorBrush TabItem_Static_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TabItem.Static.Border");

        public static SolidColorBrush TabItem_Selected_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TabItem.Selected.Background");

        public static SolidColorBrush TabItem_Selected_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TabItem.Selected.Border");

        /// <summary>
        /// The Button keys combine Static, MouseOver, Pressed or Disabled with Border or
        /// Background. Disabled also has a Foreground. For example, Disabled plus Foreground reads
        /// "Button.Disabled.Foreground".
        /// </summary>
        public static SolidColorBrush Button_MouseOver_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Button.MouseOver.Border");

        public static SolidColorBrush Button_Disabled_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Button.Disabled.Border");

        public static SolidColorBrush Button_Disabled_Foreground => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Button.Disabled.Foreground");

        public static SolidColorBrush Button_MouseOver_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Button.MouseOver.Background");

        public static SolidColorBrush Button_Disabled_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Button.Disabled.Background");

        public static SolidColorBrush Button_Static_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Button.Static.Border");

        public static SolidColorBrush Button_Static_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Button.Static.Background");

        public static SolidColorBrush Button_Pressed_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Button.Pressed.Background");

        public static SolidColorBrush Button_Pressed_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "Button.Pressed.Border");

        /// <summary>
        /// ComboBox keys combine a state (Static, MouseOver, Pressed, Disabled), an optional
        /// Editable part, an optional Button part and a final part. For example, Pressed plus
        /// Editable plus Button plus Background gives ComboBox_Pressed_Editable_Button_Background
        /// and the key "ComboBox.Pressed.Editable.Button.Background".
        /// </summary>
        public static SolidColorBrush ComboBox_Pressed_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Pressed.Border");

        /// <summary>
        /// Glyph keys take no Editable part. Static, MouseOver, Pressed and Disabled each have
        /// exactly one "ComboBox.&lt;State&gt;.Glyph" entry.
        /// </summary>
        public static SolidColorBrush ComboBox_Pressed_Glyph => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Pressed.Glyph");

        /// <summary>
        /// The Editable.Button entries exist for every one of the four states, each with a
        /// Background and a Border, which makes eight getters. This MouseOver Background is one of
        /// them.
        /// </summary>
        public static SolidColorBrush ComboBox_MouseOver_Editable_Button_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.MouseOver.Editable.Button.Background");

        public static SolidColorBrush ComboBox_Disabled_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Disabled.Background");

        public static SolidColorBrush ComboBox_MouseOver_Editable_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.MouseOver.Editable.Background");

        public static SolidColorBrush ComboBox_MouseOver_Editable_Button_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.MouseOver.Editable.Button.Border");

        public static SolidColorBrush ComboBox_Pressed_Editable_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Pressed.Editable.Border");

        public static SolidColorBrush ComboBox_Static_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Static.Background");

        public static SolidColorBrush ComboBox_Disabled_Editable_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Disabled.Editable.Border");

        public static SolidColorBrush ComboBox_Pressed_Editable_Button_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Pressed.Editable.Button.Background");

        public static SolidColorBrush ComboBox_Static_Editable_Button_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Static.Editable.Button.Background");

        public static SolidColorBrush ComboBox_Disabled_Editable_Button_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Disabled.Editable.Button.Background");

        /// <summary>
        /// This is a TextBox key even though it sits among the ComboBox getters. The other TextBox
        /// brushes are the Focus, MouseOver and Static borders further down.
        /// </summary>
        public static SolidColorBrush TextBox_Static_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TextBox.Static.Background");

        public static SolidColorBrush ComboBox_MouseOver_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.MouseOver.Border");

        public static SolidColorBrush ComboBox_MouseOver_Editable_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.MouseOver.Editable.Border");

        public static SolidColorBrush ComboBox_Static_Editable_Button_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Static.Editable.Button.Border");

        public static SolidColorBrush ComboBox_Disabled_Editable_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Disabled.Editable.Background");

        public static SolidColorBrush ComboBox_MouseOver_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.MouseOver.Background");

        public static SolidColorBrush ComboBox_Static_Glyph => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Static.Glyph");

        public static SolidColorBrush ComboBox_Pressed_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Pressed.Background");

        public static SolidColorBrush ComboBox_Disabled_Glyph => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Disabled.Glyph");

        public static SolidColorBrush ComboBox_Disabled_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Disabled.Border");

        public static SolidColorBrush ComboBox_MouseOver_Glyph => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.MouseOver.Glyph");

        public static SolidColorBrush ComboBox_Static_Editable_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Static.Editable.Border");

        public static SolidColorBrush ComboBox_Pressed_Editable_Button_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Pressed.Editable.Button.Border");

        public static SolidColorBrush ComboBox_Static_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Static.Border");

        public static SolidColorBrush ComboBox_Static_Editable_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Static.Editable.Background");

        public static SolidColorBrush ComboBox_Pressed_Editable_Background => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Pressed.Editable.Background");

        public static SolidColorBrush ComboBox_Disabled_Editable_Button_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "ComboBox.Disabled.Editable.Button.Border");

        /// <summary>
        /// The TextBox border exists in Focus, MouseOver and Static variants. Each one is its own
        /// key, so a template that needs all three states depends on all three being present.
        /// </summary>
        public static SolidColorBrush TextBox_Focus_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TextBox.Focus.Border");

        public static SolidColorBrush TextBox_MouseOver_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TextBox.MouseOver.Border");

        public static SolidColorBrush TextBox_Static_Border => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TextBox.Static.Border");

        public static SolidColorBrush HighlightBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "HighlightBrush");

        /// <summary>
        /// Its width companion is Doubles.GridLineWidth. The two are independent lookups of
        /// different types, a brush and a double.
        /// </summary>
        public static SolidColorBrush GridLineBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "GridLineBrush");

        /// <summary>
        /// This key spells "Inactive" with a lowercase a, while InActiveMouseOverBrush uses a
        /// capital A. Copy the literal exactly when adding related keys.
        /// </summary>
        public static SolidColorBrush InactiveSelectionHighlightBrush => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "InactiveSelectionHighlightBrush");

        /// <summary>
        /// Tree arrow brushes form a grid of state (Static or MouseOver), checked or not, and part
        /// (Fill or Stroke), eight getters in all. For example, MouseOver plus Checked plus Stroke
        /// reads "TreeViewItem.TreeArrow.MouseOver.Checked.Stroke".
        /// </summary>
        public static SolidColorBrush TreeViewItem_TreeArrow_MouseOver_Checked_Stroke => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TreeViewItem.TreeArrow.MouseOver.Checked.Stroke");

        /// <summary>
        /// The unchecked entries leave out the Checked segment entirely. Static plus Fill is
        /// "TreeViewItem.TreeArrow.Static.Fill", not a key with "Unchecked" in it.
        /// </summary>
        public static SolidColorBrush TreeViewItem_TreeArrow_Static_Fill => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TreeViewItem.TreeArrow.Static.Fill");

        public static SolidColorBrush TreeViewItem_TreeArrow_MouseOver_Stroke => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TreeViewItem.TreeArrow.MouseOver.Stroke");

        public static SolidColorBrush TreeViewItem_TreeArrow_Static_Checked_Stroke => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TreeViewItem.TreeArrow.Static.Checked.Stroke");

        public static SolidColorBrush TreeViewItem_TreeArrow_Static_Stroke => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TreeViewItem.TreeArrow.Static.Stroke");

        public static SolidColorBrush TreeViewItem_TreeArrow_Static_Checked_Fill => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TreeViewItem.TreeArrow.Static.Checked.Fill");

        public static SolidColorBrush TreeViewItem_TreeArrow_MouseOver_Checked_Fill => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TreeViewItem.TreeArrow.MouseOver.Checked.Fill");

        public static SolidColorBrush TreeViewItem_TreeArrow_MouseOver_Fill => ResourceEx.FindName<SolidColorBrush>(MiteroStyleGlobals.StyleResources, "TreeViewItem.TreeArrow.MouseOver.Fill");

    }

    #endregion

    /// <summary>
    /// Inside ResourceValues this nested class hides System.Windows.Media.Colors under the simple
    /// name Colors. Code placed in this file that needs the built-in named colours must write
    /// System.Windows.Media.Colors in full.
    /// </summary>
    public static class Colors
    {
        /// <summary>
        /// Color is a struct, so each read hands the caller its own copy. Changing A, R, G or B on
        /// that copy leaves the dictionary entry as it was.
        /// </summary>
        public static Color WarningColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "WarningColor");

        public static Color InActiveMouseOverColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "InActiveMouseOverColor");

        public static Color SvgIconsColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "SvgIconsColor");

        /// <summary>
        /// MidBlueThemeColor and BlueThemeColor are separate keys. Reading one never reads the
        /// other.
        /// </summary>
        public static Color MidBlueThemeColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "MidBlueThemeColor");

        public static Color GraySelectedColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "GraySelectedColor");

        public static Color DefaultForegroundMidColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "DefaultForegroundMidColor");

        /// <summary>
        /// This key has no Color suffix but is still read as a Color. The brush with a similar stem
        /// is SolidColorBrushs.SliderBackgroundBrush, which is a different key.
        /// </summary>
        public static Color SliderBackground => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "SliderBackground");

        public static Color DisabledTextColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "DisabledTextColor");

        public static Color MouseOverColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "MouseOverColor");

        /// <summary>
        /// DisabledFillColor, DisabledFillColor2 and DisabledFillColor3 are three keys that differ
        /// only by the trailing digit. The literal passed here includes the 3.
        /// </summary>
        public static Color DisabledFillColor3 => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "DisabledFillColor3");

        /// <summary>
        /// This is a Color, not a Brush. To set a Foreground property from it, wrap it, as in new
        /// SolidColorBrush(DefaultForeground).
        /// </summary>
        public static Color DefaultForeground => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "DefaultForeground");

        public static Color DisabledFillColor2 => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "DisabledFillColor2");

        public static Color SvgMouseOverColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "SvgMouseOverColor");

        public static Color DisabledFillColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "DisabledFillColor");

        public static Color BlueThemeColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "BlueThemeColor");

        public static Color AlmostTransparentColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "AlmostTransparentColor");

        public static Color PressedColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "PressedColor");

        public static Color ButtonFontColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "ButtonFontColor");

        /// <summary>
        /// The same holds as for DefaultForeground. A Background property needs a Brush, so this
        /// Color has to be wrapped before it is assigned.
        /// </summary>
        public static Color DefaultBackground => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "DefaultBackground");

        public static Color DisabledTextBorderColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "DisabledTextBorderColor");

        public static Color MouseOverWhiteColor => ResourceEx.FindName<Color>(MiteroStyleGlobals.StyleResources, "MouseOverWhiteColor");
    }

    /// <summary>
    /// BooleanToVisibilityConverter turns true into Visibility.Visible and false into
    /// Visibility.Collapsed. The getter lets code-behind bindings use the entry stored under the
    /// key instead of constructing a converter with new.
    /// </summary>
    public static class BooleanToVisibilityConverters
    {
        /// <summary>
        /// The property name keeps the lowercase start of its key. The name and the literal are
        /// identical here.
        /// </summary>
        public static BooleanToVisibilityConverter bool2VisibilityConverter => ResourceEx.FindName<BooleanToVisibilityConverter>(MiteroStyleGlobals.StyleResources, "bool2VisibilityConverter");
    }

    /// <summary>
    /// Each getter asks FindName for a double. Callers that assign these values to FontSize, Width
    /// or Height get them in WPF's device-independent units, as those properties always use.
    /// </summary>
    public static class Doubles
    {
        /// <summary>
        /// The key is "DefaultDialogtitleFontSize" with a lowercase t in title. The literal must
        /// stay exactly as the dictionary spells it.
        /// </summary>
        public static double DefaultDialogtitleFontSize => ResourceEx.FindName<double>(MiteroStyleGlobals.StyleResources, "DefaultDialogtitleFontSize");

        public static double DefaultFontSize => ResourceEx.FindName<double>(MiteroStyleGlobals.StyleResources, "DefaultFontSize");

        public static double DefaultBodySize => ResourceEx.FindName<double>(MiteroStyleGlobals.StyleResources, "DefaultBodySize");

        /// <summary>
        /// This is a plain double, unlike CornerRadiuss.ButtonCornerRadius, which is a CornerRadius
        /// struct with four corners. Turning this value into a uniform corner means new
        /// CornerRadius(ButtonRadiusValue).
        /// </summary>
        public static double ButtonRadiusValue => ResourceEx.FindName<double>(MiteroStyleGlobals.StyleResources, "ButtonRadiusValue");

        /// <summary>
        /// This is a width read as a double. The slider styles in Styles and the CircleThumbStyle
        /// entry are separate keys; this getter does not read them.
        /// </summary>
        public static double ThumbCircleWidth => ResourceEx.FindName<double>(MiteroStyleGlobals.StyleResources, "ThumbCircleWidth");

        /// <summary>
        /// This is a single double, so any square check box built from it uses the same number for
        /// width and height.
        /// </summary>
        public static double CheckBoxLength => ResourceEx.FindName<double>(MiteroStyleGlobals.StyleResources, "CheckBoxLength");

        public static double GridLineWidth => ResourceEx.FindName<double>(MiteroStyleGlobals.StyleResources, "GridLineWidth");
    }

    /// <summary>
    /// FontFamily is the exact type of TextBlock.FontFamily and Control.FontFamily, so either
    /// returned value can be assigned to those properties directly.
    /// </summary>
    public static class FontFamilys
    {
        public static FontFamily DefaultFont => ResourceEx.FindName<FontFamily>(MiteroStyleGlobals.StyleResources, "DefaultFont");

        public static FontFamily FontIcon => ResourceEx.FindName<FontFamily>(MiteroStyleGlobals.StyleResources, "FontIcon");
    }

    /// <summary>
    /// Inside ResourceValues this nested class hides System.Windows.FontWeights. A built-in weight
    /// such as Bold must be written System.Windows.FontWeights.Bold in this file.
    /// </summary>
    public static class FontWeights
    {
        /// <summary>
        /// FontWeight is a struct, so each read returns a copy. This key and ButtonFontWeight are
        /// looked up independently.
        /// </summary>
        public static FontWeight DefaultFontWeight => ResourceEx.FindName<FontWeight>(MiteroStyleGlobals.StyleResources, "DefaultFontWeight");

        public static FontWeight ButtonFontWeight => ResourceEx.FindName<FontWeight>(MiteroStyleGlobals.StyleResources, "ButtonFontWeight");
    }

    /// <summary>
    /// Keys here are of two kinds: dotted full type names such as
    /// "System.Windows.Controls.ToolTip", and plain names such as "DefaultButtonStyle". Both kinds
    /// are passed as ordinary strings, never as typeof(...).
    /// </summary>
    public static class Styles
    {
        /// <summary>
        /// With the dots turned into underscores, System_Windows_Controls_ToolTip reads the string
        /// key "System.Windows.Controls.ToolTip".
        /// </summary>
        public static Style System_Windows_Controls_ToolTip => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.ToolTip");

        /// <summary>
        /// FocusVisualStyle, DefaultControlFocusVisualStyle, OptionMarkFocusVisual and FocusVisual
        /// are four separate keys. Each getter reads only its own, so swapping one for another
        /// changes which entry is used.
        /// </summary>
        public static Style FocusVisualStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "FocusVisualStyle");

        public static Style DefaultControlFocusVisualStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultControlFocusVisualStyle");

        public static Style DefaultSeparator => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultSeparator");

        public static Style OptionMarkFocusVisual => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "OptionMarkFocusVisual");

        public static Style DialogBorder => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DialogBorder");

        public static Style System_Windows_Controls_MenuItem => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.MenuItem");

        public static Style MenuItemStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "MenuItemStyle");

        /// <summary>
        /// The "Mitero.WPF.Controls.UIButton" key and the "UiButtonStyle" key below differ in both
        /// form and case. They are two dictionary entries with two getters.
        /// </summary>
        public static Style Mitero_WPF_Controls_UIButton => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "Mitero.WPF.Controls.UIButton");

        public static Style UiButtonStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "UiButtonStyle");

        public static Style DialogButtons => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DialogButtons");

        public static Style CrossCloseStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "CrossCloseStyle");

        public static Style IconButtonStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "IconButtonStyle");

        public static Style ContextStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "ContextStyle");

        public static Style RoundedButtonStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "RoundedButtonStyle");

        /// <summary>
        /// Both this dotted key and the plain "DefaultButtonStyle" key are read as Style. Neither
        /// getter falls back to the other.
        /// </summary>
        public static Style System_Windows_Controls_Button => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.Button");

        public static Style DefaultButtonStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultButtonStyle");

        public static Style DefaultUiTextBoxStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultUiTextBoxStyle");

        /// <summary>
        /// Text blocks have four style keys: this dotted control key, the System TextBlock key,
        /// DefaultTextBlockStyle and DefaultHeaderTextBlockStyle. Each is a separate lookup.
        /// </summary>
        public static Style Mitero_WPF_Controls_UiTextBlock => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "Mitero.WPF.Controls.UiTextBlock");

        public static Style DefaultTextBlockStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultTextBlockStyle");

        public static Style DefaultHeaderTextBlockStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultHeaderTextBlockStyle");

        public static Style System_Windows_Controls_TextBlock => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.TextBlock");

        public static Style DefaultContextStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultContextStyle");

        public static Style System_Windows_Controls_ContextMenu => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.ContextMenu");

        public static Style System_Windows_Controls_ListBox => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.ListBox");

        /// <summary>
        /// The trailing digit in names such as ListBoxStyle1 and ListBoxItemContainerStyle1 is part
        /// of the key. The literal keeps it.
        /// </summary>
        public static Style ListBoxStyle1 => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "ListBoxStyle1");

        public static Style FocusVisual => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "FocusVisual");

        public static Style ListBoxItemContainerStyle1 => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "ListBoxItemContainerStyle1");

        public static Style Mitero_WPF_Controls_UIRadioButton => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "Mitero.WPF.Controls.UIRadioButton");

        /// <summary>
        /// The TabItem style keys come in two forms, "TabItemStyle1" and
        /// "System.Windows.Controls.TabItem". DataTemplates holds a related
        /// "TabItemHeaderTemplate1", which is a separate key.
        /// </summary>
        public static Style TabItemStyle1 => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "TabItemStyle1");

        public static Style System_Windows_Controls_TabItem => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.TabItem");

        public static Style ToggleButtonStyle1 => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "ToggleButtonStyle1");

        public static Style ComboBoxEditableTextBox => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "ComboBoxEditableTextBox");

        /// <summary>
        /// The ComboBox entries are spread out. The styles here are UiComboBox,
        /// ComboBoxToggleButton, ComboBoxEditableTextBox and the System ComboBoxItem key. The
        /// templates ComboBoxTemplate and ComboBoxEditableTemplate are read as ControlTemplate in
        /// ControlTemplates.
        /// </summary>
        public static Style Mitero_WPF_Controls_UiComboBox => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "Mitero.WPF.Controls.UiComboBox");

        public static Style ComboBoxToggleButton => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "ComboBoxToggleButton");

        public static Style System_Windows_Controls_ComboBoxItem => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.ComboBoxItem");

        /// <summary>
        /// The keys "layout" and "knopKey" start in lowercase, and the property names follow them
        /// exactly.
        /// </summary>
        public static Style layout => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "layout");

        public static Style knopKey => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "knopKey");

        /// <summary>
        /// The SwitchToggle control key sits next to "ToggleStyle" and "ToggleButtonStyle1". These
        /// are three distinct entries.
        /// </summary>
        public static Style Mitero_WPF_Controls_SwitchToggle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "Mitero.WPF.Controls.SwitchToggle");

        public static Style ToggleStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "ToggleStyle");

        public static Style TrackBorderStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "TrackBorderStyle");

        /// <summary>
        /// The slider parts are separate Style keys: DefaultSlider, TrackBorderStyle,
        /// RemainingSliderButtonStyle, PassedSliderButtonStyle, CircleThumbStyle and the System
        /// Slider key. The layout template is read through ControlTemplates.HorizontalSlider.
        /// </summary>
        public static Style DefaultSlider => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultSlider");

        public static Style RemainingSliderButtonStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "RemainingSliderButtonStyle");

        public static Style CircleThumbStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "CircleThumbStyle");

        public static Style System_Windows_Controls_Slider => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.Slider");

        public static Style PassedSliderButtonStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "PassedSliderButtonStyle");

        /// <summary>
        /// The check box styles are DummyCheckBox, DefaultCheckBox, DefaultCheckBoxNoContent and
        /// the System CheckBox key. Each is looked up independently.
        /// </summary>
        public static Style DummyCheckBox => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DummyCheckBox");

        public static Style DefaultCheckBox => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultCheckBox");

        public static Style System_Windows_Controls_CheckBox => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.CheckBox");

        public static Style DefaultCheckBoxNoContent => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultCheckBoxNoContent");

        /// <summary>
        /// This is read as a Style under the full control type name. Like the other dotted keys, it
        /// is matched as a string.
        /// </summary>
        public static Style Mitero_WPF_Controls_NumericUpDown => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "Mitero.WPF.Controls.NumericUpDown");

        public static Style DefaultTextBoxStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DefaultTextBoxStyle");

        /// <summary>
        /// "propertyTagStyle" starts in lowercase. It is a different key from "TaggedTextboxStyle"
        /// and from the "Mitero.WPF.Controls.TaggedTextBox" control key.
        /// </summary>
        public static Style propertyTagStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "propertyTagStyle");

        public static Style Mitero_WPF_Controls_TaggedTextBox => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "Mitero.WPF.Controls.TaggedTextBox");
        
        /// <summary>
        /// The search box has two keys, this plain one and "Mitero.WPF.Controls.SearchTextBox"
        /// below. Both are read as Style.
        /// </summary>
        public static Style SearchTextboxStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "SearchTextboxStyle");

        public static Style System_Windows_Controls_TextBox => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "System.Windows.Controls.TextBox");

        public static Style TaggedTextboxStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "TaggedTextboxStyle");

        public static Style Mitero_WPF_Controls_SearchTextBox => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "Mitero.WPF.Controls.SearchTextBox");

        /// <summary>
        /// The DataGrid keys cover the drag indicator, row, row header, column header, cell and
        /// both gripper styles, plus the UIDataGrid control key. Each getter performs its own
        /// lookup.
        /// </summary>
        public static Style DataGridDragIndicatorStyle1 => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DataGridDragIndicatorStyle1");

        public static Style Mitero_WPF_Controls_UIDataGrid => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "Mitero.WPF.Controls.UIDataGrid");

        public static Style DataGridRowStyle1 => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DataGridRowStyle1");

        public static Style DataGridRowHeaderStyle1 => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DataGridRowHeaderStyle1");

        public static Style ColumnHeaderGripperStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "ColumnHeaderGripperStyle");

        public static Style DataGridColumnHeaderStyle1 => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DataGridColumnHeaderStyle1");

        public static Style DataGridCellStyle1 => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "DataGridCellStyle1");

        public static Style RowHeaderGripperStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "RowHeaderGripperStyle");

        /// <summary>
        /// Tree view visuals come from this control key, ExpandCollapseToggleStyle,
        /// TreeViewItemStyle1, the HierarchicalDataTemplates level1 and level2, and the
        /// TreeViewItem.TreeArrow brushes.
        /// </summary>
        public static Style Mitero_WPF_Controls_UITreeView => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "Mitero.WPF.Controls.UITreeView");

        public static Style ExpandCollapseToggleStyle => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "ExpandCollapseToggleStyle");

        public static Style TreeViewItemStyle1 => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "TreeViewItemStyle1");

        /// <summary>
        /// "HasSideIcon" and "SeparatedContents" are the last Style keys. They are read in the same
        /// way as the rest, by exact string.
        /// </summary>
        public static Style HasSideIcon => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "HasSideIcon");

        public static Style SeparatedContents => ResourceEx.FindName<Style>(MiteroStyleGlobals.StyleResources, "SeparatedContents");
    }

    /// <summary>
    /// BitmapImage comes from System.Windows.Media.Imaging, imported at the top of the file. Each
    /// of the five keys is requested as that exact type rather than as the wider ImageSource.
    /// </summary>
    public static class BitmapImages
    {
        /// <summary>
        /// Like every getter in the class, this one repeats the lookup on each read. Code that
        /// shows the image in several places can read it once and reuse the object.
        /// </summary>
        public static BitmapImage Drive => ResourceEx.FindName<BitmapImage>(MiteroStyleGlobals.StyleResources, "Drive");

        public static BitmapImage GuidedDrive => ResourceEx.FindName<BitmapImage>(MiteroStyleGlobals.StyleResources, "GuidedDrive");

        public static BitmapImage VerticalAnalysis => ResourceEx.FindName<BitmapImage>(MiteroStyleGlobals.StyleResources, "VerticalAnalysis");

        public static BitmapImage ConflictDetection => ResourceEx.FindName<BitmapImage>(MiteroStyleGlobals.StyleResources, "ConflictDetection");

        public static BitmapImage VerticalReport => ResourceEx.FindName<BitmapImage>(MiteroStyleGlobals.StyleResources, "VerticalReport");
    }

    /// <summary>
    /// ItemsPanelTemplate is the type of ItemsControl.ItemsPanel, so the returned value can be
    /// assigned to that property of a menu or other items control.
    /// </summary>
    public static class ItemsPanelTemplates
    {
        public static ItemsPanelTemplate MenuItemPanelTemplate => ResourceEx.FindName<ItemsPanelTemplate>(MiteroStyleGlobals.StyleResources, "MenuItemPanelTemplate");
    }

    /// <summary>
    /// Only one key is read here. It comes back as a CornerRadius struct, so the caller gets a
    /// copy.
    /// </summary>
    public static class CornerRadiuss
    {
        /// <summary>
        /// Border.CornerRadius takes this type directly. Doubles.ButtonRadiusValue holds a single
        /// number instead.
        /// </summary>
        public static CornerRadius ButtonCornerRadius => ResourceEx.FindName<CornerRadius>(MiteroStyleGlobals.StyleResources, "ButtonCornerRadius");
    }

    /// <summary>
    /// Each key is read as DataTemplate. A HierarchicalDataTemplate is requested through its own
    /// section below, with its own type argument.
    /// </summary>
    public static class DataTemplates
    {
        public static DataTemplate CommandListTemplate => ResourceEx.FindName<DataTemplate>(MiteroStyleGlobals.StyleResources, "CommandListTemplate");

        /// <summary>
        /// The trailing digit is part of the key, as with TabItemStyle1 in Styles. Both literals
        /// must match the dictionary exactly.
        /// </summary>
        public static DataTemplate TabItemHeaderTemplate1 => ResourceEx.FindName<DataTemplate>(MiteroStyleGlobals.StyleResources, "TabItemHeaderTemplate1");

        public static DataTemplate DefaultHeaderContent => ResourceEx.FindName<DataTemplate>(MiteroStyleGlobals.StyleResources, "DefaultHeaderContent");
    }

    /// <summary>
    /// ControlTemplate is what a Control.Template property takes. These four keys can be assigned
    /// there after a single read.
    /// </summary>
    public static class ControlTemplates
    {
        public static ControlTemplate UIRadioButtonTemplate => ResourceEx.FindName<ControlTemplate>(MiteroStyleGlobals.StyleResources, "UIRadioButtonTemplate");

        /// <summary>
        /// ComboBoxTemplate and ComboBoxEditableTemplate are separate keys. Code that switches a
        /// combo box between editable and fixed text has to read the matching one.
        /// </summary>
        public static ControlTemplate ComboBoxTemplate => ResourceEx.FindName<ControlTemplate>(MiteroStyleGlobals.StyleResources, "ComboBoxTemplate");

        public static ControlTemplate ComboBoxEditableTemplate => ResourceEx.FindName<ControlTemplate>(MiteroStyleGlobals.StyleResources, "ComboBoxEditableTemplate");

        /// <summary>
        /// The slider template is read here as a ControlTemplate, while the slider styles are read
        /// from Styles. Both must exist for a slider that uses them.
        /// </summary>
        public static ControlTemplate HorizontalSlider => ResourceEx.FindName<ControlTemplate>(MiteroStyleGlobals.StyleResources, "HorizontalSlider");
    }

    /// <summary>
    /// The two TabItem backgrounds in this section are asked for as LinearGradientBrush, not
    /// SolidColorBrush. Moving either key between sections also changes the type argument it is
    /// read with.
    /// </summary>
    public static class LinearGradientBrushs
    {
        /// <summary>
        /// Reads "TabItem.Static.Background". The dotted key maps to underscores, as in the solid
        /// brush section.
        /// </summary>
        public static LinearGradientBrush TabItem_Static_Background => ResourceEx.FindName<LinearGradientBrush>(MiteroStyleGlobals.StyleResources, "TabItem.Static.Background");

        public static LinearGradientBrush TabItem_MouseOver_Background => ResourceEx.FindName<LinearGradientBrush>(MiteroStyleGlobals.StyleResources, "TabItem.MouseOver.Background");
    }

    /// <summary>
    /// Thickness is a struct with Left, Top, Right and Bottom. Each read returns a copy that the
    /// caller can change without touching the dictionary.
    /// </summary>
    public static class Thicknesss
    {
        /// <summary>
        /// Border.BorderThickness takes a Thickness, so this value can be assigned to it as is.
        /// </summary>
        public static Thickness TabBorderThickness => ResourceEx.FindName<Thickness>(MiteroStyleGlobals.StyleResources, "TabBorderThickness");

        /// <summary>
        /// The key is spelled "StackSepartor", exactly as the property is. The literal has to match
        /// the dictionary, not a corrected spelling.
        /// </summary>
        public static Thickness StackSepartor => ResourceEx.FindName<Thickness>(MiteroStyleGlobals.StyleResources, "StackSepartor");

        /// <summary>
        /// This is read as a Thickness and fits Padding or Margin properties directly.
        /// </summary>
        public static Thickness WindowTitlePadding => ResourceEx.FindName<Thickness>(MiteroStyleGlobals.StyleResources, "WindowTitlePadding");
    }

    /// <summary>
    /// Duration is a struct that can be Automatic, Forever or a TimeSpan. Reading its TimeSpan when
    /// HasTimeSpan is false throws InvalidOperationException, so check HasTimeSpan first.
    /// </summary>
    public static class Durations
    {
        /// <summary>
        /// The value can be assigned to an animation's Duration property as is. Each read returns a
        /// fresh copy of the struct.
        /// </summary>
        public static Duration AnimDuration => ResourceEx.FindName<Duration>(MiteroStyleGlobals.StyleResources, "AnimDuration");
    }

    /// <summary>
    /// HierarchicalDataTemplate derives from DataTemplate, but these keys are requested with the
    /// derived type as the type argument.
    /// </summary>
    public static class HierarchicalDataTemplates
    {
        /// <summary>
        /// level1 and level2 are separate keys. Whether one refers to the other is up to the
        /// dictionary, not to this getter.
        /// </summary>
        public static HierarchicalDataTemplate level1 => ResourceEx.FindName<HierarchicalDataTemplate>(MiteroStyleGlobals.StyleResources, "level1");

        public static HierarchicalDataTemplate level2 => ResourceEx.FindName<HierarchicalDataTemplate>(MiteroStyleGlobals.StyleResources, "level2");
    }

    /// <summary>
    /// Each entry here has a brush with a related key in DrawingBrushs. The names follow set
    /// patterns that are listed at the matching getters. Each key is still read on its own.
    /// </summary>
    public static class DrawingGroups
    {
        /// <summary>
        /// Reads "MAXIMUMWHEELANGLE_GEO". The key read by DrawingBrushs.MAXIMUMWHEELANGLE is the
        /// same name without "_GEO".
        /// </summary>
        public static DrawingGroup MAXIMUMWHEELANGLE_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "MAXIMUMWHEELANGLE_GEO");

        public static DrawingGroup MAXIMUMSTEERANGLE_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "MAXIMUMSTEERANGLE_GEO");

        public static DrawingGroup LOCKTOLOCKTIMEFORWARD_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "LOCKTOLOCKTIMEFORWARD_GEO");

        public static DrawingGroup WALLTOWALLRADIUS_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "WALLTOWALLRADIUS_GEO");

        public static DrawingGroup COUPLINGS_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "COUPLINGS_GEO");

        public static DrawingGroup CURBTOCURBRADIUS_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "CURBTOCURBRADIUS_GEO");

        /// <summary>
        /// This key ends in "_xaml" rather than "_GEO". The brush key related to it is "TYERWIDTH",
        /// with the suffix removed.
        /// </summary>
        public static DrawingGroup TYERWIDTH_xaml => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "TYERWIDTH_xaml");

        public static DrawingGroup REARCOUPLINGTHREEWHEELSHEIGHT_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGTHREEWHEELSHEIGHT_GEO");

        /// <summary>
        /// This is another "_xaml" key. It relates to the brush key "OFFSETFROMPREVIOUSAXLE".
        /// </summary>
        public static DrawingGroup OFFSETFROMPREVIOUSAXLE_xaml => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "OFFSETFROMPREVIOUSAXLE_xaml");

        public static DrawingGroup REARCOUPLINGWIDTH_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGWIDTH_GEO");

        public static DrawingGroup REARCOUPLINGTHREEWHEELSFRONTOFFSET_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGTHREEWHEELSFRONTOFFSET_GEO");

        public static DrawingGroup REARCOUPLINGTHREEWHEELSREAROFFSET_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGTHREEWHEELSREAROFFSET_GEO");

        public static DrawingGroup REARCOUPLINGMAX_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGMAX_GEO");

        public static DrawingGroup REARCOUPLINGHEIGHT_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGHEIGHT_GEO");

        public static DrawingGroup REARCOUPLINGMAXTHREEWHEELS_GEO => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGMAXTHREEWHEELS_GEO");

        public static DrawingGroup TYERDIAMETER_xaml => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "TYERDIAMETER_xaml");

        /// <summary>
        /// This key has no suffix. Here the related brush key adds a prefix instead,
        /// "db_HorizontalArticulationAngle".
        /// </summary>
        public static DrawingGroup HorizontalArticulationAngle => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "HorizontalArticulationAngle");

        public static DrawingGroup TrailerRearAxle => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "TrailerRearAxle");

        public static DrawingGroup VehicleRearAxle => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "VehicleRearAxle");

        /// <summary>
        /// Vehicle drawings come in views marked "_Side" and "_Top". Each view is its own key.
        /// </summary>
        public static DrawingGroup ArticulatedBus_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "ArticulatedBus_Side");

        public static DrawingGroup ArticulatedBus_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "ArticulatedBus_Top");

        public static DrawingGroup ArticulatedTrailer_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "ArticulatedTrailer_Side");

        public static DrawingGroup ArticulatedTrailer_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "ArticulatedTrailer_Top");

        public static DrawingGroup ArticulatedTrailer_Middle_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "ArticulatedTrailer_Middle_Top");

        public static DrawingGroup ArticulatedTrailer_Middle_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "ArticulatedTrailer_Middle_Side");

        public static DrawingGroup Bus_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "Bus_Top");

        public static DrawingGroup Bus_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "Bus_Side");

        public static DrawingGroup BusDoubleDecker_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "BusDoubleDecker_Side");

        public static DrawingGroup BusDoubleDecker_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "BusDoubleDecker_Top");

        public static DrawingGroup CamperVan_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "CamperVan_Top");

        public static DrawingGroup CamperVan_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "CamperVan_Side");

        public static DrawingGroup CrossOver_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "CrossOver_Top");

        public static DrawingGroup CrossOverPassanger_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "CrossOverPassanger_Side");

        public static DrawingGroup FIRETRUCKLARGE_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "FIRETRUCKLARGE_Top");

        public static DrawingGroup FIRETRUCKLARGE_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "FIRETRUCKLARGE_Side");

        public static DrawingGroup FireTruckSmall_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "FireTruckSmall_Top");

        public static DrawingGroup FireTruckSmall_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "FireTruckSmall_Side");

        /// <summary>
        /// This key starts with a lowercase f, and the property name does too. The brush key is
        /// "db_forkLift_Top".
        /// </summary>
        public static DrawingGroup forkLift_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "forkLift_Top");

        public static DrawingGroup forkLift_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "forkLift_Side");

        public static DrawingGroup GarbageTruckLarge_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "GarbageTruckLarge_Top");

        /// <summary>
        /// The side key "GarbageLarge_Side" and the top key "GarbageTruckLarge_Top" differ in more
        /// than the view suffix. Copy each literal exactly.
        /// </summary>
        public static DrawingGroup GarbageLarge_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "GarbageLarge_Side");

        public static DrawingGroup GarbageSmall_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "GarbageSmall_Top");

        public static DrawingGroup GarbageSmall_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "GarbageSmall_Side");

        /// <summary>
        /// "minicar_Top" starts in lowercase while "Minicar_Side" does not. Each literal keeps its
        /// own case.
        /// </summary>
        public static DrawingGroup minicar_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "minicar_Top");

        public static DrawingGroup Minicar_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "Minicar_Side");

        public static DrawingGroup MiniVan_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "MiniVan_Side");

        public static DrawingGroup MiniVan_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "MiniVan_Top");

        public static DrawingGroup Van_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "Van_Top");

        public static DrawingGroup Van_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "Van_Side");

        public static DrawingGroup Tractor_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "Tractor_Top");

        public static DrawingGroup Tractor_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "Tractor_Side");

        public static DrawingGroup TruckLarge_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "TruckLarge_Top");

        public static DrawingGroup TruckLarge_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "TruckLarge_Side");

        public static DrawingGroup TruckMedium_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "TruckMedium_Top");

        public static DrawingGroup TruckMedium_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "TruckMedium_Side");

        /// <summary>
        /// Only a Side view is exposed for TruckMini, here and in DrawingBrushs.
        /// </summary>
        public static DrawingGroup TruckMini_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "TruckMini_Side");

        public static DrawingGroup PassangerCar_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "PassangerCar_Side");

        public static DrawingGroup PassangerCar_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "PassangerCar_Top");

        public static DrawingGroup SemiTrailerTruck_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "SemiTrailerTruck_Side");

        public static DrawingGroup SemiTrailerTruck_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "SemiTrailerTruck_Top");

        /// <summary>
        /// Trailer drawings follow the same "_Side" and "_Top" pattern: BasicTrailer, DrawBar and
        /// SemiTrailer.
        /// </summary>
        public static DrawingGroup BasicTrailer_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "BasicTrailer_Side");

        public static DrawingGroup BasicTrailer_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "BasicTrailer_Top");

        public static DrawingGroup DrawBar_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "DrawBar_Side");

        public static DrawingGroup DrawBar_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "DrawBar_Top");

        public static DrawingGroup SemiTrailer_Side => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "SemiTrailer_Side");

        /// <summary>
        /// This is the last DrawingGroup. Its brush key is "db_SemiTrailer_Top".
        /// </summary>
        public static DrawingGroup SemiTrailer_Top => ResourceEx.FindName<DrawingGroup>(MiteroStyleGlobals.StyleResources, "SemiTrailer_Top");
    }

    /// <summary>
    /// DrawingBrush is a TileBrush, so unlike a DrawingGroup these values can be assigned directly
    /// to Brush-typed properties such as Fill or Background.
    /// </summary>
    public static class DrawingBrushs
    {
        /// <summary>
        /// The key is the same as the DrawingGroup key "MAXIMUMSTEERANGLE_GEO" without its suffix.
        /// This getter reads only its own key.
        /// </summary>
        public static DrawingBrush MAXIMUMSTEERANGLE => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "MAXIMUMSTEERANGLE");

        public static DrawingBrush LOCKTOLOCKTIMEFORWARD => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "LOCKTOLOCKTIMEFORWARD");

        public static DrawingBrush CURBTOCURBRADIUS => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "CURBTOCURBRADIUS");

        public static DrawingBrush MAXIMUMWHEELANGLE => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "MAXIMUMWHEELANGLE");

        public static DrawingBrush WALLTOWALLRADIUS => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "WALLTOWALLRADIUS");

        public static DrawingBrush COUPLINGS => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "COUPLINGS");

        /// <summary>
        /// This relates to the DrawingGroup key "TYERDIAMETER_xaml", one of the keys with "_xaml"
        /// instead of "_GEO".
        /// </summary>
        public static DrawingBrush TYERDIAMETER => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "TYERDIAMETER");

        public static DrawingBrush REARCOUPLINGTHREEWHEELSHEIGHT => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGTHREEWHEELSHEIGHT");

        public static DrawingBrush REARCOUPLINGWIDTH => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGWIDTH");

        public static DrawingBrush REARCOUPLINGHEIGHT => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGHEIGHT");

        public static DrawingBrush REARCOUPLINGMAX => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGMAX");

        public static DrawingBrush REARCOUPLINGTHREEWHEELSFRONTOFFSET => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGTHREEWHEELSFRONTOFFSET");

        public static DrawingBrush REARCOUPLINGMAXTHREEWHEELS => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGMAXTHREEWHEELS");

        public static DrawingBrush REARCOUPLINGTHREEWHEELSREAROFFSET => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "REARCOUPLINGTHREEWHEELSREAROFFSET");

        public static DrawingBrush TYERWIDTH => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "TYERWIDTH");

        public static DrawingBrush OFFSETFROMPREVIOUSAXLE => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "OFFSETFROMPREVIOUSAXLE");

        /// <summary>
        /// From here on, brush keys take a "db_" prefix in front of the DrawingGroup key. The
        /// property names keep the prefix too.
        /// </summary>
        public static DrawingBrush db_HorizontalArticulationAngle => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_HorizontalArticulationAngle");

        public static DrawingBrush db_TrailerRearAxle => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_TrailerRearAxle");

        public static DrawingBrush db_VehicleRearAxle => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_VehicleRearAxle");

        /// <summary>
        /// With the prefix rule, the brush "db_ArticulatedBus_Side" relates to the DrawingGroup key
        /// "ArticulatedBus_Side".
        /// </summary>
        public static DrawingBrush db_ArticulatedBus_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_ArticulatedBus_Side");

        public static DrawingBrush db_ArticulatedBus_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_ArticulatedBus_Top");

        public static DrawingBrush db_ArticulatedTrailer_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_ArticulatedTrailer_Side");

        public static DrawingBrush db_ArticulatedTrailer_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_ArticulatedTrailer_Top");

        public static DrawingBrush db_ArticulatedTrailer_Middle_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_ArticulatedTrailer_Middle_Top");

        public static DrawingBrush db_ArticulatedTrailer_Middle_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_ArticulatedTrailer_Middle_Side");

        public static DrawingBrush db_Bus_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_Bus_Top");

        public static DrawingBrush db_Bus_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_Bus_Side");

        public static DrawingBrush db_BusDoubleDecker_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_BusDoubleDecker_Side");

        public static DrawingBrush db_BusDoubleDecker_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_BusDoubleDecker_Top");

        public static DrawingBrush db_CamperVan_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_CamperVan_Top");

        public static DrawingBrush db_CamperVan_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_CamperVan_Side");

        public static DrawingBrush db_CrossOver_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_CrossOver_Top");

        public static DrawingBrush db_CrossOverPassanger_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_CrossOverPassanger_Side");

        public static DrawingBrush db_FIRETRUCKLARGE_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_FIRETRUCKLARGE_Top");

        public static DrawingBrush db_FIRETRUCKLARGE_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_FIRETRUCKLARGE_Side");

        public static DrawingBrush db_FireTruckSmall_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_FireTruckSmall_Top");

        public static DrawingBrush db_FireTruckSmall_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_FireTruckSmall_Side");

        /// <summary>
        /// The prefix is added to the lowercase group key unchanged, which gives "db_forkLift_Top".
        /// </summary>
        public static DrawingBrush db_forkLift_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_forkLift_Top");

        public static DrawingBrush db_forkLift_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_forkLift_Side");

        public static DrawingBrush db_GarbageTruckLarge_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_GarbageTruckLarge_Top");

        /// <summary>
        /// The prefix rule keeps the uneven pair "db_GarbageLarge_Side" and
        /// "db_GarbageTruckLarge_Top" from the group keys.
        /// </summary>
        public static DrawingBrush db_GarbageLarge_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_GarbageLarge_Side");

        public static DrawingBrush db_GarbageSmall_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_GarbageSmall_Top");

        public static DrawingBrush db_GarbageSmall_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_GarbageSmall_Side");

        public static DrawingBrush db_minicar_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_minicar_Top");

        public static DrawingBrush db_Minicar_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_Minicar_Side");

        public static DrawingBrush db_MiniVan_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_MiniVan_Side");

        public static DrawingBrush db_MiniVan_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_MiniVan_Top");

        public static DrawingBrush db_Van_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_Van_Top");

        public static DrawingBrush db_Van_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_Van_Side");

        public static DrawingBrush db_Tractor_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_Tractor_Top");

        public static DrawingBrush db_Tractor_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_Tractor_Side");

        public static DrawingBrush db_TruckLarge_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_TruckLarge_Top");

        public static DrawingBrush db_TruckLarge_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_TruckLarge_Side");

        public static DrawingBrush db_TruckMedium_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_TruckMedium_Top");

        public static DrawingBrush db_TruckMedium_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_TruckMedium_Side");

        /// <summary>
        /// There is only a Side brush for TruckMini, matching the single DrawingGroup key.
        /// </summary>
        public static DrawingBrush db_TruckMini_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_TruckMini_Side");

        public static DrawingBrush db_PassangerCar_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_PassangerCar_Side");

        public static DrawingBrush db_PassangerCar_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_PassangerCar_Top");

        public static DrawingBrush db_SemiTrailerTruck_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_SemiTrailerTruck_Side");

        public static DrawingBrush db_SemiTrailerTruck_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_SemiTrailerTruck_Top");

        public static DrawingBrush db_BasicTrailer_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_BasicTrailer_Side");

        public static DrawingBrush db_BasicTrailer_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_BasicTrailer_Top");

        public static DrawingBrush db_DrawBar_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_DrawBar_Side");

        public static DrawingBrush db_DrawBar_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_DrawBar_Top");

        public static DrawingBrush db_SemiTrailer_Side => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_SemiTrailer_Side");

        /// <summary>
        /// This is the last getter. A new entry is added by copying this pattern into the section
        /// that matches its stored type, with the dictionary key as the literal.
        /// </summary>
        public static DrawingBrush db_SemiTrailer_Top => ResourceEx.FindName<DrawingBrush>(MiteroStyleGlobals.StyleResources, "db_SemiTrailer_Top");
    }


}
