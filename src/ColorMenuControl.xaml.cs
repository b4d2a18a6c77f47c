/*
 * Color table menu with a hover preview. Entering an item stores that item's command parameter on
 * a 750 ms DispatcherTimer and starts it. Leaving the item stops the timer. If the timer ticks,
 * the view model is asked once to change to that table, and then the timer stops. Leaving the list
 * while the popup is open asks the view model for the active table again, which undoes any
 * preview. A selection change scrolls the list by its index times the item height measured when
 * the list loaded.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;

namespace TeltaTro.RasterEngine.UI.Controls
{
  /// <summary>
  /// Interaction logic for ColorMenuControl.xaml
  /// </summary>
  public partial class ColorMenuControl : UserControl
  {
    /// <summary>
    /// Duration of the delay in milliseconds before the Color Menu is automatically selected when the Color Menu has the focus.
    /// The delay period starts when the user moves the pointer over a menu item.
    /// </summary>
    public const double PREVIEW_DELAY_TIME_MILLISECOND = 750;

    /// <summary>
    /// Height of menu item in pixels
    /// </summary>
    private double _itemHeight;

    /// <summary>
    /// Timer that controls the delay between mouse over and automated selecting of the menu
    /// </summary>
    private readonly DispatcherTimer _timer;

    /// <summary>
    /// Constructor
    /// </summary>
    public ColorMenuControl()
    {
      InitializeComponent();
      ContainerListBox.Loaded += ContainerListBox_Loaded;
      ContainerListBox.SelectionChanged += ContainerListBox_SelectionChanged;
      ColorPopup.HelpTopicId = HelpTopic.ColorMenuControl;

      _timer = new DispatcherTimer
      {
        Interval = TimeSpan.FromMilliseconds(PREVIEW_DELAY_TIME_MILLISECOND)
      };
      _timer.Tick += Timer_Tick;
    }

    private void ContainerListBox_Loaded(object sender, RoutedEventArgs e)
    {
      // Only the first item found is measured, and every item is assumed to be this height. If
      // none is found, _itemHeight stays 0 and a selection change scrolls to the top.
      var tbColorItem = MIRasterVisualTreeHelper.FindVisualChildByName<ToggleButton>(ContainerListBox, "tbColorItem");
      if (tbColorItem != null)
      {
        _itemHeight = tbColorItem.Height;
      }
    }

    private void ContainerListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // For example, index 3 with 24-pixel items gives an offset of 72.
      var verticalOffset = ContainerListBox.SelectedIndex * _itemHeight;
      ScrollViewer.ScrollToVerticalOffset(verticalOffset);
    }

    /// <summary>
    /// Toggles the state of the color popup. If currently open, it is closed. If currently closed, it is opened
    /// because it was clicked.
    /// </summary>
    public void ToggleColorPopup(bool notifyOnly = false)
    {
      // The command receives ToggleSetFocus when notifyOnly is set and Toggle otherwise, and then
      // the button's checked state is flipped to match.
      ColorButton.Command.Execute(notifyOnly ? ColorChangeType.ToggleSetFocus : ColorChangeType.Toggle);
      ColorButton.IsChecked = !ColorButton.IsChecked;
  }

    /// <summary>
    /// Close the popup when a color item button is clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void PopupButtons_OnClick(object sender, RoutedEventArgs e)
    {
      ColorPopup.IsOpen = false;
    }

    /// <summary>
    /// Place the focus when the popup is opened.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ColorPopup_OnOpened(object sender, EventArgs e)
    {
      Keyboard.Focus(txtDummy);
    }

    /// <summary>
    /// Handler for MouseEnter of a Tool Button child of the popup. Attempt to update the map with the color
    /// of the item under the pointer.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TbColorItem_OnMouseEnter(object sender, MouseEventArgs e)
    {
      // The Tag carries the hovered item's parameter to Timer_Tick, so the preview applies to the
      // last item entered.
      _timer.Tag = ((ToggleButton)sender).CommandParameter;
      _timer.Start();
    }

    /// <summary>
    /// Handler for MouseLeave of a Tool Button child of the popup. Here, we stop any mouse-over automation so that when the popup
    /// is dismissed, the map doesn't receive an unexpected change request.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TbColorItem_OnMouseLeave(object sender, MouseEventArgs e)
    {
      _timer.Stop();
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
      var viewModel = DataContext as ColorViewModel;
      // Stopping after the first tick means one hover gives one preview request, not one every 750
      // ms.
      viewModel?.OnRequestColorLookupTableChange(_timer.Tag);
      _timer.Stop();
    }

    private void ContainerListBox_OnMouseLeave(object sender, MouseEventArgs e)
    {
      var viewModel = DataContext as ColorViewModel;
      // The check on IsOpen means that closing the popup with a click does not revert to the
      // active table.
      if (viewModel != null && viewModel.ActiveColorTable != null && ColorPopup.IsOpen)
      {
        viewModel.OnRequestColorLookupTableChange(viewModel.ActiveColorTable);
      }
    }
  }
}
