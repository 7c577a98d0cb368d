using System.Windows.Forms;

namespace Split_and_Merge
{
    /// <summary>
    /// Lets the user pick a folder, on top of the Windows Forms folder browser.
    /// </summary>
    public class FolderSelectDialog
    {
        public string Title { get; set; }

        public string FileName { get; private set; }

        public bool ShowDialog()
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog {Description = Title})
            {
                if (dlg.ShowDialog() != DialogResult.OK) return false;

                FileName = dlg.SelectedPath;
                return true;
            }
        }
    }
}
