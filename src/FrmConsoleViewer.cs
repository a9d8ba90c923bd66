/*
 * Shows everything the process writes to System.Console in a read-only rich text window, with
 * toolbar actions to copy, save, clear, pin on top and pause. On load, a background thread swaps
 * Console.Out for an in-memory writer and, about every 100 ms, drains what has built up and queues
 * each chunk to the UI thread. There SetText either appends the chunk to the document or, while
 * paused, holds it until output resumes. Closing the form sets a stop flag and waits for the
 * thread, which puts the previous Console.Out back on exit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraRichEdit;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Icon;
using PELDEBEX.Client.Language;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Console.Viewer
{
        [Module("ConsoleViewer.Modules.FrmConsoleViewer")]
        public class FrmConsoleViewer : BaseForm
        {
                private static readonly ILogger Logger = 
                AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType!);
                
                /// <summary>
                /// Capture thread: created in the Load handler and waited for in ClosingForm.
                /// </summary>
                private Thread? _thread;
                /// <summary>
                /// Written by the pause button and read by SetText; both run on the UI thread.
                /// </summary>
                private bool _isPaused;
                /// <summary>
                /// Set on the UI thread when closing, or by the capture thread after an
                /// IOException. It is checked once per pass, so the loop ends within about one 100
                /// ms sleep.
                /// </summary>
                private bool _stopLoop;
                /// <summary>
                /// Created on the capture thread; its StringBuilder is the buffer that console
                /// writes fill and the loop drains.
                /// </summary>
                private StringWriter? _consoleWriter;
                /// <summary>
                /// Text that arrived while paused. The first SetText call after resuming empties
                /// it.
                /// </summary>
                private StringBuilder _pausedText;

                /// <summary>
                /// Order matters: the designer controls must exist before Initialize sets their
                /// icons and captions and before InitialEvent attaches handlers to them.
                /// </summary>
                public FrmConsoleViewer()
                {
                        InitializeComponent();
                        Initialize();
                        InitialEvent();
                }

                private void Initialize()
                {
                        SuspendLayout();
                        TopMost = true;
                        Icon = ControlIconList.ToIcon(ControlIconList.ImageList.Images[ControlIconList.ConsoleViewer]);
                        // Sharing the image list lets the ImageIndex values below point into it.
                        barManager.Images = ControlIconList.ImageList;
                        btnCopy.ImageIndex = ControlIconList.Copy;
                        btnSave.ImageIndex = ControlIconList.Save;
                        btnClear.ImageIndex = ControlIconList.Clear;
                        btnPin.ImageIndex = ControlIconList.PinnedItem;
                        btnPause.ImageIndex = ControlIconList.Pause;
                        InitialLanguages();
                        ResumeLayout();
                        PerformLayout();
                }

                private void InitialEvent()
                {
                        Load += FrmConsoleViewer_Load;
                        Closing += ClosingForm;
                        btnCopy.ItemClick += BtnCopy_ItemClick;
                        btnSave.ItemClick += BtnSaveItem_ItemClick;
                        btnClear.ItemClick += BtnClear_ItemClick;
                        btnPin.DownChanged += BtnPin_DownChanged;
                        btnPause.DownChanged += BtnPause_DownChanged;
                        richEditControl.PopupMenuShowing += RichEditControl_PopupMenuShowing;
                        // Removed again in Dispose, since this static event would otherwise keep a
                        // reference to the form.
                        LanguageService.LanguageChanged += OnLanguageChanged;
                }

                protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
                {
                        // The currently held modifiers are ORed in, so a combination still matches
                        // when extra modifiers are held. For example, Ctrl+Alt+S gives saveKeys
                        // S|Control|Alt, which equals keyData.
                        var copyKeys = Keys.C | Keys.Shift | Keys.Control | ModifierKeys;
                        var saveKeys = Keys.S | Keys.Control | ModifierKeys;
                        
                        if (keyData == copyKeys) CopyFromRichEditControl();
                        if (keyData == saveKeys) SaveToFile();
                        
                        // The base handler still runs, so the key also goes through normal
                        // processing.
                        return base.ProcessCmdKey(ref msg, keyData);
                }

                private void FrmConsoleViewer_Load(object? sender, EventArgs e)
                {
                        // Must exist before the capture thread starts, because SetText reads
                        // _pausedText on every call.
                        _pausedText = new StringBuilder();
                        // As a background thread it does not keep the process alive on its own.
                        _thread = new Thread(ShowConsoleThread) { Name = nameof(ShowConsoleThread), IsBackground = true };
                        _thread.Start();
                } 

                private void ClosingForm(object? sender, CancelEventArgs e)
                {
                        _stopLoop = true;
                        // Waits up to ten seconds. If the thread is aborted, its
                        // ThreadAbortException handler logs the abort and breaks out of the loop,
                        // so Console.Out is still restored.
                        _thread.Join(10000);
                        if (_thread.IsAlive)
                        {
                                _thread.Abort();
                        }
                }

                private void BtnSaveItem_ItemClick(object? sender, ItemClickEventArgs e)
                {
                        SaveToFile();
                }

                private void BtnCopy_ItemClick(object? sender, ItemClickEventArgs e)
                {
                        CopyFromRichEditControl();
                }
                
                private void BtnClear_ItemClick(object? sender, ItemClickEventArgs e)
                {
                        Clear();
                }
                
                private void BtnPin_DownChanged(object? sender, ItemClickEventArgs e)
                {            
                        TopMost = btnPin.Down;
                }

                /// <summary>
                /// The pin and pause buttons have check style, so DownChanged reports each toggle.
                /// </summary>
                private void BtnPause_DownChanged(object? sender, ItemClickEventArgs e)
                {
                        _isPaused = btnPause.Down;
                        if (!_isPaused)
                        {
                                // An empty call on resume shows held text at once instead of
                                // waiting for new output. For example, with "ab" held, SetText("")
                                // appends "" and writes "ab" to the document.
                                SetText(string.Empty);
                        }
                }
                
                private static void RichEditControl_PopupMenuShowing(object? sender, PopupMenuShowingEventArgs e)
                {
                        // With its items cleared, a right-click shows no context menu entries.
                        e.Menu.Items.Clear();
                }

                private void SetText(string text)
                {
                        // While paused, text collects in _pausedText and nothing reaches the view;
                        // the capture thread keeps emptying its buffer, so nothing is lost.
                        if (_isPaused)
                        {
                                _pausedText.Append(text);
                                return;
                        }
                
                        // Held text goes first so order is kept. For example, "abc" held plus a
                        // new "de" is appended once as "abcde".
                        if (_pausedText.Length != 0)
                        {
                                _pausedText.Append(text);
                                text = _pausedText.ToString();
                                _pausedText.Length = 0;
                        }
                
                        richEditControl.Document.AppendText(text);
                        // Moving the caret to the end and scrolling keeps the newest output in
                        // view.
                        richEditControl.Document.CaretPosition = richEditControl.Document.Range.End;
                        richEditControl.ScrollToCaret();
                }
                
                private void ShowConsoleThread()
                {
                        _consoleWriter = new StringWriter();
                        var sb = _consoleWriter.GetStringBuilder();
                        var standardOutput = System.Console.Out;
                        // Every later Console.Write in the process goes into this writer until
                        // the loop ends and the previous Console.Out is put back.
                        System.Console.SetOut(_consoleWriter);
                        // Console.Out is now a synchronized wrapper that locks itself on each
                        // write, so holding that lock keeps writers out of the buffer.
                        var output = System.Console.Out;
                        // Typed as Action<string> so BeginInvoke and Invoke can pass the text as
                        // the delegate's single argument.
                        Action<string> addText = SetText;

                        while (!_stopLoop)
                        {
                                try
                                {
                                        string text;
                                        lock (output)
                                        {
                                                // Flush pushes anything still pending in the writer
                                                // into the buffer before the buffer is read.
                                                _consoleWriter.Flush();
                                                text = sb.ToString();
                                                // Drop the characters just read while no writer
                                                // can touch the buffer.
                                                sb.Remove(0, text.Length);
                                        }

                                        // The continue still runs the finally block, so an empty
                                        // pass also sleeps 100 ms.
                                        if (string.IsNullOrEmpty(text)) 
                                                continue;
                                        
                                        // BeginInvoke queues the call without waiting, so capture
                                        // goes on while the UI appends. Queued chunks run in the
                                        // order they were posted.
                                        BeginInvoke(addText, text);
                                }
                                catch (ThreadAbortException exc)
                                {
                                        Thread.ResetAbort();
                                        Logger.LogError(exc, "Console Viewer is aborted");
                                        break;
                                }
                                catch (IOException exc)
                                {
                                        Logger.LogError(exc, "ShowConsoleThread IOException");
                                        var text = "IOError: " + exc.Message;
                                        // Invoke waits until the error message has been shown. The
                                        // loop then ends and Console.Out is restored.
                                        Invoke(addText, text);
                                        _stopLoop = true;
                                }
                                finally
                                {
                                        Thread.Sleep(100);
                                }
                        }

                        // Restores the writer that was active before capture began.
                        System.Console.SetOut(standardOutput);
                }

                private void SaveToFile()
                {
                        // A single all-files filter lets the user choose any name and extension.
                        saveFileDlg.DefaultExt = "*.*";
                        saveFileDlg.Filter = "All files (*.*)|*.*";
                        
                        if (saveFileDlg.ShowDialog() != DialogResult.OK)
                        {
                                return;
                        }

                        // OpenFile creates or overwrites the chosen file; closing the writer also
                        // closes that stream, even when writing fails.
                        using var writer = new StreamWriter(saveFileDlg.OpenFile());
                        // Only the plain text is written, with no formatting.
                        writer.Write(richEditControl.Text);
                }
                
                private void CopyFromRichEditControl()
                {
                        // Selecting everything first makes Copy take the whole document. The
                        // selection stays on all text afterwards.
                        richEditControl.SelectAll();
                        richEditControl.Copy();
                }

                private void Clear()
                {
                        // Clears only the document. Text held while paused is still shown on
                        // resume.
                        richEditControl.ResetText();
                }

                private void OnLanguageChanged(object? sender, string? language)
                {
                        // The language event may be raised on another thread, so the caption
                        // update is queued to the UI thread.
                        if (InvokeRequired)
                        {
                                BeginInvoke(new Action(InitialLanguages));
                                return;
                        }
                        
                        InitialLanguages();
                }

                private void InitialLanguages()
                {
                        // Each caption is looked up by its key in the current language.
                        Text = LanguageService.GetString("$MSG_CONSOLE_VIEWER");
                        btnCopy.Caption = LanguageService.GetString("$MSG_COPY_TEXT");
                        btnSave.Caption = LanguageService.GetString("$MSG_SAVE_TO_FILE");
                        btnClear.Caption = LanguageService.GetString("$MSG_CONSOLE_VIEWER_CLEAR");
                        btnPin.Caption = LanguageService.GetString("$MSG_CONSOLE_VIEWER_PIN");
                        btnPause.Caption = LanguageService.GetString("$MSG_CONSOLE_VIEWER_PAUSE");
                }

                protected override void Dispose(bool disposing)
                {
                        // The language handler is removed only for an explicit dispose, not when
                        // disposing is false.
                        if (disposing)
                        {
                                LanguageService.LanguageChanged -= OnLanguageChanged;
                            
                                components?.Dispose();
                        }
                    base.Dispose(disposing);
                }

                /// <summary>
                /// Builds a top toolbar with copy, save, clear, pin and pause buttons over a
                /// read-only editor that fills the form and shows line numbers. Pin starts pressed,
                /// which matches TopMost being set in Initialize. Captions start empty and are
                /// filled by InitialLanguages.
                /// </summary>
                private void InitializeComponent()
                {
                        components = new System.ComponentModel.Container();
                        barManager = new BarManager(components);
                        barTools = new Bar();
                        btnCopy = new BarButtonItem();
                        btnSave = new BarButtonItem();
                        btnClear = new BarButtonItem();
                        btnPin = new BarButtonItem();
                        btnPause = new BarButtonItem();
                        barDockControlTop = new BarDockControl();
                        barDockControlBottom = new BarDockControl();
                        barDockControlLeft = new BarDockControl();
                        barDockControlRight = new BarDockControl();
                        saveFileDlg = new SaveFileDialog();
                        richEditControl = new RichEditControl();
                        ((ISupportInitialize)barManager).BeginInit();
                        SuspendLayout();

                        barManager.Bars.AddRange(new[] { barTools });
                        barManager.DockControls.Add(barDockControlTop);
                        barManager.DockControls.Add(barDockControlBottom);
                        barManager.DockControls.Add(barDockControlLeft);
                        barManager.DockControls.Add(barDockControlRight);
                        barManager.Form = this;
                        barManager.Items.AddRange(new BarItem[] { btnCopy, btnSave, btnClear, btnPin, btnPause });
                        barManager.MaxItemId = 5;

                        barTools.BarName = nameof(barTools);
                        barTools.DockCol = 0;
                        barTools.DockRow = 0;
                        barTools.DockStyle = BarDockStyle.Top;
                        barTools.FloatLocation = new Point(548, 170);
                        barTools.LinksPersistInfo.AddRange(new[]
                        {
                                new LinkPersistInfo(BarLinkUserDefines.PaintStyle, btnCopy, BarItemPaintStyle.CaptionGlyph),
                                new LinkPersistInfo(BarLinkUserDefines.PaintStyle, btnSave, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph),
                                new LinkPersistInfo(BarLinkUserDefines.PaintStyle, btnClear, BarItemPaintStyle.CaptionGlyph),
                                new LinkPersistInfo(BarLinkUserDefines.PaintStyle, btnPin, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph),
                                new LinkPersistInfo(BarLinkUserDefines.PaintStyle, btnPause, BarItemPaintStyle.CaptionGlyph)
                        });
                        barTools.OptionsBar.UseWholeRow = true;
                        barTools.Text = nameof(barTools);

                        btnCopy.Caption = string.Empty;
                        btnCopy.Id = 0;
                        btnCopy.Name = nameof(btnCopy);

                        btnSave.Caption = string.Empty;
                        btnSave.Id = 1;
                        btnSave.Name = nameof(btnSave);

                        btnClear.Caption = string.Empty;
                        btnClear.Id = 2;
                        btnClear.Name = nameof(btnClear);

                        btnPin.ButtonStyle = BarButtonStyle.Check;
                        btnPin.Caption = string.Empty;
                        btnPin.Down = true;
                        btnPin.Id = 3;
                        btnPin.Name = nameof(btnPin);

                        btnPause.ButtonStyle = BarButtonStyle.Check;
                        btnPause.Caption = string.Empty;
                        btnPause.Id = 4;
                        btnPause.Name = nameof(btnPause);

                        barDockControlTop.CausesValidation = false;
                        barDockControlTop.Dock = DockStyle.Top;
                        barDockControlTop.Location = new Point(0, 0);
                        barDockControlTop.Manager = barManager;
                        barDockControlTop.Size = new Size(696, 29);

                        barDockControlBottom.CausesValidation = false;
                        barDockControlBottom.Dock = DockStyle.Bottom;
                        barDockControlBottom.Location = new Point(0, 534);
                        barDockControlBottom.Manager = barManager;
                        barDockControlBottom.Size = new Size(696, 0);

                        barDockControlLeft.CausesValidation = false;
                        barDockControlLeft.Dock = DockStyle.Left;
                        barDockControlLeft.Location = new Point(0, 29);
                        barDockControlLeft.Manager = barManager;
                        barDockControlLeft.Size = new Size(0, 505);

                        barDockControlRight.CausesValidation = false;
                        barDockControlRight.Dock = DockStyle.Right;
                        barDockControlRight.Location = new Point(696, 29);
                        barDockControlRight.Manager = barManager;
                        barDockControlRight.Size = new Size(0, 505);

                        richEditControl.ActiveViewType = RichEditViewType.Simple;
                        richEditControl.Dock = DockStyle.Fill;
                        richEditControl.Location = new Point(0, 29);
                        richEditControl.MenuManager = barManager;
                        richEditControl.Name = nameof(richEditControl);
                        richEditControl.Options.HorizontalRuler.Visibility = RichEditRulerVisibility.Hidden;
                        richEditControl.ReadOnly = true;
                        richEditControl.Size = new Size(696, 505);
                        richEditControl.TabIndex = 4;
                        richEditControl.Views.SimpleView.AllowDisplayLineNumbers = true;
                        richEditControl.Views.SimpleView.Padding = new DevExpress.Portable.PortablePadding(10, 5, 5, 5);

                        AutoScaleDimensions = new SizeF(6F, 13F);
                        AutoScaleMode = AutoScaleMode.Font;
                        ClientSize = new Size(696, 534);
                        Controls.Add(richEditControl);
                        Controls.Add(barDockControlLeft);
                        Controls.Add(barDockControlRight);
                        Controls.Add(barDockControlBottom);
                        Controls.Add(barDockControlTop);
                        Name = nameof(FrmConsoleViewer);
                        Text = nameof(FrmConsoleViewer);
                        ((ISupportInitialize)barManager).EndInit();
                        ResumeLayout(false);
                        PerformLayout();
                }

                private IContainer components;
                private BarManager barManager;
                private Bar barTools;
                private BarDockControl barDockControlTop;
                private BarDockControl barDockControlBottom;
                private BarDockControl barDockControlLeft;
                private BarDockControl barDockControlRight;
                private BarButtonItem btnCopy;
                private BarButtonItem btnSave;
                private BarButtonItem btnClear;
                private BarButtonItem btnPin;
                private BarButtonItem btnPause;
                /// <summary>
                /// Reused on every save. SaveToFile resets its extension and filter each time
                /// before showing it.
                /// </summary>
                private SaveFileDialog saveFileDlg;
                private RichEditControl richEditControl;
        }
}
