/*
 * Code-behind for a pick list of rasters, each with its fields and their bands, shown in
 * Parentlistbox, with a RasterFieldBandSelectVm as the control's DataContext. Ticking or clearing
 * a raster, field or band box first sets IsSelected on everything beneath it. It then calls
 * AddSelectedRaster or RemoveSelectedRaster with raster, field and band, passing null for the
 * levels below the one ticked. Choosing in a raster's inner list sets the view model's
 * SelectedField and closes its popup, and wheel turns are passed on to Parentlistbox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
	public partial class RasterFieldBandSelectorControl : UserControl
	{
		/// <summary>
		/// Taken again from DataContext at the start of each check or uncheck; only those two
		/// handlers use it.
		/// </summary>
		private RasterFieldBandSelectVm _rfbVm;

		public RasterFieldBandSelectorControl()
		{
			InitializeComponent();
		}

		private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A change that only removes items, as clearing a selection does, stops here.
			if (e.AddedItems.Count <= 0)
				return;

			var inputList = sender as ListBox;
			if (inputList == null)
				return;

			var selectedRasterInput = inputList.DataContext as RasterViewModel;
			int index = 0;

			if (selectedRasterInput == null)
				return;

			// Rasters are matched by FileName: each other raster's choice is cleared to -1 and the
			// index comes from the match (the last one, if several share the name); with no match
			// it stays 0, so the first field is taken.
			foreach (RasterViewModel raster in Parentlistbox.Items)
			{
				if (raster.FileName != selectedRasterInput.FileName)
				{
					raster.SelectedRasterFieldBandIndex = -1;
				}
				else
				{
					index = raster.FieldIndex;
				}
			}

			RasterFieldBandSelectVm vm = this.DataContext as RasterFieldBandSelectVm;
			if (vm != null)
			{
				vm.SelectedField = selectedRasterInput.FieldList[index];
				vm.IsPopupOpen = false;
			}
		}

		private void UIElement_OnMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Raised again on Parentlistbox with the same device, time and delta, so the outer
			// list gets the turn; e itself is left unhandled.
			MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp,
				e.Delta)
			{
				RoutedEvent = MouseWheelEvent,
				Source = sender
			};
			Parentlistbox.RaiseEvent(eventArg);
		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			try
			{

				_rfbVm = this.DataContext as RasterFieldBandSelectVm;
				if (null == _rfbVm)
					return;

				CheckBox cb = sender as CheckBox;
				if (null == cb)
					return;

				if (cb.Name == "RasterCheckBox")
				{
					RasterViewModel rasterVm = (e.Source as FrameworkElement).DataContext as RasterViewModel;
					if (null != rasterVm)
					{
						foreach (var f in rasterVm.FieldList)
						{
							foreach (var b in f.BandList)
							{
								b.IsSelected = true;
							}
							f.IsSelected = true;
						}
						_rfbVm.AddSelectedRaster(rasterVm, null, null);
					}
				}
				else if (cb.Name == "FieldCheckBox")
				{
					RasterFieldViewModel fieldVm = (e.Source as FrameworkElement).DataContext as RasterFieldViewModel;
					if (null != fieldVm)
					{
						foreach (var b in fieldVm.BandList)
						{
							b.IsSelected = true;
						}
						_rfbVm.AddSelectedRaster(fieldVm.Parent, fieldVm, null);
					}
				}
				else if (cb.Name == "BandCheckBox")
				{
					// A band's Parent is its field and that field's Parent is its raster, which is
					// how all three levels reach AddSelectedRaster.
					RasterBandViewModel bandVm = (e.Source as FrameworkElement).DataContext as RasterBandViewModel;
					if (null != bandVm)
					{
						_rfbVm.AddSelectedRaster(bandVm.Parent.Parent, bandVm.Parent, bandVm);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			try
			{
				_rfbVm = this.DataContext as RasterFieldBandSelectVm;
				if (null == _rfbVm)
					return;

				CheckBox cb = sender as CheckBox;
				if (null == cb)
					return;

				// Mirrors CheckBox_Checked: clears IsSelected beneath the box and calls
				// RemoveSelectedRaster with the same arguments AddSelectedRaster got.
				if (cb.Name == "RasterCheckBox")
				{
					RasterViewModel rasterVm = (e.Source as FrameworkElement).DataContext as RasterViewModel;
					if (null != rasterVm)
					{
						foreach (var f in rasterVm.FieldList)
						{
							f.IsSelected = false;
							foreach (var b in f.BandList)
							{
								b.IsSelected = false;
							}
						}
						_rfbVm.RemoveSelectedRaster(rasterVm, null, null);
					}
				}
				else if (cb.Name == "FieldCheckBox")
				{
					RasterFieldViewModel fieldVm = (e.Source as FrameworkElement).DataContext as RasterFieldViewModel;
					if (null != fieldVm)
					{
						foreach (var b in fieldVm.BandList)
						{
							b.IsSelected = false;
						}
						_rfbVm.RemoveSelectedRaster(fieldVm.Parent, fieldVm, null);
					}
				}
				else if (cb.Name == "BandCheckBox")
				{
					RasterBandViewModel bandVm = (e.Source as FrameworkElement).DataContext as RasterBandViewModel;
					if (null != bandVm)
					{
						_rfbVm.RemoveSelectedRaster(bandVm.Parent.Parent, bandVm.Parent, bandVm);
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
