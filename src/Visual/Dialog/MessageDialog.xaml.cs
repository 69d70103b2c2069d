/*
 * Builds the message dialog: a title, a text and either an OK button or a Yes and No pair. The
 * static ShowError and ShowWarning helpers both go through Show, which queues a dialog with just
 * OK on the UI thread and hands it to MainWindow.ShowDialog. When no title is given, the message
 * type picks a localized one from Conf.
 */
using ElnoBex.Config;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ElnoBex.Visual.Dialog
{
    /// <summary>
    /// This is the logic of the message dialog
    /// </summary>
    public partial class MessageDialog : UserControl
    {
        public enum MESSAGE_TYPE
        {
            INFO,
            WARNING,
            ERROR,
            QUESTION
        }

        public enum MESSAGE_BUTTON
        {
            OK,
            YES_NO
        }

        public MessageDialog(string message, MESSAGE_TYPE type, MESSAGE_BUTTON buttons, string title = null)
        {
            DataContext = this;
            InitializeComponent();

            // An empty string counts as no title, so ShowError("x") gets the title
            // Conf.Lang_Generic_Error.
            Title.Text = string.IsNullOrEmpty(title) ? TypeTitle(type) : title;
            Message.Text = message;
            // The two lines test opposite values of a two-value enum, so exactly one button row is
            // shown.
            OkButtons.Visibility = buttons == MESSAGE_BUTTON.OK ? Visibility.Visible : Visibility.Collapsed;
            YesNoButtons.Visibility = buttons == MESSAGE_BUTTON.YES_NO ? Visibility.Visible : Visibility.Collapsed;
        }

        private static string TypeTitle(MESSAGE_TYPE type)
        {
            switch (type)
            {
                case MESSAGE_TYPE.WARNING:
                    return Conf.Lang_Generic_Warning;
                case MESSAGE_TYPE.ERROR:
                    return Conf.Lang_Generic_Error;
                case MESSAGE_TYPE.QUESTION:
                    return Conf.Lang_Generic_Question;
                default:
                    // INFO takes this default branch.
                    return Conf.Lang_Generic_Info;
            }
        }

        public static void ShowError(string message)
        {
            Show(message, MESSAGE_TYPE.ERROR);
        }

        public static void ShowWarning(string message)
        {
            Show(message, MESSAGE_TYPE.WARNING);
        }

        /// <summary>
        /// Callers include worker threads, so the dialog is shown on the UI thread, and nobody
        /// waits for it to close.
        /// </summary>
        private static void Show(string message, MESSAGE_TYPE type)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MainWindow.ShowDialog(new MessageDialog(message, type, MESSAGE_BUTTON.OK));
            }));
        }
    }
}
