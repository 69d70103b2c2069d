using ElnoBex.Config;
using System.Windows.Controls;

namespace ElnoBex.Visual.Dialog
{
    /// <summary>
    /// This is the logic of the alloy dialog
    /// </summary>
    public partial class AlloyDialog : UserControl
    {
        /// <summary>
        /// Name of the chosen alloy, or null for no alloy.
        /// </summary>
        public string Selected;

        public string Hint { get; set; }

        public AlloyDialog(string title, string hint, string selected)
        {
            Selected = selected;
            Hint = hint;
            DataContext = this;
            InitializeComponent();
            Title.Text = title;

            // "No alloy" is always index 0 and tagged null; it stays selected when the current
            // alloy is not in the list.
            input.Items.Add(new ComboBoxItem() { Tag = null, Content = Conf.Lang_Generic_No });
            input.SelectedIndex = 0;

            foreach (string name in Conf.GetAlloyTemps().Keys)
            {
                // The text is padded to line up in the monospaced font.
                ComboBoxItem item = new ComboBoxItem() { Tag = name, Content = Conf.GetAlloyNameTemp(name) };
                input.Items.Add(item);
                if (name == selected)
                    input.SelectedItem = item;
            }

            input.Focus();
        }

        private void Input_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Selected = (string)(input.SelectedItem as ComboBoxItem).Tag;
        }
    }
}
