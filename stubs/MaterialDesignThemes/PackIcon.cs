/*
 * Stand-in for MaterialDesignThemes' PackIcon: shows a text symbol for each icon kind used here
 * instead of the icon font's paths.
 */
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        WindowMinimize,
        WindowMaximize,
        WindowRestore,
        Close,
    }

    public class PackIcon : TextBlock
    {
        /// <summary>
        /// Only four kinds exist here, shown as characters; the library's PackIcon has many kinds
        /// drawn as paths.
        /// </summary>
        private static readonly string[] Symbols = { "\u2014", "\u25A1", "\u2750", "\u2715" };

        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register(nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
                new PropertyMetadata(PackIconKind.WindowMinimize, (d, e) => ((PackIcon)d).Text = Symbols[(int)e.NewValue]));

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        public PackIcon()
        {
            Text = Symbols[(int)Kind];
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
        }
    }
}
