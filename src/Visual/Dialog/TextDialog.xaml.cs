using System.Windows.Controls;

namespace ElnoBex.Visual.Dialog
{
    /// <summary>
    /// This is the logic of the text dialog
    /// </summary>
    public partial class TextDialog : UserControl
    {
        public string Hint { get; set; }

        public TextDialog(string title, string hint, string text)
        {
            Hint = hint;
            DataContext = this;
            InitializeComponent();
            Title.Text = title;
            input.Text = text;

            // The on-screen keyboard types into the focused control, so the field takes the focus
            // once the dialog is shown.
            Loaded += (sender, e) =>
            {
                input.Focus();
                input.SelectAll();
            };
        }
    }
}
