/*
 * Sends the process's console output into a read-only text box. When the form loads, a background
 * thread swaps Console.Out for a StringWriter, drains its buffer every 100 ms and hands each
 * non-empty chunk to updateDisplay on the UI thread through BeginInvoke. The freeze flag and
 * freeze buffer are read and written only on the UI thread, by updateDisplay and the toolbar
 * handler. Closing sets the stop flag and waits for the thread, which puts the previous
 * Console.Out back on its way out. Language changes relabel the controls on the UI thread.
 */
using System;
using System.IO;
using System.Timers;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;

namespace PELDEBEX.Client.Console.Viewer
{
    ///<summary>
    /// a winform tool to capture the Console output, which is very useful for being user friendly
    ///<summary>
    [ModuleAttribute("ConsoleViewer.Modules.frmConsoleViewer")]
    public partial class frmConsoleViewer : BaseForm
    {
        private static readonly log4net.ILog m_logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        delegate void UpdateDisplayDlg(string content);
        delegate void changeUILanguageDlg();

        public frmConsoleViewer()
        {
            InitializeComponent();

            initControls();
            initEvents();
            this.RegisterHandlers();
        }

        private void initControls()
        {
            updateStatus();
            changeUILanguage();
            m_txtDisplay.BringToFront();
        }

        private void initEvents()
        {
            this.Load += new EventHandler(frmConsoleViewer_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(frmConsoleViewer_Closing);
            this.m_toolBar.ButtonClick += new ToolBarButtonClickEventHandler(m_toolBar_ButtonClick);
            Language.LanguageService.OnLanguageChanged += new Language.LanguageChangedDlg(LanguageService_OnLanguageChanged);
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
        }

        /// <summary>
        /// Called on the UI thread. While frozen, text is only held in m_contentFreeze. Once
        /// unfrozen, held text goes out ahead of the new text. For example, "a" and "b" arrive
        /// while frozen, so the buffer holds "ab"; unfreezing calls this with "", and "ab" is
        /// appended in one piece with the buffer emptied. Relies on m_contentFreeze having been
        /// created in the Load handler.
        /// </summary>
        private void updateDisplay(String content)
        {
            if (m_ifFreeze)
            {
                m_contentFreeze.Append(content);
                return;
            }
            
            if (m_contentFreeze.Length != 0)
            {
                m_contentFreeze.Append(content);
                content = m_contentFreeze.ToString();
                m_contentFreeze.Length = 0;
            }

            // Once the box holds MaxLength characters or more, new content is dropped without
            // being shown.
            if (m_txtDisplay.Text.Length >= m_txtDisplay.MaxLength)
                return;

            m_txtDisplay.AppendText(content);
            updateStatus();
        }

        private void updateStatus()
        {
            // Passes the line count first and the character count second to the localized format
            // string.
            m_statusBarPanel.Text = String.Format(Language.LanguageService.GetString
                ("Form.Console.Viewer.frmConsoleViewer.m_statusBarPanel"),
                m_txtDisplay.Lines.Length, m_txtDisplay.Text.Length);
        }
        
        private void listenLoop()
        {
            m_outputStream = new StringWriter();
            StringBuilder sb = m_outputStream.GetStringBuilder();
            TextWriter standardOutput = System.Console.Out;
            // All later Console.Write calls in the process go into this StringWriter's buffer
            // until the loop ends and the previous Console.Out is put back.
            System.Console.SetOut(m_outputStream);
            // Console.Out is now a synchronized wrapper that locks itself on each write, so
            // holding that lock keeps writers out of the buffer.
            TextWriter output = System.Console.Out;

            String content;
            UpdateDisplayDlg updateDlg = new UpdateDisplayDlg(updateDisplay);
            // Loops until Closing sets m_ifClose or an IOException sets it below.
            while (!m_ifClose)
            {
                try
                {
                    lock (output)
                    {
                        m_outputStream.Flush();
                        content = sb.ToString();
                        // Drop the part just read while no writer can touch the buffer.
                        sb.Remove(0, content.Length);
                    }
                    if (content != null && content != "")
                    {
                        // BeginInvoke queues the update and returns, so a busy UI thread does not
                        // hold up the polling.
                        BeginInvoke(updateDlg, new object[] { content });
                    }
                }
                catch (System.IO.IOException ex)
                {
                    m_logger.Error(ex);
                    content = "Console Viewer Exception: " + ex.Message;
                    // Invoke waits until the error text is shown before the loop is told to stop.
                    this.Invoke(updateDlg, new object[] { content });

                    m_ifClose = true;
                }
                finally
                {
                    // Runs on every pass, the failing one too, so output reaches the display in
                    // batches about 100 ms apart.
                    Thread.Sleep(100);
                }
            }

            // Puts the writer that was in place before the loop back, so later console writes no
            // longer go to the buffer.
            System.Console.SetOut(standardOutput);
        }

        private void saveFile()
        {
            m_saveFileDialog.DefaultExt = "*.txt";
            m_saveFileDialog.Filter = "Text File | *.txt";
            DialogResult result = m_saveFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // OpenFile opens the file the user chose, and writing replaces its contents with
                // the text box's full text.
                Stream s = m_saveFileDialog.OpenFile();
                // Disposing the writer closes the file even when writing fails.
                using (StreamWriter writer = new StreamWriter(s))
                {
                    writer.Write(m_txtDisplay.Text);
                }
            }
        }

