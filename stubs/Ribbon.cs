// Stand-in for the VSTO runtime's Office ribbon (Microsoft.Office.Tools.Ribbon, Microsoft.Office.Core
// and the application factory that hands out the ribbon factory), which exists only inside Office.
// Each control is a WinForms control underneath (Control), so a host can show the tab. As in
// Office, a drop-down raises SelectionChanged once for each item the user picks, by mouse or by
// keyboard, never when code sets SelectedItem, a disabled button cannot be clicked, and an add-in
// handler that throws on a user's click or pick does not end the host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }
}

namespace Microsoft.Office.Tools.Excel
{
    public class ApplicationFactory
    {
        private readonly Ribbon.RibbonFactory ribbonFactory = new Ribbon.RibbonFactory();

        public Ribbon.RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        internal RibbonControlEventArgs(RibbonControl control)
        {
            Control = control;
        }

        public RibbonControl Control { get; }
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
        public RibbonDropDown CreateRibbonDropDown() => new RibbonDropDown();
        public RibbonDropDownItem CreateRibbonDropDownItem() => new RibbonDropDownItem();
        public RibbonSeparator CreateRibbonSeparator() => new RibbonSeparator();
    }

    /// <summary>A list that hands each added item to its owner, so the controls follow it.</summary>
    public class RibbonList<T> : Collection<T>
    {
        private readonly Action<int, T> inserted;
        private readonly Action<int> removed;

        internal RibbonList(Action<int, T> inserted, Action<int> removed)
        {
            this.inserted = inserted;
            this.removed = removed;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            inserted(index, item);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            removed(index);
        }

        protected override void ClearItems()
        {
            for (int i = Count - 1; i >= 0; i--)
                RemoveItem(i);
        }

        protected override void SetItem(int index, T item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }
    }

    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        protected RibbonControl(Control control)
        {
            Control = control;
        }

        public Control Control { get; }

        public bool Enabled
        {
            get { return Control.Enabled; }
            set { Control.Enabled = value; }
        }

        /// <summary>
        /// A user's action reaching the add-in's handler: as Office does, the host goes on when the
        /// handler throws, and the error is only written to standard error.
        /// </summary>
        protected static void ReachHandler(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Add-in handler error: " + e);
            }
        }
    }

    public class RibbonBase : Component
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            Tabs = new List<RibbonTab>();
        }

        public RibbonFactory Factory { get; }
        public IList<RibbonTab> Tabs { get; }
        public string Name { get; set; }
        public string RibbonType { get; set; }

        public event RibbonUIEventHandler Load;

        /// <summary>What the runtime does when Office first shows the ribbon.</summary>
        public void PerformLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }
    }

    public class RibbonTab : RibbonComponent
    {
        public RibbonTab()
        {
            var panel = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Dock = DockStyle.Top };
            Control = panel;
            Groups = new RibbonList<RibbonGroup>((i, g) => panel.Controls.Add(g.Control), i => panel.Controls.RemoveAt(i));
        }

        public Control Control { get; }
        public IList<RibbonGroup> Groups { get; }
        public string Label { get; set; }
    }

    public class RibbonGroup : RibbonComponent
    {
        private readonly GroupBox box = new GroupBox { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };

        public RibbonGroup()
        {
            var panel = new FlowLayoutPanel { AutoSize = true, Location = new Point(3, 16), FlowDirection = FlowDirection.TopDown, WrapContents = false };
            box.Controls.Add(panel);
            Items = new RibbonList<RibbonControl>((i, c) => panel.Controls.Add(c.Control), i => panel.Controls.RemoveAt(i));
        }

        public Control Control => box;
        public IList<RibbonControl> Items { get; }

        public string Label
        {
            get { return box.Text; }
            set { box.Text = value; }
        }
    }

    public class RibbonButton : RibbonControl
    {
        public RibbonButton()
            : base(new Button { AutoSize = true, TextImageRelation = TextImageRelation.ImageAboveText })
        {
            Control.Click += (s, e) => ReachHandler(PerformClick);
        }

        public event RibbonControlEventHandler Click;

        public string Label
        {
            get { return Control.Text; }
            set { Control.Text = value; }
        }

        public Image Image
        {
            get { return ((Button)Control).Image; }
            set { ((Button)Control).Image = value; }
        }

        public bool ShowImage { get; set; }
        public Core.RibbonControlSize ControlSize { get; set; }
        public string OfficeImageId { get; set; }

        /// <summary>A user's click: it does nothing while the button is disabled.</summary>
        public void PerformClick()
        {
            if (Enabled)
                Click?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }

    public class RibbonDropDownItem
    {
        public string Label { get; set; }
        public object Tag { get; set; }

        public override string ToString()
        {
            return Label;
        }
    }

    public class RibbonDropDown : RibbonControl
    {
        private readonly Label caption = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private bool byCode;
        private bool picked;

        public RibbonDropDown()
            : base(new FlowLayoutPanel { AutoSize = true, WrapContents = false })
        {
            Control.Controls.Add(caption);
            Control.Controls.Add(combo);
            Items = new RibbonList<RibbonDropDownItem>((i, item) => ByCode(() => combo.Items.Insert(i, item)), i => ByCode(() => combo.Items.RemoveAt(i)));
            // A pick in the open list (mouse, or arrows then Enter) reaches the add-in once, when the
            // list closes; an arrow key on the closed drop-down at once. Code's changes reach it never.
            combo.SelectedIndexChanged += (s, e) => { if (byCode) return; if (combo.DroppedDown) picked = true; else RaiseSelectionChanged(); };
            combo.SelectionChangeCommitted += (s, e) => picked = true;
            combo.DropDownClosed += (s, e) => { if (picked) RaiseSelectionChanged(); picked = false; };
        }

        private void ByCode(Action change)
        {
            byCode = true;
            try
            {
                change();
            }
            finally
            {
                byCode = false;
            }
        }

        private void RaiseSelectionChanged()
        {
            ReachHandler(() => SelectionChanged?.Invoke(this, new RibbonControlEventArgs(this)));
        }

        public event RibbonControlEventHandler SelectionChanged;

        public IList<RibbonDropDownItem> Items { get; }

        public string Label
        {
            get { return caption.Text; }
            set { caption.Text = value; }
        }

        public string SizeString { get; set; }

        /// <summary>With items and none chosen, the first one is selected, as in Office.</summary>
        public int SelectedItemIndex
        {
            get { return combo.SelectedIndex < 0 && Items.Count > 0 ? 0 : combo.SelectedIndex; }
            set { ByCode(() => combo.SelectedIndex = value); }
        }

        public RibbonDropDownItem SelectedItem
        {
            get { return SelectedItemIndex < 0 ? null : Items[SelectedItemIndex]; }
            set { ByCode(() => combo.SelectedIndex = Items.IndexOf(value)); }
        }

        /// <summary>A user's pick of an item.</summary>
        public void Pick(RibbonDropDownItem item)
        {
            SelectedItem = item;
            SelectionChanged?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }

    public class RibbonSeparator : RibbonControl
    {
        public RibbonSeparator()
            : base(new Label { Width = 2, Height = 90, BorderStyle = BorderStyle.Fixed3D })
        {
        }
    }
}
