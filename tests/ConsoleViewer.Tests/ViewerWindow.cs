using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELDEBEX.Client.Console.Viewer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConsoleViewer.Tests
{
    /// <summary>
    /// A console viewer as the program starts it, or the earlier viewer, shown on an STA thread with
    /// its own message loop.
    /// </summary>
    internal sealed class ViewerWindow : IDisposable
    {
        private readonly TextWriter _originalOut = Console.Out;
        private readonly Thread _thread;

        public ViewerWindow(Type? viewerType = null)
        {
            using var shown = new ManualResetEventSlim();
            _thread = new Thread(() =>
            {
                Form = (Form)Activator.CreateInstance(viewerType ?? typeof(FrmConsoleViewer));
                Form.Shown += (sender, e) => shown.Set();
                Application.Run(Form);
            });
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
            Assert.True(shown.Wait(TimeSpan.FromSeconds(30)), "the viewer did not open");
            // The capture thread replaces Console.Out once the window has loaded.
            WaitFor(() => Console.Out != _originalOut);
        }

        public Form Form { get; private set; } = null!;

        public RichTextBox View => Ui(() => Controls(Form).OfType<RichTextBox>().Single());

        public string Text => Ui(() => View.Text);

        /// <summary>Writes to the console and waits until the view shows just that text.</summary>
        public void WriteAndWait(string text)
        {
            Console.Write(text);
            WaitFor(() => Text == text);
        }

        public T Ui<T>(Func<T> func) => (T)Form.Invoke(func);

        public void Ui(Action action) => Form.Invoke(action);

        public ToolStripButton[] Buttons =>
            Ui(() => Controls(Form).OfType<ToolStrip>().SelectMany(bar => bar.Items.OfType<ToolStripButton>()).ToArray());

        public ToolStripButton Button(string caption) => Buttons.Single(button => button.Text == caption);

        public void Click(string caption) => Ui(() => Button(caption).PerformClick());

        /// <summary>Presses keys, such as "ctrl+s", on the focused text view as a user does, through the X server.</summary>
        public void PressKeys(string keys)
        {
            var window = Ui(() =>
            {
                View.Focus();
                return Form.Handle;
            });
            using var xdotool = Process.Start("xdotool", $"windowfocus --sync {window} key {keys}");
            xdotool.WaitForExit();
        }

        /// <summary>Clicks with the right mouse button in the text view, through the X server.</summary>
        public void RightClickView()
        {
            var view = Ui(() => View.Handle);
            using var xdotool = Process.Start("xdotool", $"mousemove --window {view} 20 20 click 3");
            xdotool.WaitForExit();
        }

        /// <summary>The first open window that is not the viewer, such as its save dialog.</summary>
        public Form? OtherWindow() => Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != Form));

        /// <summary>Waits up to the given time for the condition to hold.</summary>
        public static void WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                Thread.Sleep(20);
            }
        }

        public static IEnumerable<Control> Controls(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Controls(child)));

        public void Dispose()
        {
            if (_thread.IsAlive)
            {
                Ui(() => Form.Close());
                _thread.Join();
            }
        }
    }
}