        private void copyText()
        {
            // Selecting everything before Copy puts the whole display on the clipboard, and the
            // selection stays visible because HideSelection is false.
            m_txtDisplay.SelectAll();
            m_txtDisplay.Copy();
        }

        private void clear()
        {
            m_txtDisplay.ResetText();
            // Refreshes the counts so the status bar matches the now empty box.
            updateStatus();
        }
        
        // for the convenience of testing
        [STAThread]
        static void Main()
        {
            Application.Run(new FrmConsoleViewer());
        }

        private void frmConsoleViewer_Load(object sender, EventArgs e)
        {
            // State is set before the thread starts, because the listener's first BeginInvoke
            // reaches updateDisplay, which uses m_contentFreeze.
            m_ifClose = false;
            m_ifFreeze = false;
            m_contentFreeze = new StringBuilder();            
            m_threadListening = new System.Threading.Thread(new ThreadStart(listenLoop));
            m_threadListening.Name = "Console Listener";
            // As a background thread it does not keep the process alive once the foreground
            // threads end.
            m_threadListening.IsBackground = true;
            m_threadListening.Start();
        }

        private void frmConsoleViewer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Join blocks the UI thread until the listener finishes its current pass, including
            // its 100 ms sleep, and restores Console.Out.
            m_ifClose = true;
            
            m_threadListening.Join();
            if (m_threadListening.IsAlive) m_threadListening.Abort();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // With C, holding Ctrl and Shift copies everything; with S, holding Ctrl saves. The
            // key is still handed to the base class afterwards.
            Keys k_Clipboard = Keys.C | Keys.Shift | Keys.Control | Control.ModifierKeys;
            Keys k_savefile = Keys.S | Keys.Control | Control.ModifierKeys;

            if (keyData == k_Clipboard) copyText();
            if (keyData == k_savefile) saveFile();

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void m_toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == m_mnuCopyAll)
            {
                copyText();
            }
            else if (e.Button == m_mnuSave)
            {
                saveFile();
            }
            else if (e.Button == m_mnuClear)
            {
                clear();
            }
            else if (e.Button == m_mnuStick)
            {
                // The Stick toggle's pushed state decides whether the window stays above other
                // windows.
                this.TopMost = m_mnuStick.Pushed;
            }
            else if (e.Button == m_mnuFreeze)
            {
                m_ifFreeze = m_mnuFreeze.Pushed;
                // Calling with an empty string sends any text held during the freeze to the
                // display.
                if (!m_ifFreeze) updateDisplay("");
            }
        }

        private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
        {
            // The event may be raised on another thread, so the relabeling is queued to the UI
            // thread.
            if (this.InvokeRequired)
                this.BeginInvoke(new changeUILanguageDlg(changeUILanguage));
            else
                changeUILanguage();
        }
        
        private void changeUILanguage()
        {
            // If the language service is off, the designer's English labels stay.
            if (!Language.LanguageService.Enabled)
                return;

            m_statusBarPanel.Text = Language.LanguageService.GetString("Common.Column.Status");
            this.Text = Language.LanguageService.GetString("Form.Console.Viewer.frmConsoleViewer.Title");
            m_mnuCopyAll.Text = Language.LanguageService.GetString("Common.Menu.CopyAll");
            m_mnuSave.Text = Language.LanguageService.GetString("Common.Menu.Save");
            m_mnuClear.Text = Language.LanguageService.GetString("Common.Menu.Clear");
            m_mnuStick.Text = Language.LanguageService.GetString("Common.Menu.Stick");
            m_mnuFreeze.Text = Language.LanguageService.GetString("Common.Menu.Freeze");
            m_statusBarPanel.Text = String.Format(Language.LanguageService.GetString
                ("Form.Console.Viewer.frmConsoleViewer.m_statusBarPanel"),
                m_txtDisplay.Lines.Length, m_txtDisplay.Text.Length);
        }
    }
}
