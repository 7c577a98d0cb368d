/*
 * Splits a chosen file into numbered parts, joins such parts back into one file, and computes MD5
 * and SHA1 checksums. Each of the three jobs runs on its own BackgroundWorker so the window stays
 * responsive. Clicks and drag-and-drop fill shared path and size fields, and a start button checks
 * them, disables itself and runs the worker, whose DoWork calls SplitFile, MergeFile or CheckSum.
 * SplitFile and MergeFile touch controls only through Dispatcher.Invoke and ReportProgress, and
 * record the outcome in checkSplit or checkMerge. The RunWorkerCompleted handlers then run on the
 * UI thread, re-enable the controls, show the result and, when asked, delete the source file or
 * the parts.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Split_and_Merge
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// checkSplit and checkMerge hold the outcome of the last split or merge, and the
        /// completion handlers read them to pick the message and decide on deletion. checkFreeSize
        /// gates btnStart_Click: it goes false when the source drive has less than twice the file
        /// size free, and a newly chosen output folder with enough room sets it back to true.
        /// </summary>
        private bool checkSplit = true, checkMerge = true, checkFreeSize = true;
        /// <summary>
        /// Paths of the parts that MergeFile found, in the order .001, .002 and so on; the merge
        /// completion handler deletes exactly these.
        /// </summary>
        private ArrayList FileList;
        /// <summary>
        /// worker1 runs SplitFile, worker2 runs MergeFile and worker3 runs CheckSum; each field is
        /// wired once in the constructor.
        /// </summary>
        private readonly BackgroundWorker worker1 = new BackgroundWorker();
        private readonly BackgroundWorker worker2 = new BackgroundWorker();
        private readonly BackgroundWorker worker3 = new BackgroundWorker();

        /// <summary>
        /// Plays the embedded beep when a split or merge finishes, if the matching sound box is
        /// ticked.
        /// </summary>
        private readonly SoundPlayer player = new SoundPlayer(Properties.Resources.beep_07);
        /// <summary>
        /// Set on the UI thread by the dialogs and drop handlers, then read by the worker methods,
        /// so they must not change while a job runs.
        /// </summary>
        private string pathFileToSplit, pathFolderOutPut, pathFileToMerge, pathFolderOutPutMerge, pathFileToChecksum;
        /// <summary>
        /// Lowercase hex digests written by CheckSum on the worker thread and shown by
        /// worker3_RunWorkerCompleted.
        /// </summary>
        private string cksSHA1, cksMD5;
        /// <summary>
        /// For a split, totalSize is the source length and partFileSize is the total divided by the
        /// part count, rounded up (10 bytes in 3 parts gives 4). For a merge, partFileSize is the
        /// first part's length and totalSize is that times the part count.
        /// </summary>
        private long totalSize, partFileSize;
        /// <summary>
        /// Part count, taken from the text box by btnStart_Click for a split, or from the number of
        /// parts found by MergeFile.
        /// </summary>
        private int totalPart;
        /// <summary>
        /// Set by MergeFile when the merged name already exists in the output folder; the
        /// completion handler then shows nothing more and deletes nothing.
        /// </summary>
        private bool fileSameName = false;

        public MainWindow()
        {
            InitializeComponent();

            // Disable verify button
            btnVerity.IsEnabled = false;

            // Multi thread
            worker1.DoWork += worker1_DoWork;
            worker1.ProgressChanged += worker1_ProgressChanged;
            worker1.RunWorkerCompleted += worker1_RunWorkerCompleted;
            // ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
            // true, so both workers that report progress need this set.
            worker1.WorkerReportsProgress = true;

            worker2.DoWork += worker2_DoWork;
            worker2.ProgressChanged += worker2_ProgressChanged;
            worker2.RunWorkerCompleted += worker2_RunWorkerCompleted;
            worker2.WorkerReportsProgress = true;

            // worker3 has no progress handler, because CheckSum reports nothing until it is done.
            worker3.DoWork += worker3_DoWork;
            worker3.RunWorkerCompleted += worker3_RunWorkerCompleted;
            worker3.WorkerSupportsCancellation = true;
        }

        void worker3_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Completion handlers run on the UI thread, so the text boxes can be filled from the
            // fields that CheckSum set. If the file could not be read, they are cleared instead.
            btnFileCheckSum.IsEnabled = true;
            Mouse.OverrideCursor = null;
            // An exception thrown inside CheckSum, such as a file that cannot be opened, arrives
            // here as e.Error instead of ending the program.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "PrileRia", MessageBoxButton.OK, MessageBoxImage.Hand);
                // Clearing the fields stops the boxes from showing the previous file's digests,
                // and the copy buttons do nothing on empty text.
                cksMD5 = cksSHA1 = "";
            }
            txbMD5.Text = cksMD5;
            txbSHA1.Text = cksSHA1;
        }

        private void worker3_DoWork(object sender, DoWorkEventArgs e)
        {
            CheckSum();
        }

        /// <summary>
        /// On a name clash MergeFile has already shown its own message, so this handler only
        /// re-enables the button and restores the cursor.
        /// </summary>
        void worker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Finally
            btnStartMerge.IsEnabled = true;
            Mouse.OverrideCursor = null;
            if (fileSameName == false)
            {
                //Play sound
                if (ckbSoundComplete.IsChecked == true)
                {
                    player.Play();
                }

                // Message
                if (checkMerge)
                {
                    MessageBox.Show("File merged successfully!", "PrileRia", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    // The bar is reset only after success; after a failure it keeps the last
                    // percentage reported.
                    progressBarMerge.Value = 0; // Reset ProgressBar
                }
                else
                {
                    MessageBox.Show("Unable to merge file!", "PrileRia", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            // Delete file, only once the merged file is complete
            if (ckbDeleteMerge.IsChecked == true && fileSameName == false && checkMerge)
            {
                try
                {
                    // The loop is inside the try, so the first part that cannot be deleted stops
                    // it: earlier parts are already gone and later ones stay.
                    foreach (string file in FileList)
                    {
                        File.Delete(file);
                    }

                    // The first part no longer exists, so its box is cleared; btnStartMerge_Click
                    // tests this box before starting.
                    txbFileToMerge.Clear();
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to delete split part files!", "PrileRia", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// ProgressChanged runs on the UI thread, so the bar can be set here from the percentage
        /// MergeFile reported.
        /// </summary>
        private void worker2_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Update ProgressBar
            progressBarMerge.Value = e.ProgressPercentage;
        }

        private void worker2_DoWork(object sender, DoWorkEventArgs e)
        {
            // Action Merge
            MergeFile();
        }

        private void worker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Update ProgressBar
            progressBar.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Re-enables what btnStart_Click disabled and restores the cursor. The sound plays whether
        /// or not the split succeeded.
        /// </summary>
        private void worker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Finally
            btnStart.IsEnabled = true;
            gridSplit.IsEnabled = true;
            Mouse.OverrideCursor = null;

            //Play sound
            if (ckbSound.IsChecked == true)
            {
                player.Play();
            }

            // Message
            if (checkSplit)
            {
                MessageBox.Show("File split successfully!", "PrileRia", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                progressBar.Value = 0; // Reset ProgressBar
            }
            else
            {
                MessageBox.Show("Unable to split file!", "PrileRia", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            // Delete file, only once every part has been written
            if (ckbDelete_Copy.IsChecked == true && checkSplit)
            {
                try
                {
                    // The source is deleted only when checkSplit is still true, that is, after
                    // every part was written without an exception.
                    File.Delete(pathFileToSplit);
                    txbSourceFile.Clear();
                    // Leaves the label without a value, since the file it described is gone.
                    txblockFileSize.Text = "File Size: "; // Reset File Size
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to delete source file!", "PrileRia", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread; SplitFile reads the part count through Dispatcher.Invoke and
        /// updates the bar through ReportProgress.
        /// </summary>
        private void worker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Action split
            SplitFile();
        }

        //Select Source file button
        private void btnSourceFile_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog
                                                     {Filter = "All File (*.*)|*.*"};

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results 
            if (result == true)
            {
                // A new source starts with a passed space check until the check below says
                // otherwise.
                checkFreeSize = true;
                pathFileToSplit = dlg.FileName;
                txbSourceFile.Text = dlg.FileName;

                // Get File Size
                GetFileSize();
                // GetFileSize has set totalSize; UpdateFileSize recomputes partFileSize from the
                // current part count and overwrites the label with both sizes.
                UpdateFileSize();

                // Get folder path
                FileInfo fileInfo = new FileInfo(pathFileToSplit);
                // The output folder defaults to the source's own folder, which is why the space
                // check below uses the source path.
                txbOutputFolder.Text = pathFolderOutPut = fileInfo.DirectoryName;

                // Check output folder free space
                if (GetFreeSpace(pathFileToSplit) < totalSize * 2)
                {
                    MessageBox.Show("You must free some more space or change the output folder!", "PrileRia",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                    // Twice the file size must be free, so a 3 GB file needs 6 GB. While this flag
                    // is false, btnStart_Click refuses to start until a folder with enough room is
                    // picked or dropped.
                    checkFreeSize = false;
                }
            }
        }

        //Select Output Folder button 
        private void btnOutputFolder_Click(object sender, RoutedEventArgs e)
        {
            // Select folder
            FolderSelectDialog dlg = new FolderSelectDialog
                                         {Title = "Please select a folder!"};
            if (dlg.ShowDialog())
            {
                // The box and the field are set together, because SplitFile reads only the field.
                txbOutputFolder.Text = pathFolderOutPut = dlg.FileName;
                // A folder on another drive may have the room that the source drive lacks.
                if (!checkFreeSize) checkFreeSize = GetFreeSpace(pathFolderOutPut) >= totalSize * 2;
            }
        }

        //Select File to merge button
        private void btnFileToMerge_Click(object sender, RoutedEventArgs e)
        {
            // Select file
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            // The pattern matches any name whose extension starts with .001, such as
            // "movie.mkv.001".
            dlg.Filter = "001 File (*.001*)|*.001*";

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results 
            if (result == true)
            {
                // MergeFile derives both the merged file name and the names of the sibling parts
                // from this path.
                pathFileToMerge = dlg.FileName;
                txbFileToMerge.Text = dlg.FileName;

                //Get folder path
                FileInfo fileInfo = new FileInfo(pathFileToMerge);
                // The merged file goes next to the parts unless another folder is chosen.
                txbOutputFolderMerge.Text = pathFolderOutPutMerge = fileInfo.DirectoryName;
            }
        }

        //Select Output Folder to Merge button 
        private void btnOutputFolderMerge_Click(object sender, RoutedEventArgs e)
        {
            // Select folder
            FolderSelectDialog dlg = new FolderSelectDialog
                                         {Title = "Please select a folder!"};
            if (dlg.ShowDialog())
            {
                txbOutputFolderMerge.Text = pathFolderOutPutMerge = dlg.FileName;
            }
        }

        /// <summary>
        /// Puts placeholder text in both boxes, sets the wait cursor and disables the browse button
        /// before starting worker3. RunWorkerAsync throws InvalidOperationException while the
        /// worker is busy, and the disabled button keeps a second pick from reaching it.
        /// </summary>
        private void btnFileCheckSum_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog
                                                     {Filter = "All File (*.*)|*.*"};

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results 
            if (result == true)
            {
                pathFileToChecksum = dlg.FileName;
                txbFileChecksum.Text = dlg.FileName;
                txbMD5.Text = "Checking...";
                txbSHA1.Text = "Checking...";
                Mouse.OverrideCursor = Cursors.Wait;
                // Disable browse button until this checksum is done
                btnFileCheckSum.IsEnabled = false;

                //Func Checksum
                worker3.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Reads the length of the file named in txbSourceFile, stores it in totalSize and writes
        /// it to the label. It uses the same thresholds as the overload below, so 1,572,864 bytes
        /// shows as "1.50 MB".
        /// </summary>
        private void GetFileSize()
        {
            FileInfo fileInfo = new FileInfo(txbSourceFile.Text);
            totalSize = fileInfo.Length;
            String fileSizeConvert;

            // A double keeps the fraction through the division, so the two-decimal format has
            // something to show.
            double len = fileInfo.Length;
            // get file size in MB
            if (len >= 1024 * 1024 && len < 1024 * 1024 * 1024)
            {
                // Sizes from 1 MiB up to just under 1 GiB are shown in MB. Anything below 1 MiB
                // falls to KB, so 512 bytes shows as "0.50 KB" and an empty file as "0.00 KB".
                len = len / (1024 * 1024);
                fileSizeConvert = String.Format("{0:0.00}", len) + " MB";
            }
                // get file size in GB
            else if (len >= 1024 * 1024 * 1024)
            {
                len = len / (1024 * 1024 * 1024);
                fileSizeConvert = String.Format("{0:0.00}", len) + " GB";
            }
                // get file size in KB
            else
            {
                len = len / 1024;
                fileSizeConvert = String.Format("{0:0.00}", len) + " KB";
            }

            // Print file size selected
            txblockFileSize.Text = "File Size: " + fileSizeConvert;
        }

        /// <summary>
        /// Formats any byte count with the same KB, MB and GB thresholds, for example 5,368,709,120
        /// as "5.00 GB". It is used for both the total size and the part size.
        /// </summary>
        private string GetFileSize(Int64 size)
        {
            string fileSizeConvert;

            double len = size;
            // get file size in MB
            if (len >= 1024 * 1024 && len < 1024 * 1024 * 1024)
            {
                len = len / (1024 * 1024);
                fileSizeConvert = String.Format("{0:0.00}", len) + " MB";
            }
                // get file size in GB
            else if (len >= 1024 * 1024 * 1024)
            {
                len = len / (1024 * 1024 * 1024);
                fileSizeConvert = String.Format("{0:0.00}", len) + " GB";
            }
                // get file size in KB
            else
            {
                len = len / 1024;
                fileSizeConvert = String.Format("{0:0.00}", len) + " KB";
            }

            return fileSizeConvert;
        }

        /// <summary>
        /// Divides totalSize by the typed part count and rounds up, so every byte fits into the
        /// parts: 10 bytes in 3 parts gives 4 bytes each. A text that fails to parse leaves
        /// partFileSize at its previous value. It reads a text box, so it must run on the UI
        /// thread.
        /// </summary>
        private void GetPartFile()
        {
            try
            {
                int numFile = Int32.Parse(txbSplitPart.Text);
                partFileSize = (long) Math.Ceiling((double) totalSize/numFile);
            }
            catch (Exception)
            {
            }
        }

        private void UpdateFileSize()
        {
            GetPartFile();
            // Shows the total and the per-part size together, for example 10 bytes in 3 parts as
            // "0.01 KB" for the total and "0.00 KB" for each part.
            txblockFileSize.Text = "File Size: " + GetFileSize(totalSize) + " Part file size: " +
                                   GetFileSize(partFileSize);
        }

        /// <summary>
        /// An empty box restores the plain size label, and a count of 1 to 99 updates the part
        /// size. Anything else, including a number too large for Int32.Parse, which leaves part at
        /// 0, shows a message and puts a random count back in.
        /// </summary>
        private void txbSplitPart_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            int part = 0;
            try
            {
                try
                {
                    part = Int32.Parse(txbSplitPart.Text.Trim());
                }
                catch (Exception)
                {
                }

                if (txbSplitPart.Text == "")
                {
                    // GetFileSize reads the source path from its text box, so it runs only once a
                    // source has been chosen.
                    if (txbSourceFile.Text != "") GetFileSize();
                }
                else if (part > 0 && part <= 99)
                {
                    UpdateFileSize();
                }
                else
                {
                    MessageBox.Show("You are only allowed to enter between 1 and 99 parts!", "PrileRia",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                    // Random.Next excludes its upper bound, so the value is 1 to 98. Setting Text
                    // raises this handler again with a valid count, and that pass updates the
                    // label.
                    txbSplitPart.Text = new Random().Next(1, 99).ToString();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Marks typed input containing any non-digit as handled, so that keystroke never reaches
        /// the box.
        /// </summary>
        private void txbSplitPart_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Writes the parts as the source name plus a three-digit index, for example
        /// "movie.mkv.001" up to "movie.mkv.099". For each index i, totalSize - i * partFileSize is
        /// what is left to copy; a full part is written while that is larger than partFileSize, and
        /// otherwise the remainder is written.
        /// </summary>
        private void SplitFile()
        {
            FileInfo sourceFileInfo = new FileInfo(pathFileToSplit);
            String sourceFileName = sourceFileInfo.Name;

            int cnt = 0;

            try
            {
                // Invoke blocks until GetPartFile has run on the UI thread, so partFileSize is
                // current before the loop reads it.
                Dispatcher.Invoke(() =>
                                      {
                                          GetPartFile();
                                      });

                // One reader spans all parts, so each part continues at the byte where the
                // previous one stopped.
                using (BinaryReader reader = new BinaryReader(File.OpenRead(pathFileToSplit)))
                {
                    for (int i = 0; i < totalPart; i++)
                    {
                        // With 10 bytes in 3 parts of 4, the remainders are 10, 6 and 2, giving
                        // parts of 4, 4 and 2. With 6 parts of 2, the remainders are 10, 8, 6, 4,
                        // 2 and 0, so the last part is empty.
                        Int64 calculatepartFileSize = totalSize - i*partFileSize;
                        if (partFileSize < calculatepartFileSize)
                        {
                            // File.Create replaces any existing part with the same name.
                            using (BinaryWriter writer =
                                new BinaryWriter(
                                    File.Create(pathFolderOutPut + "\\" + sourceFileName + "." +
                                                string.Format("{0:000}", (i + 1)))))
                            {
                                // A part is copied 1 MB at a time, so it may be larger than one
                                // array can hold.
                                for (long left = partFileSize; left > 0; left -= 1024 * 1024)
                                    writer.Write(reader.ReadBytes((int) Math.Min(left, 1024 * 1024)));
                                cnt++;
                            }
                        }
                        else
                        {
                            using (BinaryWriter writer =
                                new BinaryWriter(
                                    File.Create(pathFolderOutPut + "\\" + sourceFileName + "." +
                                                string.Format("{0:000}", (i + 1)))))
                            {
                                // When rounding up has already used every byte, the remainder is
                                // not positive and the last parts are left empty.
                                for (long left = calculatepartFileSize; left > 0; left -= 1024 * 1024)
                                    writer.Write(reader.ReadBytes((int) Math.Min(left, 1024 * 1024)));
                                // Progress is the share of parts written so far: with 3 parts it
                                // reports 33, 66 and 100.
                                cnt++;
                            }
                        }

                        // Update ProgressBar
                        worker1.ReportProgress((int) ((float) cnt/totalPart*100.0f));
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception ends the loop, and the parts already written stay on disk. Because
                // it is caught here, e.Error in the completion handler is null, and checkSplit
                // carries the failure instead.
                MessageBox.Show(exception.Message, "PrileRia", MessageBoxButton.OK, MessageBoxImage.Hand);
                checkSplit = false;
            }
        }

        /// <summary>
        /// Finds the parts next to the chosen first part, checks the estimated size against free
        /// space, and appends each part in order to one output file. A part whose number is missing
        /// ends the search, so with .001, .002 and .004 present only the first two are merged.
        /// </summary>
        private void MergeFile()
        {
            // Both flags are reset on each run, since the completion handler reads them after
            // every merge.
            fileSameName = false;
            checkMerge = true;
            int cnt = 0;
            FileInfo fileInfo = new FileInfo(pathFileToMerge);
            String pathFolderInput = fileInfo.DirectoryName;
            String fileName = fileInfo.Name;
            int numFile = 0;

            // A fresh list means the completion handler deletes only the parts of this run.
            FileList = new ArrayList();

            // This drops the first part's ".001" extension, so "movie.mkv.001" becomes
            // "movie.mkv", the name of the merged file.
            fileName = Path.GetFileNameWithoutExtension(fileName);

            //Check file existence in output folder
            if (File.Exists(pathFolderOutPutMerge + "\\" + fileName))
            {
                MessageBox.Show(
                    "A file with the same name as the file will be merged already exits in the folder!" +
                    "\nPlease choose another output folder!", "PrileRia", MessageBoxButton.OK, MessageBoxImage.Hand);
                // With this flag set, nothing is written and the completion handler stays silent.
                fileSameName = true;
            }
            else
            {
                try
                {
                    // FileMode.Append creates the file when it is absent. Its absence was checked
                    // above, so writing starts at byte 0.
                    using (BinaryWriter writer =
                        new BinaryWriter(
                            File.Open(pathFolderOutPutMerge + "\\" + fileName, FileMode.Append, FileAccess.Write)))
                    {
                        string fileApd;
                        // numFile is incremented inside the condition, so the names tried are
                        // .001, .002 and so on. With parts .001 to .003 present, .004 fails and
                        // the list holds 3 paths.
                        while (
                            File.Exists(
                                fileApd =
                                pathFolderInput + "\\" + fileName + "." + string.Format("{0:000}", (numFile = numFile + 1))))
                        {
                            FileList.Add(fileApd);
                        }

                        // Setting totalPart here lets the progress percentage below be computed
                        // against the parts actually found.
                        totalPart = FileList.Count;

                        // The size is estimated from the first part, which the split makes the
                        // largest: parts of 4, 4 and 2 bytes give an estimate of 12 for a 10-byte
                        // result.
                        partFileSize = fileInfo.Length;
                        totalSize = partFileSize*totalPart;
                        // The label belongs to the UI thread, so it is set through
                        // Dispatcher.Invoke.
                        Dispatcher.Invoke(() =>
                                              {
                                                  txblockFileSizeOri.Text = "Original size: " + GetFileSize(totalSize);
                                              });
                        // The check requires twice the estimated size to be free on the drive that
                        // holds the first part, or else on that of the output folder.
                        if (GetFreeSpace(pathFileToMerge) < totalSize*2 &&
                            GetFreeSpace(pathFolderOutPutMerge) < totalSize*2)
                        {
                            MessageBox.Show("You must free some more space or change the output folder!", "PrileRia",
                                            MessageBoxButton.OK, MessageBoxImage.Hand);
                            checkMerge = false;

                            // Returning inside the using block still closes the writer, and
                            // checkMerge being false makes the completion handler report failure.
                            return;
                        }

                        // Parts are appended in list order, which is the order SplitFile wrote
                        // them in, so the bytes come back in their first order.
                        foreach (string file in FileList)
                        {
                            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
                            {
                                // Each part is copied 1 MB at a time, as SplitFile wrote it.
                                for (long left = reader.BaseStream.Length; left > 0; left -= 1024 * 1024)
                                    writer.Write(reader.ReadBytes((int) Math.Min(left, 1024 * 1024)));
                                cnt++;
                            }

                            // Update ProgressBar
                            worker2.ReportProgress((int) ((float) cnt/totalPart*100.0f));
                        }
                    }
                }
                catch (Exception exception)
                {
                    // A failed read or write clears checkMerge, so the completion handler shows
                    // failure and keeps the parts.
                    checkMerge = false;
                    MessageBox.Show(exception.Message, "PrileRia", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        private long GetFreeSpace(String path)
        {
            // This reports free space on the drive that holds the given path.
            DriveInfo driveInfo = new DriveInfo(path);
            // TotalFreeSpace counts every free byte on the drive, without the per-user disk quota
            // that AvailableFreeSpace would apply.
            return driveInfo.TotalFreeSpace;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (txbSplitPart.Text != "" && txbSourceFile.Text != "" && txbOutputFolder.Text != "" && checkFreeSize)
            {
                // The text handler keeps this box at 1 to 99 or empty, and the empty case is
                // refused above, so the parse sees a valid count.
                totalPart = Int32.Parse(txbSplitPart.Text);

                // Disable start button, and the whole split area so that no pick or drop changes
                // the source or output folder that SplitFile and the deletion read during the run
                btnStart.IsEnabled = false;
                // The cursor set next stays until worker1_RunWorkerCompleted sets it back to null.
                gridSplit.IsEnabled = false;
                Mouse.OverrideCursor = Cursors.Wait;

                // SplitFile sets this flag only on failure, so it is reset before every run.
                checkSplit = true;
                // Action
                worker1.RunWorkerAsync();
            }
            else
            {
                MessageBox.Show("Source File, Output Folder and Split Part mustn’t be empty!", "PrileRia",
                                MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void btnStartMerge_Click(object sender, RoutedEventArgs e)
        {
            // The label is cleared before the run, and MergeFile writes the new estimate into it.
            txblockFileSizeOri.Text = "Original size: "; // Reset Original size
            // Only the two text boxes are checked here; the name clash and the free-space check
            // happen later, inside MergeFile.
            if (txbOutputFolderMerge.Text != "" && txbFileToMerge.Text != "")
            {
                // Disable start button 
                btnStartMerge.IsEnabled = false;
                Mouse.OverrideCursor = Cursors.Wait;

                checkMerge = true;
                // Action
                worker2.RunWorkerAsync();
            }
            else
            {
                MessageBox.Show("First Part File and the Output Folder mustn’t be empty!", "PrileRia", MessageBoxButton.OK,
                                MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Acts on PreviewDragEnter, so the path is taken as soon as a file is dragged over the
        /// grid, and only the first of several dragged paths is used. "C:\data\video.mkv" becomes
        /// the source, while a folder such as "D:\my.files" fails the Directory.Exists test and
        /// becomes the output folder.
        /// </summary>
        private void gridSplit_PreviewDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                String extension;

                string[] droppedFilePaths =
                    e.Data.GetData(DataFormats.FileDrop, true) as string[];

                extension = Path.GetExtension(droppedFilePaths[0]);

                // Path.GetExtension returns the extension including its dot, or an empty string. A
                // dropped folder, or a path without an extension, is treated as an output folder.
                if (extension.Contains(".") && !Directory.Exists(droppedFilePaths[0]))
                {
                    checkFreeSize = true;
                    txbSourceFile.Text = droppedFilePaths[0];
                    pathFileToSplit = droppedFilePaths[0];

                    // Unlike the browse button, this path calls only GetFileSize, so the label
                    // shows the total size without a part size.
                    GetFileSize();

                    // Check output folder free space
                    if (GetFreeSpace(pathFileToSplit) < totalSize*2)
                    {
                        MessageBox.Show("You must free some more space or change the output folder!", "PrileRia",
                                        MessageBoxButton.OK, MessageBoxImage.Hand);
                        // Same rule as the browse button: twice the file size must be free on the
                        // source drive, or starting is refused.
                        checkFreeSize = false;
                    }

                    //Get output folder path
                    FileInfo fileInfo = new FileInfo(pathFileToSplit);
                    txbOutputFolder.Text = pathFolderOutPut = fileInfo.DirectoryName;
                }
                else
                {
                    txbOutputFolder.Text = droppedFilePaths[0];
                    pathFolderOutPut = droppedFilePaths[0];
                    // Only a failed space check is retried against the new folder's drive; a
                    // passed one is kept.
                    if (!checkFreeSize) checkFreeSize = GetFreeSpace(pathFolderOutPut) >= totalSize*2;
                }
            }
        }

        /// <summary>
        /// Like the split grid, this acts on PreviewDragEnter and uses only the first dragged path.
        /// </summary>
        private void gridMerge_PreviewDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] droppedFilePaths =
                    e.Data.GetData(DataFormats.FileDrop, true) as string[];

                String extension = Path.GetExtension(droppedFilePaths[0]);

                // Only an exact ".001" extension is accepted as the first part. Any other
                // extension is rejected, and a folder or a path with no extension is taken as the
                // output folder.
                if (extension == ".001")
                {
                    txbFileToMerge.Text = droppedFilePaths[0];
                    pathFileToMerge = droppedFilePaths[0];

                    //Get output folder path
                    FileInfo fileInfo = new FileInfo(pathFileToMerge);
                    txbOutputFolderMerge.Text = pathFolderOutPutMerge = fileInfo.DirectoryName;
                }
                else if (extension.Contains(".") && !Directory.Exists(droppedFilePaths[0]))
                    MessageBox.Show(
                                    "File format is not supported!" +
                                    "\nPlease choose a file with '.001' extension!", "PrileRia", MessageBoxButton.OK,
                                    MessageBoxImage.Hand);
                else
                {
                    txbOutputFolderMerge.Text = droppedFilePaths[0];
                    pathFolderOutPutMerge = droppedFilePaths[0];
                }
            }
        }

        /// <summary>
        /// Hashes the file twice, opening a new stream for each algorithm. Both digests are stored
        /// as lowercase hex without dashes, 32 characters for MD5 and 40 for SHA1. It runs on
        /// worker3's thread and only sets fields; any exception passes to the completion handler as
        /// e.Error.
        /// </summary>
        private void CheckSum()
        {
            //Start MD5
            using (MD5 md5 = MD5.Create())
            {
                using (FileStream stream = File.OpenRead(pathFileToChecksum))
                {
                    // BitConverter gives bytes as "9E-10-7D"; removing the dashes and lowering the
                    // case turns that into "9e107d".
                    cksMD5 = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLower();
                }
            }

            //Start SHA1
            using (var sha1 = new SHA1CryptoServiceProvider())
            {
                using (FileStream stream = File.OpenRead(pathFileToChecksum))
                {
                    cksSHA1 = BitConverter.ToString(sha1.ComputeHash(stream)).Replace("-", "").ToLower();
                }
            }
        }

        private void Email_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's target is handed to the shell, which opens it with the program registered
            // for its scheme.
            Process.Start(e.Uri.ToString());
        }

        private void Website_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

        private void btnCopy1_Click(object sender, RoutedEventArgs e)
        {
            // Copies only when there is text in the box.
            if (txbMD5.Text != "")
            {
                Clipboard.SetText(txbMD5.Text);
                MessageBox.Show("MD5 checksum has been copied to clipboard!", "PrileRia", MessageBoxButton.OK,
                                MessageBoxImage.Asterisk);
            }
        }

        private void btnCopy2_Click(object sender, RoutedEventArgs e)
        {
            if (txbSHA1.Text != "")
            {
                Clipboard.SetText(txbSHA1.Text);
                MessageBox.Show("SHA1 checksum has been copied to clipboard!", "PrileRia", MessageBoxButton.OK,
                                MessageBoxImage.Asterisk);
            }
        }

        private void btnPaste_Click(object sender, RoutedEventArgs e)
        {
            // Setting the text raises txbVerity_TextChanged, which enables the verify button when
            // the pasted text is not empty.
            txbVerity.Text = Clipboard.GetText();
        }

        private void txbVerity_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txbVerity.Text != "") btnVerity.IsEnabled = true;
            else btnVerity.IsEnabled = false;
        }

        private void btnVerity_Click(object sender, RoutedEventArgs e)
        {
            // The digests are stored in lowercase, so the input is lowercased before comparing,
            // and a pasted "9E107D..." still matches. MD5 is tried first, then SHA1; their lengths
            // differ, so at most one of them can match.
            if (txbMD5.Text == txbVerity.Text.ToLower())
            {
                MessageBox.Show("MD5 Hash matched!", "PrileRia", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else if (txbSHA1.Text == txbVerity.Text.ToLower())
            {
                MessageBox.Show("SHA1 Hash matched!", "PrileRia", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
                MessageBox.Show("Hash does not match!", "PrileRia", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
