// Stand-in for DevExpress's rich edit control, which no registry here serves: only the members the
// console viewer calls, on a plain RichTextBox. Rulers, views and line numbers are kept as set and
// not drawn.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Portable;

namespace DevExpress.XtraRichEdit
{
    public enum RichEditViewType { Simple }

    public enum RichEditRulerVisibility { Hidden }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(ContextMenuStrip menu)
        {
            Menu = menu;
        }

        public ContextMenuStrip Menu { get; }
    }

    public class RichEditControl : RichTextBox
    {
        public RichEditControl()
        {
            Document = new RichEditDocument(this);
            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Opening += ContextMenuStrip_Opening;
        }

        /// <summary>Raised on a right click with the context menu; the menu shows only if items are left.</summary>
        public event EventHandler<PopupMenuShowingEventArgs> PopupMenuShowing;

        public RichEditViewType ActiveViewType { get; set; }
        public object MenuManager { get; set; }
        public RichEditOptions Options { get; } = new RichEditOptions();
        public RichEditViews Views { get; } = new RichEditViews();
        public RichEditDocument Document { get; }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            var menu = ContextMenuStrip;
            menu.Items.Clear();
            menu.Items.Add("Copy", null, (s, a) => Copy());
            menu.Items.Add("Select All", null, (s, a) => SelectAll());
            PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs(menu));
            e.Cancel = menu.Items.Count == 0;
        }
    }

    public class RichEditDocument
    {
        private readonly RichTextBox box;

        internal RichEditDocument(RichTextBox box)
        {
            this.box = box;
        }

        /// <summary>The end of the text: the position after its last character.</summary>
        public DocumentRange Range => new DocumentRange(box.TextLength);

        public int CaretPosition
        {
            get => box.SelectionStart;
            set => box.Select(value, 0);
        }

        public void AppendText(string text) => box.AppendText(text);
    }

    public class DocumentRange
    {
        internal DocumentRange(int end)
        {
            End = end;
        }

        public int End { get; }
    }

    public class RichEditOptions
    {
        public RulerOptions HorizontalRuler { get; } = new RulerOptions();
    }

    public class RulerOptions
    {
        public RichEditRulerVisibility Visibility { get; set; }
    }

    public class RichEditViews
    {
        public SimpleView SimpleView { get; } = new SimpleView();
    }

    public class SimpleView
    {
        public bool AllowDisplayLineNumbers { get; set; }
        public PortablePadding Padding { get; set; }
    }
}
