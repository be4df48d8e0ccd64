using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garbeVio.Controls
{
    /// <summary>
    /// Represents a label showing a title and its details on separate lines
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventLabel : Label
    {
        /// <summary>
        /// The label title data used throughout the application
        /// </summary>
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(EventLabel));
        /// <summary>
        /// Title line shown in the "label" span; each change is copied into that span by
        /// OnPropertyChanged.
        /// </summary>
        public string Label
        {
            get
            {
                return (string)GetValue(LabelProperty);
            }
            set
            {
                SetValue(LabelProperty, value);
            }
        }

        /// <summary>
        /// The label details data used throughout the application
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(EventLabel));
        /// <summary>
        /// Hides Label.Text with a separate bindable property, so the details go to the "text" span
        /// instead of replacing the formatted text.
        /// </summary>
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public EventLabel()
        {
            // Bind properties first
            this.InitializeComponent();

            // Then use the values
            label.Text = this.Label;
            // Bound values set later in XAML arrive through OnPropertyChanged, so this only covers
            // values present at construction.
            text.Text = this.Text;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // Base call comes first so normal property notifications still fire before the spans
            // are updated.
            base.OnPropertyChanged(propertyName);

            // Only these two names touch the spans; other property changes leave them as they are.
            if (propertyName == LabelProperty.PropertyName)
            {
                label.Text = this.Label;
            }

            if (propertyName == TextProperty.PropertyName)
            {
                text.Text = this.Text;
            }
        }
    }
}
