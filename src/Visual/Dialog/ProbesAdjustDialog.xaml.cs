/*
 * Edits two integer probe values through WPF data binding. The control binds to itself, and each
 * property setter raises PropertyChanged so bound text boxes refresh. The constructor seeds both
 * values after InitializeComponent, then puts the caret at the end of the internal probe box and
 * focuses it so typing continues from there.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace ElnoBex.Visual.Dialog
{
    /// <summary>
    /// This is the logic of the probes adjust dialog
    /// </summary>
    public partial class ProbesAdjustDialog : UserControl, INotifyPropertyChanged
    {
        private int _probeInternal;

        public int ProbeInternal
        {
            get { return _probeInternal; }
            set
            {
                // Equal values return early, so assigning the current value raises no change
                // notification.
                if (_probeInternal == value) return;

                _probeInternal = value;
                OnPropertyChanged();
            }
        }

        private int _probeExternal;

        public int ProbeExternal
        {
            get { return _probeExternal; }
            set
            {
                if (_probeExternal == value) return;

                _probeExternal = value;
                OnPropertyChanged();
            }
        }

        public ProbesAdjustDialog(int probeInternal, int probeExternal)
        {
            DataContext = this;
            InitializeComponent();

            ProbeInternal = probeInternal;
            ProbeExternal = probeExternal;

            // The caret goes after the last character with nothing selected, so typing appends
            // rather than replacing the text.
            ProbeInternalTextBox.SelectionStart = ProbeInternalTextBox.Text.Length;
            ProbeInternalTextBox.SelectionLength = 0;
            ProbeInternalTextBox.Focus();
        }

        #region Mvvm part

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters call this without
        /// an argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
