/*
 * Drives a template menu that previews a display template once the pointer rests on its button and
 * restores the earlier colors when the pointer leaves. Hovering starts a one-shot 750 ms
 * DispatcherTimer that carries the button's CommandParameter in its Tag. If the pointer stays, the
 * tick runs the view model's pre-render command and sets PreRenderingInvoked. The leave handler of
 * the template area then uses that flag to call ResetToOriginalColorSettings. Clicking a grid row
 * renders that template, then calls StoreOriginalColorTransform and closes the popup.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using TeltaTro.RasterEngine.UI.ViewModels.Rendering;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for DisplaySettingsMenuControl.xaml
    /// </summary>
    public partial class DisplaySettingsMenuControl : UserControl
    {
        /// <summary>
        /// Shared between the hover handlers and the tick: the Tag set on mouse enter is the
        /// template the tick previews.
        /// </summary>
        readonly DispatcherTimer _timer;
        public DisplaySettingsMenuControl()
        {
            InitializeComponent();
            TemplatePopup.HelpTopicId = HelpTopic.TemplateFolderPopup;
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(750)
            };
            _timer.Tick += Timer_Tick;
        }

        private void TemplateButton_OnMouseEnter(object sender, MouseEventArgs e)
        {
            _timer.Tag = ((Button) sender).CommandParameter;
            _timer.Start();
        }

        private void TemplateButton_OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving before the interval elapses stops the timer, so no preview runs for that
            // hover.
            _timer.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            var displaySettingsVm = DataContext as DisplaySettingsViewModel;

            if(displaySettingsVm != null && displaySettingsVm.PreRenderSelectedTemplate.CanExecute(null))
            {
                displaySettingsVm.PreRenderingInvoked = true;
                displaySettingsVm.PreRenderSelectedTemplate.Execute(((DispatcherTimer) sender).Tag);
            }
                

            // Stopping after the first tick makes the timer fire at most once per hover.
            _timer.Stop();
        }
        
        private void TemplateSetting_OnMouseLeave(object sender, MouseEventArgs e)
        {
            var displaySettingsVm = DataContext as DisplaySettingsViewModel;
            if (displaySettingsVm != null && displaySettingsVm.PreRenderingInvoked)
            {
                // Colors are reset only when a preview actually ran and the template grid has
                // rows; otherwise the flag stays set.
                if (TemplateDG.Items.Count > 0)
                {
                    displaySettingsVm.ResetToOriginalColorSettings();
                    displaySettingsVm.PreRenderingInvoked = false;
                }
            }
        }

        /// <summary>
        /// toggles color popup
        /// </summary>
        /// <param name="notifyOnly">not used</param>
        public void ToggleColorPopup(bool notifyOnly = false)
        {
            // Runs the button's command with the whole DataContext as its parameter, then flips
            // the toggle state by hand.
            TemplateButton.Command.Execute(DataContext);
            TemplateButton.IsChecked = !TemplateButton.IsChecked;
        }

        /// <summary>
        /// Popup onopened event to close popup properly.
        /// </summary>
        /// <param name="sender">sender of event.</param>
        /// <param name="e">event argument.</param>
        private void TemplatePopup_Opened(object sender, System.Windows.RoutedEventArgs e)
        {
            this.TemplatePopup.IsOpen = false;
        }

        /// <summary>
        /// Mouse Down event to data grid. If selected item in the gridview is clicked.
        /// </summary>
        /// <param name="sender">sender of event.</param>
        /// <param name="e">mose down event argument.</param>
        private void DataGridTextColumn_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TemplateDetail templateDetail = TemplateDG.SelectedItem as TemplateDetail;
            if (templateDetail != null)
            {
                var vm = DataContext as DisplaySettingsViewModel;
                vm.RenderSelectedTemplate.Execute(templateDetail.TemplateName);
                // Called after the render, so the color transform stored is the one in effect once
                // the clicked template has been applied.
                vm.StoreOriginalColorTransform();
                TemplatePopup.IsOpen = false;
            }
        }

        /// <summary>
        /// To close popup
        /// </summary>
        /// <param name="sender">sender of event.</param>
        /// <param name="e">mouse down event arguments.</param>
        private void ToggleButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.TemplatePopup.IsOpen = false;

        }

        private void TemplateButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.TemplatePopup.IsOpen = false;
        }
    }
}
