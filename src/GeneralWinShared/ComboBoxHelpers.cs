/*
 * Adds ComboBox extensions that find an item by its displayed text and select it, falling back to
 * putting the text into the box.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace GeneralWinShared
{
    public static class ComboBoxHelpers
    {
        public static ComboBoxItem? TryFindItemByText(this ComboBox comboBox, string? value, StringComparison comparer = StringComparison.OrdinalIgnoreCase)
        {
            foreach (var item in comboBox.Items)
            {
                // Items that are not ComboBoxItem are skipped; a null value matches an item whose
                // content is null, and the first match wins.
                if (item is ComboBoxItem comboBoxItem && string.Equals(comboBoxItem.Content?.ToString(), value, comparer))
                    return comboBoxItem;
            }
            return null;
        }

        /// <summary>
        /// When nothing matches and setIfNotFound is true, the text goes into Text instead;
        /// otherwise the selection is left as it was.
        /// </summary>
        public static void TrySetSelectedItemFromText(this ComboBox comboBox, string? value, bool setIfNotFound = true, StringComparison comparer = StringComparison.OrdinalIgnoreCase)
        {
            var item = comboBox.TryFindItemByText(value, comparer);
            if (item is not null)
                comboBox.SelectedItem = item;
            else if (setIfNotFound)
                comboBox.Text = value;
        }
    }
}
