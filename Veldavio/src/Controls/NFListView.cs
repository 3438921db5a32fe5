/*
 * Extends the WinForms ListView with double-buffered painting and case-insensitive lookups by
 * text. Items are matched on their Text, and sub-items are reached through the column whose header
 * text matches. GetSubItemText and SetSubItemText both find that column with GetSubItemIndex, so
 * renaming a header changes which sub-item they touch.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Veldavio.Controls
{
    public  class NFListView : ListView
    {
        public NFListView()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // EnableNotifyMessage is what makes OnNotifyMessage below get called at all.
            this.SetStyle(ControlStyles.EnableNotifyMessage, true);
        }
        protected override void OnNotifyMessage(Message m)
        {
            // Message number 0x14 is swallowed here and never reaches the base handler; every
            // other notification passes through.
            if (m.Msg != 0x14)
            {
                base.OnNotifyMessage(m);
            }
        }

        public ListViewItem GetItem(string text)
        {
            foreach (ListViewItem lvi in Items)
                if (text.ToLower() == lvi.Text.ToLower())return lvi;
            return null;
        }

        public string GetSubItemText(ListViewItem lvi, string SubItemName)
        {
            int index = GetSubItemIndex(SubItemName);
            // A missing column gives index -1, so the result is an empty string rather than an
            // exception.
            if (index > -1)
            {
                return lvi.SubItems[index].Text;
            }
            return "";
        }

        public void SetSubItemText(ListViewItem lvi, string SubItemName,string value)
        {
            int index = GetSubItemIndex(SubItemName);
            if (index > -1) lvi.SubItems[index].Text = value;
        }

        public int GetSubItemIndex(string SubItemName)
        {
            foreach (ColumnHeader ch in Columns)
            {
                if (ch.Text.ToLower() == SubItemName.ToLower())
                {
                    return ch.Index;
                }
            }
            return -1;
        }

        public void RemoveItem(string itemtext)
        {
            foreach (ListViewItem lvi in Items)
            {
                if (lvi.Text.ToLower() == itemtext.ToLower())
                {
                    lvi.Remove();
                    // The break is required because the item was just removed from the collection
                    // being enumerated, and continuing the foreach would fail; only the first
                    // match is removed.
                    break;
                }
            }
        }
    }
}
