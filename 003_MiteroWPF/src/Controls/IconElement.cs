/*
 * Shows one glyph of the icon font: the glyph's code point becomes the text, so font family, size
 * and colour come from the usual text properties (FontFamily, FontSize, Foreground).
 */
using Mitero.WPF.Assets.Fonts;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.WPF.Controls
{
    public class IconElement : TextBlock
    {
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register(nameof(Glyph), typeof(Glyphs), typeof(IconElement), new PropertyMetadata(Glyphs.empty, OnGlyphChanged));

        public Glyphs Glyph
        {
            get { return (Glyphs)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        /// <summary>
        /// The empty glyphs (0 and -1) show no text.
        /// </summary>
        private static void OnGlyphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IconElement icon)
            {
                var code = (int)icon.Glyph;
                icon.Text = code > 0 ? ((char)code).ToString() : string.Empty;
            }
        }
    }
}
