/*
 * A borderless, fixed-size dialog that places itself in the middle of the primary screen and uses
 * itself as its data context. Callers inject the content, the execute command with its parameter,
 * the caption, the header and an optional callback that runs when the window closes. The invisible
 * thumb in the header row drags the window. The X button and the Close hyperlink both go through
 * CloseWindow, and the resulting Closing event runs the callback.
 */
namespace TeltaTro.RasterEngine.UI.Controls
{
    using TeltaTro.RasterEngine.UI.ViewModels;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for RasterDialogueWindow.xaml
    /// </summary>
    public partial class RasterDialogueWindow : Window
    {
        /// <summary>
        /// Registers the <see cref="P:ExecuteCommand" />  dependency property
        /// </summary>
        public static readonly DependencyProperty ExecuteCommandProperty = DependencyProperty.Register("ExecuteCommand", typeof(ICommand), typeof(RasterDialogueWindow), new PropertyMetadata(null));

        /// <summary>
        /// Registers the <see cref="P:ExecuteCommandParameter" />  dependency property
        /// </summary>
        public static readonly DependencyProperty ExecuteCommandParameterProperty = DependencyProperty.Register("ExecuteCommandParameter", typeof(object), typeof(RasterDialogueWindow), new PropertyMetadata(null));

        /// <summary>
        /// Registers the <see cref="P:IsDisplayOutput" />  dependency property
        /// </summary>
        public static readonly DependencyProperty IsDisplayOutputProperty = DependencyProperty.Register("IsDisplayOutput", typeof(bool), typeof(RasterDialogueWindow), new PropertyMetadata(false));

        /// <summary>
        /// Action Which will be called on closing this dialogue
        /// </summary>
        public Action WindowClosedHandler = null;

        /// <summary>
        /// Backs DisplayVisibility, a plain property that raises no change notification, so the
        /// checkbox binding only reflects the value that is present when the binding reads it.
        /// </summary>
        private Visibility _displayVisibility;

        /// <summary>
        /// Window Content differs based on dialogue window requirement
        /// </summary>
        public ContentControl WindowContent
        {
            // Write-only: the content goes straight into the row-1 presenter, so nothing can be
            // read back through this property.
            set { contentPresenter.Content = value; }
        }

        /// <summary>
        /// ICommand which will be executed on clicking execute button
        /// </summary>
        public ICommand ExecuteCommand
        {
            // A dependency property, so the XAML button's Command binding picks up assignments
            // made after construction.
            get { return (ICommand)GetValue(ExecuteCommandProperty); }
            set { SetValue(ExecuteCommandProperty, value); }
        }

        /// <summary>
        /// Parameter for the Execute Command
        /// </summary>
        public object ExecuteCommandParameter
        {
            get { return GetValue(ExecuteCommandParameterProperty); }
            set { SetValue(ExecuteCommandParameterProperty, value); }
        }

        /// <summary>
        /// Header text for this window
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Execute Button caption text
        /// </summary>
        public string ExecuteControlCaption { get; set; }

        /// <summary>
        /// Display Visibility of this control
        /// </summary>
        public Visibility DisplayVisibility
        {
            get{return _displayVisibility;}
            set{_displayVisibility = value;}
        }

        /// <summary>
        /// Specifies whether to display the output or not
        /// </summary>
        public bool IsDisplayOutput
        {
            // Two-way bound to chkVisible, so it reflects the user's tick after the window is
            // shown.
            get { return (bool)GetValue(IsDisplayOutputProperty); }
            set { SetValue(IsDisplayOutputProperty, value); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RasterDialogueWindow()
        {
            this.InitializeComponent();
            // The 350 and 300 here must match the Width and Height set in the XAML; on a 1920x1080
            // screen this gives Left = (1920 - 350) / 2 = 785 and Top = (1080 - 300) / 2 = 390.
            Left = (SystemParameters.PrimaryScreenWidth - 350d)/2;
            Top = (SystemParameters.PrimaryScreenHeight - 300d)/2;
            // Makes the XAML bindings (Header, ExecuteCommand, IsDisplayOutput and the rest)
            // resolve against this window's own properties.
            this.DataContext = this;
            // Closing is raised for every close path, whether from the X button, the hyperlink or
            // a Close call made elsewhere, so the callback runs in each case.
            Closing += RasterDialogueWindow_Closing;
        }

        private void RasterDialogueWindow_Closing(object sender, CancelEventArgs e)
        {
            if (WindowClosedHandler != null)
            {
                // The callback runs during Closing and the close is never cancelled here.
                WindowClosedHandler();
            }
        }

        private void MoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Window windowContainer = Window.GetWindow(this);
            // Dragging is ignored while the window is maximized.
            if (windowContainer != null && windowContainer.WindowState != WindowState.Maximized)
            {
                // The drag delta is added to the current position: dragging 10 units right and 5
                // down adds 10 to Left and 5 to Top.
                windowContainer.Top = windowContainer.Top + e.VerticalChange;
                windowContainer.Left = windowContainer.Left + e.HorizontalChange;
            }
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            Window windowContainer = Window.GetWindow(this);
            if (windowContainer != null)
            {
                // Close raises Closing, which invokes WindowClosedHandler.
                windowContainer.Close();
            }
        }
    }
}
