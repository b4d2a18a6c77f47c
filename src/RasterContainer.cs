/*
 * Builds a two-row layout in code. The top row takes all spare height and holds a content control
 * for derived classes to fill; the bottom row is sized to fit a footer. The footer shows an
 * optional template on the left and, on the right, a process button followed by cancel and help
 * links, each preceded by a thin divider. The three commands come from bindings that name
 * properties of the inherited DataContext, while caption, template and footer visibility bind to
 * this control's own properties. Changing ProcessCommandName rebinds the process button to the
 * newly named command.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// RasterContainer is a container for target controls, putting a footer with process, cancel and help commands below the content.
    /// </summary>
    public class RasterContainer : BaseControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The root grid, built by CreateContentSection and assigned as Content at the end of the
        /// constructor.
        /// </summary>
        private Grid _container;
        private ContentControl _content;
        protected ContentPresenter _footerContentPresenter;
        protected Button _processButton;

        private RowDefinition _contentRow;
        private RowDefinition _footerRow;
        /// <summary>
        /// Defaults to Visible, the first value of the Visibility enum, so the footer shows until
        /// this property is changed.
        /// </summary>
        private Visibility _footerVisibility;

        /// <summary>
        /// Initializes a new instance of the <see cref="RasterContainer" /> class.
        /// </summary>
        public RasterContainer()
        {
            // Must run before CreateFooterSection, whose FindResource lookup for the footer border
            // style throws if the resource cannot be found.
            this.LoadResourceDictionary("Generic.xaml");
            // CreateContentSection creates the grid that CreateFooterSection adds the footer to,
            // so the two calls must stay in this order.
            CreateContentSection();
            CreateFooterSection();
            this.Content = _container;
        }
        public ContentControl ChildContent
        {
            get
            { return _content; }
        }

        /// <summary>
        /// Gets or sets the footer visibility.
        /// </summary>
        /// <value>
        /// The footer visibility.
        /// </value>
        public Visibility FooterVisibility
        {
            get { return _footerVisibility; }
            set
            {
                // A plain CLR property: the footer border's binding sees changes only through the
                // notification raised next, which fires even when the value is unchanged.
                _footerVisibility = value;
                NotifyPropertyChanged("FooterVisibility");
            }
        }

        public string ProcessCommandCaption
        {
            get { return (string)GetValue(ProcessCommandCaptionProperty); }
            set { SetValue(ProcessCommandCaptionProperty, value); }
        }
        /// <summary>
        /// The default caption is read once from the localized resources when the type is
        /// initialized.
        /// </summary>
        public static readonly DependencyProperty ProcessCommandCaptionProperty =
            DependencyProperty.Register("ProcessCommandCaption", typeof(string), typeof(PropertyGridContainer), new PropertyMetadata(Strings.ResourceManager.GetString("Command_Process")));


        /// <summary>
        /// Gets or sets the process command.
        /// </summary>
        /// <value>
        /// The process command.
        /// </value>
        public string ProcessCommandName
        {
            get { return (string)GetValue(ProcessCommandNameProperty); }
            set { SetValue(ProcessCommandNameProperty, value); }
        }
        /// <summary>
        /// With the default "ProcessCommand", the process button binds to a property of that name
        /// on the DataContext unless another name is given.
        /// </summary>
        public static readonly DependencyProperty ProcessCommandNameProperty =
            DependencyProperty.Register("ProcessCommandName", typeof(string), typeof(PropertyGridContainer), new PropertyMetadata("ProcessCommand", OnProcessCommandNameChanged));

        /// <summary>
        /// Occurs when [process command changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The e.</param>

        private static void OnProcessCommandNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // WPF runs this callback only when the value changes, never for the default, so the
            // constructor binds the button for the default name itself.
            RasterContainer container = d as RasterContainer;
            if (container != null)
            {
                container.AttachProperties();
            }
        }


        #region Footer

        public void AttachProperties()
        {
            // No Source is set, so the path resolves against the button's inherited DataContext.
            // For example, setting ProcessCommandName to "RunCommand" makes the button invoke the
            // DataContext's RunCommand. The new binding replaces the previous one.
            _processButton.SetBinding(Button.CommandProperty, new Binding
            {
                Path = new PropertyPath(ProcessCommandName),
            });
        }

        /// <summary>
        /// Gets or sets the footer template.
        /// </summary>
        /// <value>
        /// The footer template.
        /// </value>
        public DataTemplate FooterTemplate
        {
            get
            { return (DataTemplate)GetValue(FooterTemplateProperty); }
            set
            { SetValue(FooterTemplateProperty, value); }
        }

        public static readonly DependencyProperty FooterTemplateProperty =
            DependencyProperty.Register("FooterTemplate", typeof(DataTemplate), typeof(PropertyGridContainer), new PropertyMetadata(null));

        private void CreateContentSection()
        {
            _content = new ContentControl();
            _container = new Grid();

            // Star height gives the content every pixel left over after the Auto-sized footer row.
            _contentRow = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
            _footerRow = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };

            _container.RowDefinitions.Add(_contentRow);
            _container.RowDefinitions.Add(_footerRow);
            _container.Children.Add(_content);
            Grid.SetRow(ChildContent, 0);
        }
        private void CreateFooterSection()
        {

            _footerContentPresenter = new ContentPresenter();
            // The source is this control, so the footer template follows FooterTemplate whatever
            // the DataContext is.
            _footerContentPresenter.SetBinding(ContentPresenter.ContentTemplateProperty, new System.Windows.Data.Binding { Source = this, Path = new PropertyPath("FooterTemplate") });

            Border cont = new Border
            {
                Style = (Style)FindResource("FooterBorder"),
                VerticalAlignment = VerticalAlignment.Bottom,
            };
            DockPanel dp = new DockPanel();
            cont.Child = dp;
            // Binding to this control's CLR property works because the class raises
            // PropertyChanged for FooterVisibility; collapsing this border hides the whole footer.
            cont.SetBinding(Button.VisibilityProperty, new System.Windows.Data.Binding { Source = this, Path = new PropertyPath("FooterVisibility") });


            StackPanel sp = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,

            };
            _processButton = new Button()
            {
                Name = "btnApply",

            };
            // This is the same binding AttachProperties creates; it is made here because the
            // change callback never runs for the default name.
            _processButton.SetBinding(Button.CommandProperty, new Binding
            {
                Path = new PropertyPath(ProcessCommandName),
            });
            // The caption binds to this control, unlike the command, which resolves against the
            // DataContext.
            _processButton.SetBinding(Button.ContentProperty, new Binding { Source = this, Path = new PropertyPath("ProcessCommandCaption") });

            _processButton.Margin = new Thickness(2);
            _processButton.Padding = new Thickness(4, 2, 4, 2);
            sp.Children.Add(_processButton);
            // Only the left edge has a border, which draws a silver divider before the cancel
            // link.
            Border CloseLinkBorder = new Border
            {
                Margin = new Thickness(0, 2, 10, 2),
                BorderThickness = new Thickness(1, 0, 0, 0),
                BorderBrush = new SolidColorBrush(Colors.Silver),
               
                HorizontalAlignment = HorizontalAlignment.Right
            };

            TextBlock inlinetb = new TextBlock
            {
                
                Margin = new Thickness(10, 4, 0, 4)
            };
            inlinetb.Name = "txtClose";
            
            Hyperlink hlClose = new Hyperlink
            {
                Name = "hlClose"
            };
            TextBlock tbClose = new TextBlock
            {

                Text = Strings.ResourceManager.GetString("Command_Cancel"),
                FontWeight = FontWeights.Bold,

            };

            hlClose.Inlines.Add(tbClose);
            // Resolves CloseCommand on the inherited DataContext; if that property is absent, the
            // link has no command.
            hlClose.SetBinding(Hyperlink.CommandProperty, new Binding { Path = new PropertyPath("CloseCommand") });
            inlinetb.Inlines.Add(hlClose);
            CloseLinkBorder.Child = inlinetb;
            
            sp.Children.Add(CloseLinkBorder);

            Border HelpLinkBorder = new Border
            {
                Margin = new Thickness(0, 2, 10, 2),
                BorderThickness = new Thickness(1, 0, 0, 0),
                BorderBrush = new SolidColorBrush(Colors.Silver),
                
                HorizontalAlignment = HorizontalAlignment.Right
            };

            TextBlock HelpInlinetb = new TextBlock
            {
                
                Margin = new Thickness(10, 4, 0, 4)
            };
            HelpInlinetb.Name = "txtHelp";

            Hyperlink hlHelp = new Hyperlink
            {
                Name = "hlHelp"
            };

            TextBlock tbHelp = new TextBlock
            {
                Text = Strings.ResourceManager.GetString("Command_Help"),
                FontWeight = FontWeights.Bold,
            };
            
            hlHelp.Inlines.Add(tbHelp);
            // Like the cancel link, this resolves HelpCommand on the inherited DataContext.
            hlHelp.SetBinding(Hyperlink.CommandProperty, new Binding { Path = new PropertyPath("HelpCommand") });

            HelpInlinetb.Inlines.Add(hlHelp);
            HelpLinkBorder.Child = HelpInlinetb;
            sp.Children.Add(HelpLinkBorder);


            // Added first and docked right, the button panel sits at the right edge. The presenter
            // is added last and fills the remaining width, because a DockPanel stretches its last
            // child by default.
            dp.Children.Add(sp);

            DockPanel.SetDock(sp, Dock.Right);
            dp.Children.Add(_footerContentPresenter);

            DockPanel.SetDock(cont, Dock.Left);

            _container.Children.Add(cont);
            // Row 1 is the Auto-sized row, which places the footer under the content.
            Grid.SetRow(cont, 1);

        }
        #endregion Footer

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// When called from a property setter with no argument, CallerMemberName supplies the
        /// setter's property name.
        /// </summary>
        public virtual void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
