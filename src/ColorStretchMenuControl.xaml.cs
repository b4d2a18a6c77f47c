/*
 * Drives a popup menu of color stretch choices in which hovering an item for 750 ms previews it
 * through the ColorViewModel in DataContext, and leaving the list restores the original colors.
 * The mouse-enter handler stores the item's command parameter on the timer and starts it,
 * mouse-leave stops it, and the tick applies the stored choice once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for ColorStretchMenuControl.xaml
    /// </summary>
    public partial class ColorStretchMenuControl : UserControl
    {
        private readonly DispatcherTimer _timer;
        public ColorStretchMenuControl()
        {
            InitializeComponent();
            ColorStretchPopup.HelpTopicId = HelpTopic.RasterTool_Color_Color_Palette;
            // wait 750 mil seconds before refreshing the viewer
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(750);
            _timer.Tick += Timer_Tick;
        }

        public void ToggleColorStretchPopup()
        {
            ColorStretchButton.Command.Execute(ColorChangeType.DisplayStyle);
            // Flips the checked state after running the command; an indeterminate (null) state
            // stays null.
            ColorStretchButton.IsChecked = ColorStretchButton.IsChecked == null ? null : !ColorStretchButton.IsChecked;
        }

        private void TbColorStretch_OnClick(object sender, RoutedEventArgs e)
        {
            ColorStretchPopup.IsOpen = false;
        }

        private void TbAdvColorStretch_OnClick(object sender, RoutedEventArgs e)
        {
            ((ColorViewModel)DataContext).ColorToolCommand.Execute(null);
            ColorStretchPopup.IsOpen = false;
        }

        private void ColorStretchPopup_OnOpened(object sender, EventArgs e)
        {
            //either way, we need to put the focus somewhere so keyboard events go somewhere interesting and useful
            Keyboard.Focus(txtDummy);
        }

        private void TbColorItem_OnMouseEnter(object sender, MouseEventArgs e)
        {
            _timer.Tag = (sender as ToggleButton).CommandParameter;
            // The Tag carries the hovered choice to Timer_Tick, so a pointer that leaves within
            // 750 ms never applies it.
            _timer.Start();
        }
        private void TbColorItem_OnMouseLeave(object sender, MouseEventArgs e)
        {
            _timer.Stop();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            var vm = this.DataContext as ColorViewModel;
            if (vm != null)
            {
                vm.OnSelectColorStretchType((sender as DispatcherTimer).Tag);
            }
            // Stopping after one tick makes each hover apply its choice only once.
            _timer.Stop();
        }
        private void ColorStretchListBox_OnMouseLeave(object sender, MouseEventArgs e)
        {
            var vm = this.DataContext as ColorViewModel;
            // Leaving the list undoes the hover preview only while the popup is open and the list
            // is enabled.
            if (vm != null && ColorStretchListBox.IsEnabled)
                if (this.ColorStretchPopup.IsOpen) vm.ResetToOriginalColorInfo();
        }
    }
}
