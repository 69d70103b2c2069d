using System.Windows.Controls;

namespace ElnoBex.Visual.Dialog
{
    /// <summary>
    /// This is the logic of the comment dialog
    /// </summary>
    public partial class CommentDialog : UserControl
    {
        public string Hint { get; set; }

        /// <summary>
        /// The comment takes several lines, so Return types a new line and OK is not the default
        /// button.
        /// </summary>
        public CommentDialog(string title, string hint, string text)
        {
            Hint = hint;
            DataContext = this;
            InitializeComponent();
            Title.Text = title;
            Comment.Text = text;

            Loaded += (sender, e) =>
            {
                Comment.Focus();
                Comment.CaretIndex = Comment.Text.Length;
            };
        }
    }
}
