/*
 * Drives the hillshade popup menu, where hovering an azimuth or elevation item for 750 ms applies
 * that value through HillShadeMenuVm. Mouse enter stores a tagged pair ("AZ" or "EL" plus the
 * item's CommandParameter) on the shared timer and starts it, mouse leave stops it, and the tick
 * applies the stored value once and stops the timer. Leaving the whole settings area restores the
 * original hillshade setting while the azimuth list is enabled.
 */
using TeltaTro.RasterEngine.UI.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for HillShadeMenu.xaml
    /// </summary>
    public partial class HillShadeMenu : UserControl
    {
        /// <summary>
        /// Hover delay shared by every azimuth and elevation item; its Tag holds which item to
        /// apply.
        /// </summary>
        private readonly DispatcherTimer _timer;

        public HillShadeMenu()
        {
            InitializeComponent();
            HillShadePopup.HelpTopicId = HelpTopic.Raster_ProcessMenu_MenuControl_HillShadeContainer;
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(750);
            _timer.Tick += Timer_Tick;
        }


        public void ToggleHillShadePopup()
        {
            // Flips the toggle as a click would, then runs its command with a null parameter.
            HillShadeButton.IsChecked = !HillShadeButton.IsChecked;
            HillShadeButton.Command.Execute(null);
        }

        private void PopupButtons_OnClick(object sender, RoutedEventArgs e)
        {
            // Buttons wired to this handler close the popup.
            HillShadePopup.IsOpen = false;
        }

        private void HillShadePopup_OnOpened(object sender, EventArgs e)
        {
            //If the Apply Hillshade option is not selected, then while highlighting the popup buttons, 
            //Highlight was showing on checkbox or labels. 
            //since Hillshade can also get invoked from Hillshader tool, to prevent that, focus, is set to dummy.
            Keyboard.Focus(txtDummy);
        }

        private void HillShadeAzimuthItem_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // The "AZ" key tells Timer_Tick to apply the value as an azimuth; entering another
            // item before the tick replaces the Tag, so only the last hovered item is applied.
            var tuple = new Tuple<string, object>("AZ", ((System.Windows.Controls.Primitives.ButtonBase)sender).CommandParameter);
            _timer.Tag = tuple;
            _timer.Start();
        }
        private void HillShadeElevationItem_OnMouseEnter(object sender, MouseEventArgs e)
        {
            var tuple = new Tuple<string, object>("EL", ((System.Windows.Controls.Primitives.ButtonBase)sender).CommandParameter);
            _timer.Tag = tuple;
            _timer.Start();
        }
        private void HillShadeItem_OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving before 750 ms pass cancels the pending change.
            _timer.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            var vm = DataContext as HillShadeMenuVm;
            // Nothing is applied without a HillShadeMenuVm or a Tag; the timer is stopped either
            // way, so each hover applies at most once.
            if (vm != null && ((DispatcherTimer)sender).Tag != null)
            {
                if (((Tuple<string, object>)((DispatcherTimer)sender).Tag).Item1.Equals("AZ"))
                {
                    vm.OnChangeAzimuth(((Tuple<string, object>)((DispatcherTimer)sender).Tag).Item2);
                }
                else if (((Tuple<string, object>)((DispatcherTimer)sender).Tag).Item1.Equals("EL"))
                {
                    vm.OnChangeElevation(((Tuple<string, object>)((DispatcherTimer)sender).Tag).Item2);
                }
            }
            _timer.Stop();
        }

        private void HillShadeSetting_OnMouseLeave(object sender, MouseEventArgs e)
        {
            var vm = DataContext as HillShadeMenuVm;
            // Restores only while the azimuth list is enabled; otherwise leaving the area keeps
            // the current setting.
            if (vm != null && lstAzimuth.IsEnabled)
            {
                vm.ResetToOriginalHillShadeSetting();
            }
        }
    }
}
