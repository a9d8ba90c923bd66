/*
 * Tests drive a console viewer shown by ViewerWindow on its own STA thread. They write to Console
 * from other threads, act on the window through Invoke, xdotool keystrokes or its save dialog, and
 * poll the view's text until it matches. The capture and close tests run against both viewer
 * types. All other tests use the type ViewerWindow picks by default.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PELDEBEX.Client.Console.Viewer;
using PELDEBEX.Client.Language;
using Xunit;

namespace ConsoleViewer.Tests
{
    public class FrmConsoleViewerTests
    {
        /// <summary>
        /// Each part is written with a 50 ms pause after it, so the parts arrive spread out rather
        /// than in one burst. Join means every part has gone to Console.Out before the caller goes
        /// on.
        /// </summary>
        private static void WriteFromOtherThread(params string[] parts)
        {
            var writer = new Thread(() =>
            {
                foreach (var part in parts)
                {
                    System.Console.Write(part);
                    Thread.Sleep(50);
                }
            });
            writer.Start();
            writer.Join();
        }

        [Theory]
        [InlineData(typeof(FrmConsoleViewer))]
        [InlineData(typeof(frmConsoleViewer))]
        public void Capture_ShowsWritesFromAnotherThreadInOrder(Type viewerType)
        {
            using var viewer = new ViewerWindow(viewerType);

            WriteFromOtherThread("one ", "two ", "three ", "four");

            // WaitFor polls every 20 ms and fails after 10 s if the text never matches.
            ViewerWindow.WaitFor(() => viewer.Text == "one two three four");

            // Writes that keep coming while the capture thread empties its buffer are all kept.
            var expected = new StringBuilder(viewer.Text);
            // For one second this writes numbered lines without a break, and expected records the
            // same text. The exact comparison at the end fails if any write is lost or shown out
            // of order.
            var end = DateTime.UtcNow.AddSeconds(1);
            for (var i = 0; DateTime.UtcNow < end; i++)
            {
                System.Console.Write(i + "\n");
                expected.Append(i + "\n");
                Thread.SpinWait(5000);
            }
            ViewerWindow.WaitFor(() => viewer.Text == expected.ToString());
        }

        [Fact]
        public void Pause_HoldsWritesUntilReleasedThenShowsThemFirst()
        {
            using var viewer = new ViewerWindow();
            viewer.WriteAndWait("before ");

            viewer.Click("Pause");
            WriteFromOtherThread("held1 ", "held2 ");
            // The pause gives the capture time to show the held text if Pause did not hold it, so
            // the next assert would catch a leak.
            Thread.Sleep(500);
            Assert.Equal("before ", viewer.Text);

            viewer.Click("Pause");
            // There is no wait here: Click runs through Invoke and returns after the button's
            // handler. Releasing Pause must therefore put the held text in the view at once, ahead
            // of any later write.
            Assert.Equal("before held1 held2 ", viewer.Text);
            System.Console.Write("after");
            ViewerWindow.WaitFor(() => viewer.Text == "before held1 held2 after");
        }

        [Fact]
        public void Pin_StartsOnTopAndTogglesTopMost()
        {
            using var viewer = new ViewerWindow();
            Assert.True(viewer.Button("Pin").Checked);
            Assert.True(viewer.Ui(() => viewer.Form.TopMost));

            viewer.Click("Pin");
            Assert.False(viewer.Ui(() => viewer.Form.TopMost));

            viewer.Click("Pin");
            Assert.True(viewer.Ui(() => viewer.Form.TopMost));
        }

        [Fact]
        public void CopyAll_ButtonAndCtrlShiftCPutTheWholeTextOnTheClipboard()
        {
            using var viewer = new ViewerWindow();
            viewer.WriteAndWait("line 1\nline 2");

            // The keys come first: the button leaves the whole text selected, and the text box copies
            // a selection by itself.
            viewer.Ui(() => Clipboard.SetText("old"));
            // The clipboard is set to "old" first, so a match proves a new copy. The keys go
            // through the X server and arrive later, which is why this result is polled, while the
            // button's result below is checked directly.
            viewer.PressKeys("ctrl+shift+c");
            ViewerWindow.WaitFor(() => viewer.Ui(() => Clipboard.GetText()) == "line 1\nline 2");

            viewer.Ui(() => Clipboard.SetText("old"));
            viewer.Click("Copy");
            Assert.Equal("line 1\nline 2", viewer.Ui(() => Clipboard.GetText()));
        }

        [Fact]
        public void Save_ButtonAndCtrlSWriteTheWholeTextToTheChosenFile()
        {
            using var viewer = new ViewerWindow();
            viewer.WriteAndWait("saved\ntext");

            // A folder of its own, without images: Mono's dialog can hang on closing while it still
            // makes thumbnails of the folder's images.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            try
            {
                var byButton = Path.Combine(folder, "button.txt");
                // The click is queued with BeginInvoke because the modal dialog would keep a plain
                // Invoke from returning until the dialog closed.
                SaveThroughDialog(viewer, byButton, () => viewer.Ui(() => viewer.Form.BeginInvoke(new Action(() => viewer.Button("Save").PerformClick()))));
                var byKeys = Path.Combine(folder, "keys.txt");
                SaveThroughDialog(viewer, byKeys, () => viewer.PressKeys("ctrl+s"));

                Assert.Equal("saved\ntext", File.ReadAllText(byButton));
                Assert.Equal("saved\ntext", File.ReadAllText(byKeys));
            }
            finally
            {
                // The recursive delete runs even when an assert fails, removing both saved files.
                Directory.Delete(folder, true);
            }
        }

        /// <summary>Opens the save dialog, types the file's path into it and presses its Save button.</summary>
        private static void SaveThroughDialog(ViewerWindow viewer, string path, Action open)
        {
            open();
            Form? dialog = null;
            ViewerWindow.WaitFor(() => (dialog = viewer.OtherWindow()) != null);
            viewer.Ui(() =>
            {
                var controls = ViewerWindow.Controls(dialog!).ToList();
                // The file name box is taken as the one ComboBox of exactly that type that accepts
                // typed text. Single throws if the dialog has none or several.
                controls.OfType<ComboBox>().Single(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                controls.OfType<Button>().Single(button => button.Text == "Save").PerformClick();
            });
            // The dialog has to close and the file has to exist before the next save starts, or
            // OtherWindow could find this dialog again.
            ViewerWindow.WaitFor(() => viewer.OtherWindow() == null && File.Exists(path));
        }

        [Fact]
        public void Clear_EmptiesTheViewAndLaterOutputStillAppears()
        {
            using var viewer = new ViewerWindow();
            viewer.WriteAndWait("old text");

            viewer.Click("Clear");
            Assert.Equal(string.Empty, viewer.Text);

            // WriteAndWait waits for the view to equal just "new text", so any old text left
            // behind makes it time out.
            viewer.WriteAndWait("new text");
        }

        [Fact]
        public void LanguageChange_FromAnotherThreadSetsTheCaptionsAgain()
        {
            using var viewer = new ViewerWindow();
            viewer.Ui(() =>
            {
                // Blanking the captions first means the waits below can only pass if the captions
                // were set again.
                viewer.Form.Text = string.Empty;
                foreach (var button in viewer.Buttons) button.Text = string.Empty;
            });

            // LanguageChanged is raised on this thread, not the window's, so the viewer has to
            // move the caption update onto its UI thread itself.
            var changer = new Thread(() => LanguageService.ChangeLanguage("en"));
            changer.Start();
            changer.Join();

            ViewerWindow.WaitFor(() => viewer.Ui(() => viewer.Form.Text) == "Console Viewer");
            Assert.Equal(new[] { "Copy", "Save", "Clear", "Pin", "Pause" }, viewer.Buttons.Select(button => button.Text));
        }

        [Fact]
        public void RightClick_ShowsNoContextMenu()
        {
            using var viewer = new ViewerWindow();
            viewer.WriteAndWait("some text");

            viewer.RightClickView();
            Thread.Sleep(500);

            // The assert passes if the view has no menu at all or its menu is not visible.
            Assert.False(viewer.Ui(() => viewer.View.ContextMenuStrip?.Visible ?? false));
        }

        [Theory]
        [InlineData(typeof(FrmConsoleViewer), "_thread")]
        [InlineData(typeof(frmConsoleViewer), "m_threadListening")]
        public void Close_EndsTheCaptureThreadAndGivesTheConsoleBack(Type viewerType, string threadField)
        {
            // The viewer opens while Console.Out is a StringWriter. After closing, the later write
            // must land there, which holds only if the viewer put that writer back. The exact
            // match also shows nothing else was written to it.
            var standardOutput = System.Console.Out;
            var before = new StringWriter();
            System.Console.SetOut(before);
            var viewer = new ViewerWindow(viewerType);
            // The capture thread is read from a private field whose name differs between the two
            // viewer types.
            var capture = (Thread)viewerType.GetField(threadField, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(viewer.Form);
            Assert.True(capture.IsAlive);

            // Dispose closes the form and joins the window's thread, so the capture thread must
            // have ended by the time that thread has.
            viewer.Dispose();

            Assert.False(capture.IsAlive);
            System.Console.Write("after close");
            // Standard output is restored before the assert, so a failure does not leave later
            // tests writing into the StringWriter.
            System.Console.SetOut(standardOutput);
            Assert.Equal("after close", before.ToString());
        }
    }
}
