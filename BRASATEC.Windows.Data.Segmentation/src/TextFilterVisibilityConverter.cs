/*
 * Hides a list item when its label does not contain the current filter text, ignoring case. It
 * converts one way only.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BRASATEC.Application;

namespace BRASATEC.Windows.Data.Segmentation
{
    internal class TextFilterVisibilityConverter : IMultiValueConverter
    {
        [SuppressMessage("ReSharper", "RedundantJumpStatement", Justification = "Need to return Visible before Collapsed")]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var label = values[0] as string;
            var filter = values[1] as string;

            // values[0] is the label and values[1] the filter. A blank or non-string value in
            // either keeps the item visible. For example, the label Region stays visible for the
            // filter GIO and collapses for the filter xyz.
            if (!string.IsNullOrWhiteSpace(label) && !string.IsNullOrWhiteSpace(filter) &&
                !label.Contains(filter, StringComparison.InvariantCultureIgnoreCase))
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
    }
}
