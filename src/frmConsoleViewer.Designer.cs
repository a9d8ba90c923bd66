namespace PELDEBEX.Client.Console.Viewer
{
    partial class frmConsoleViewer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                PELDEBEX.Client.Language.LanguageService.OnLanguageChanged -= new PELDEBEX.Client.Language.LanguageChangedDlg(this.LanguageService_OnLanguageChanged);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConsoleViewer));
            this.m_imgMain = new System.Windows.Forms.ImageList(this.components);
            this.m_saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.m_txtDisplay = new System.Windows.Forms.RichTextBox();
            this.m_statusBar = new System.Windows.Forms.StatusBar();
            this.m_statusBarPanel = new System.Windows.Forms.StatusBarPanel();
            this.m_toolBar = new System.Windows.Forms.ToolBar();
            this.m_mnuCopyAll = new System.Windows.Forms.ToolBarButton();
            this.m_separator1 = new System.Windows.Forms.ToolBarButton();
            this.m_mnuSave = new System.Windows.Forms.ToolBarButton();
            this.m_separator2 = new System.Windows.Forms.ToolBarButton();
            this.m_mnuClear = new System.Windows.Forms.ToolBarButton();
            this.m_separator3 = new System.Windows.Forms.ToolBarButton();
            this.m_mnuStick = new System.Windows.Forms.ToolBarButton();
            this.m_separator4 = new System.Windows.Forms.ToolBarButton();
            this.m_mnuFreeze = new System.Windows.Forms.ToolBarButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_statusBarPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // m_imgMain
            // 
            this.m_imgMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imgMain.ImageStream")));
            this.m_imgMain.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imgMain.Images.SetKeyName(0, "");
            this.m_imgMain.Images.SetKeyName(1, "");
            this.m_imgMain.Images.SetKeyName(2, "");
            this.m_imgMain.Images.SetKeyName(3, "");
            this.m_imgMain.Images.SetKeyName(4, "");
            // 
            // m_txtDisplay
            // 
            this.m_txtDisplay.BackColor = System.Drawing.SystemColors.Window;
            this.m_txtDisplay.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_txtDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_txtDisplay.Font = new System.Drawing.Font("Courier New", 9F);
            this.m_txtDisplay.HideSelection = false;
            this.m_txtDisplay.Location = new System.Drawing.Point(0, 26);
            this.m_txtDisplay.Name = "m_txtDisplay";
            this.m_txtDisplay.ReadOnly = true;
            this.m_txtDisplay.Size = new System.Drawing.Size(696, 486);
            this.m_txtDisplay.TabIndex = 4;
            this.m_txtDisplay.Text = "";
            this.m_txtDisplay.WordWrap = false;
            // 
            // m_statusBar
            // 
            this.m_statusBar.Location = new System.Drawing.Point(0, 512);
            this.m_statusBar.Name = "m_statusBar";
            this.m_statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.m_statusBarPanel});
            this.m_statusBar.Size = new System.Drawing.Size(696, 22);
            this.m_statusBar.ShowPanels = true;
            this.m_statusBar.TabIndex = 5;
            // 
            // m_statusBarPanel
            // 
            this.m_statusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.m_statusBarPanel.Name = "m_statusBarPanel";
            this.m_statusBarPanel.Text = "Ready";
            // 
            // m_toolBar
            // 
            this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_mnuCopyAll,
            this.m_separator1,
            this.m_mnuSave,
            this.m_separator2,
            this.m_mnuClear,
            this.m_separator3,
            this.m_mnuStick,
            this.m_separator4,
            this.m_mnuFreeze});
            this.m_toolBar.Divider = false;
            this.m_toolBar.DropDownArrows = true;
            this.m_toolBar.ImageList = this.m_imgMain;
            this.m_toolBar.Location = new System.Drawing.Point(0, 0);
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.ShowToolTips = true;
            this.m_toolBar.Size = new System.Drawing.Size(696, 26);
            this.m_toolBar.TabIndex = 6;
            this.m_toolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            // 
            // m_mnuCopyAll
            // 
            this.m_mnuCopyAll.ImageIndex = 0;
            this.m_mnuCopyAll.Name = "m_mnuCopyAll";
            this.m_mnuCopyAll.Text = "Copy All";
            // 
            // m_separator1
            // 
            this.m_separator1.Name = "m_separator1";
            this.m_separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_mnuSave
            // 
            this.m_mnuSave.ImageIndex = 1;
            this.m_mnuSave.Name = "m_mnuSave";
            this.m_mnuSave.Text = "Save";
            // 
            // m_separator2
            // 
            this.m_separator2.Name = "m_separator2";
            this.m_separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_mnuClear
            // 
            this.m_mnuClear.ImageIndex = 2;
            this.m_mnuClear.Name = "m_mnuClear";
            this.m_mnuClear.Text = "Clear";
            // 
            // m_separator3
            // 
            this.m_separator3.Name = "m_separator3";
            this.m_separator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_mnuStick
            // 
            this.m_mnuStick.ImageIndex = 3;
            this.m_mnuStick.Name = "m_mnuStick";
            this.m_mnuStick.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.m_mnuStick.Text = "Stick";
            // 
            // m_separator4
            // 
            this.m_separator4.Name = "m_separator4";
            this.m_separator4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_mnuFreeze
            // 
            this.m_mnuFreeze.ImageIndex = 4;
            this.m_mnuFreeze.Name = "m_mnuFreeze";
            this.m_mnuFreeze.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.m_mnuFreeze.Text = "Freeze";
            // 
            // frmConsoleViewer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(696, 534);
            this.Controls.Add(this.m_txtDisplay);
            this.Controls.Add(this.m_toolBar);
            this.Controls.Add(this.m_statusBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmConsoleViewer";
            this.Text = "Console Viewer";
            ((System.ComponentModel.ISupportInitialize)(this.m_statusBarPanel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList m_imgMain;
        private System.Windows.Forms.SaveFileDialog m_saveFileDialog;
        private System.Windows.Forms.RichTextBox m_txtDisplay;
        private System.Threading.Thread m_threadListening;
        private bool m_ifClose;
        private System.IO.StringWriter m_outputStream;
        private bool m_ifFreeze;
        private System.Windows.Forms.StatusBar m_statusBar;
        private System.Windows.Forms.StatusBarPanel m_statusBarPanel;
        private System.Windows.Forms.ToolBar m_toolBar;
        private System.Windows.Forms.ToolBarButton m_mnuCopyAll;
        private System.Windows.Forms.ToolBarButton m_mnuSave;
        private System.Windows.Forms.ToolBarButton m_mnuClear;
        private System.Windows.Forms.ToolBarButton m_mnuStick;
        private System.Windows.Forms.ToolBarButton m_mnuFreeze;
        private System.Windows.Forms.ToolBarButton m_separator1;
        private System.Windows.Forms.ToolBarButton m_separator3;
        private System.Windows.Forms.ToolBarButton m_separator2;
        private System.Windows.Forms.ToolBarButton m_separator4;

        private System.Text.StringBuilder m_contentFreeze;
    }
}
