/*
 * Returns a boolean for a multi-binding whose values are the selection mode string, a band
 * selector view model and a checked flag, in that order. It gives false for mode "All", and false
 * in mode "Single" when the checked band is the only selected band of the selected field. Every
 * other case gives true, including any exception.
 */
using System;
using System.Linq;
using System.Windows.Data;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class AllOrLastBandSelectionToBooleanConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                SingleFieldBandSelectorVm selector = values[1] as SingleFieldBandSelectorVm;
                string selectionMode = values[0] as string;
                // Unboxing throws if values[2] is null or not a bool, and the empty catch then
                // turns that into true.
                bool isChecked = (bool)values[2];
                if (selectionMode == "All")
                {
                    return false;
                }
                if (selectionMode == "Single" && selector != null)
                {
                    RasterFieldViewModel selectedField = selector.SelectedRasterVm.FieldList.FirstOrDefault(v => v.IsSelected);
                    if (selectedField != null)
                    {
                        // Example: one selected band and isChecked true gives false, while two
                        // selected bands give true.
                        if (selectedField.BandList.Count(v => v.IsSelected) == 1 && isChecked)
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
