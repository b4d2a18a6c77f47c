/*
 * Single-choice picker over fields and their bands. Each field item in parentlistbox holds its own
 * band list. Choosing a band there clears the other fields' selections, writes the field name,
 * field index and band index to the view model, and sets IsPopupOpen to false. Wheel events from
 * the inner lists are passed on to parentlistbox.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for FieldBandInfoControl.xaml
    /// </summary>
    public partial class FieldBandInfoControl
    {
        public FieldBandInfoControl()
        {
            InitializeComponent();
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes that only remove a selection, such as the resets below, are skipped.
            if (e.AddedItems.Count > 0)
            {
                ListBox lbox = sender as ListBox;
                FieldBandInfo fieldBandInfo = lbox.DataContext as FieldBandInfo;
                int bandIndex = 0;
                int fieldIndex = 0;
                //find selecetd field band info and deselect all other fields from listview
                if (fieldBandInfo != null)
                {
                    // Fields are matched by name, so two fields sharing a name both keep their
                    // selection and the last one sets the indices. Choosing the third band gives
                    // lbox.SelectedIndex 2 and reads BandInfos[2].BandIndex.
                    foreach (FieldBandInfo field in parentlistbox.Items)
                    {
                        if (field.FieldName != fieldBandInfo.FieldName)

                        {
                            field.SelectedItemIndex = -1;
                        }
                        else
                        {
                            bandIndex = field.BandInfos[lbox.SelectedIndex].BandIndex;
                            fieldIndex = field.FieldIndex;
                        }
                    }
                    
                    FieldBandInfoListSingleSelectVm selectVm = this.DataContext as FieldBandInfoListSingleSelectVm;

                    if (selectVm != null )
                    {
                        selectVm.SelectedField = fieldBandInfo.FieldName;
                        selectVm.SelectedFieldIndex = (uint)fieldIndex;
                        selectVm.SelectedBandIndex = (uint)bandIndex;
                        selectVm.IsPopupOpen = false;
                    }

                }
            }
        }

        /// <summary>
        /// Re-raises the wheel as a new event on parentlistbox, so the outer list scrolls even when
        /// the pointer is over a band list.
        /// </summary>
        private void UIElement_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };
            parentlistbox.RaiseEvent(eventArg);
        }
    }
}
