/*
 * Hosts a document viewer that shows the given paginated document under a localized title, fitted
 * to height, at the requested size but no larger than 1024 by 768.
 */
using System.Windows.Controls;
using System.Windows.Documents;

namespace ElnoBex.Visual.Dialog
{
    /// <summary>
    /// This is the logic of the preview dialog
    /// </summary>
    public partial class PreviewDialog : UserControl
    {
        public PreviewDialog(IDocumentPaginatorSource doc, double width, double height)
        {
            DataContext = this;
            InitializeComponent();

            // Requests larger than the cap are clamped; e.g. a 900 height becomes 768, while 600
            // stays 600.
            Height = height > 768 ? 768 : height;
            Width = width > 1024 ? 1024 : width;

            title_text.Text = Config.Conf.Lang_Dialog_PreviewPrint;
            docviewer.Document = doc;
            docviewer.FitToHeight();
        }
    }
}
