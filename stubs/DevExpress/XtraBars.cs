// Stand-in for DevExpress's bar manager, which no registry here serves: only the members the
// console viewer calls, on plain Windows Forms. Each bar is a ToolStrip inside the dock control of
// its side, and each button item is a ToolStripButton.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    /// <summary>
    /// Only Top is defined here, whereas DevExpress also has None, Left, Right, Bottom and
    /// Standalone. Its value is DockStyle.Top so that EndInit can cast it to find the matching dock
    /// control.
    /// </summary>
    public enum BarDockStyle { Top = DockStyle.Top }

    public enum BarButtonStyle { Default, Check }

    public enum BarLinkUserDefines { PaintStyle }

    /// <summary>
    /// CaptionGlyph maps to ImageAndText, so EndInit can cast it straight into a button's
    /// DisplayStyle.
    /// </summary>
    public enum BarItemPaintStyle { CaptionGlyph = ToolStripItemDisplayStyle.ImageAndText }

    public class ItemClickEventArgs : EventArgs
    {
    }

    public class BarManager : Component, ISupportInitialize
    {
        private ImageList images;

        public BarManager(IContainer container)
        {
            container.Add(this);
        }

        public List<Bar> Bars { get; } = new List<Bar>();
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public Form Form { get; set; }
        public int MaxItemId { get; set; }

        public ImageList Images
        {
            get => images;
            set
            {
                images = value;
                foreach (var bar in Bars) bar.ToolStrip.ImageList = value;
            }
        }

        public void BeginInit()
        {
        }

        /// <summary>Puts each bar, with its links in order, into the dock control of its side.</summary>
        public void EndInit()
        {
            foreach (var bar in Bars)
            {
                bar.ToolStrip.ImageList = images;
                bar.ToolStrip.Items.Clear();
                foreach (var link in bar.LinksPersistInfo)
                {
                    if (link.BeginGroup) bar.ToolStrip.Items.Add(new ToolStripSeparator());
                    link.Item.Button.DisplayStyle = (ToolStripItemDisplayStyle)link.PaintStyle;
                    bar.ToolStrip.Items.Add(link.Item.Button);
                }
                DockControls.Find(dock => dock.Dock == (DockStyle)bar.DockStyle)?.Controls.Add(bar.ToolStrip);
            }
        }
    }

    public class BarDockControl : Control
    {
        public BarManager Manager { get; set; }
    }

    public class Bar
    {
        internal readonly ToolStrip ToolStrip = new ToolStrip { Dock = System.Windows.Forms.DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };

        public string BarName { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public Point FloatLocation { get; set; }
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        public BarOptions OptionsBar { get; } = new BarOptions();

        public string Text
        {
            get => ToolStrip.Text;
            set => ToolStrip.Text = value;
        }
    }

    public class BarOptions
    {
        public bool UseWholeRow { get; set; }
    }

    /// <summary>One item on a bar; a link made with the longer constructor starts a new group.</summary>
    public class LinkPersistInfo
    {
        internal readonly BarItem Item;
        internal readonly BarItemPaintStyle PaintStyle;
        internal readonly bool BeginGroup;

        public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, BarItemPaintStyle paintStyle)
        {
            Item = item;
            PaintStyle = paintStyle;
        }

        /// <summary>
        /// The stub ignores keyTip, visible, enabled, width and tag, so every link shows, enabled,
        /// at its natural size. DevExpress applies them to the link.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, string keyTip, bool beginGroup,
            bool visible, bool enabled, int width, object tag, BarItemPaintStyle paintStyle)
            : this(userDefines, item, paintStyle)
        {
            BeginGroup = beginGroup;
        }
    }

    public class BarItem
    {
        internal readonly ToolStripButton Button = new ToolStripButton();

        public BarItem()
        {
            Button.Click += (sender, e) => ItemClick?.Invoke(this, new ItemClickEventArgs());
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public int Id { get; set; }

        public string Caption
        {
            get => Button.Text;
            set => Button.Text = value;
        }

        public string Name
        {
            get => Button.Name;
            set => Button.Name = value;
        }

        public int ImageIndex
        {
            get => Button.ImageIndex;
            set => Button.ImageIndex = value;
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem()
        {
            Button.CheckedChanged += (sender, e) => DownChanged?.Invoke(this, new ItemClickEventArgs());
        }

        /// <summary>Raised on every change of <see cref="Down"/>, by a click or by code.</summary>
        public event EventHandler<ItemClickEventArgs> DownChanged;

        /// <summary>With <see cref="BarButtonStyle.Check"/>, a click toggles <see cref="Down"/>.</summary>
        public BarButtonStyle ButtonStyle
        {
            get => Button.CheckOnClick ? BarButtonStyle.Check : BarButtonStyle.Default;
            set => Button.CheckOnClick = value == BarButtonStyle.Check;
        }

        public bool Down
        {
            get => Button.Checked;
            set => Button.Checked = value;
        }
    }
}
