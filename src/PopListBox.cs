/*
 * Gives a DataGridView a pick list for its first visible column. AddListBox loads the same items
 * into that combo-box column and into a ListBox, and subscribes to cell clicks. AddListBox must
 * run before any cell click, because the click handlers use the ListBox it creates. A cell click
 * lays the ListBox over the current cell. A click on a list item writes the item's string into
 * that cell and hides the list. Failures in either handler are swallowed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Eplan.QuariLio.PelveDor
{
    public class PopListBox
    {
        private ListBox listBox;
        private DataGridView table;

        public DataGridView Table
        {
            get
            {
                return table;
            }
            set
            {
                table = value;
            }
        }
        
        public PopListBox(DataGridView table)
        {
            this.table = table;
        }

        public void AddListBox(object names, string values)
        {
            this.Table.CellMouseClick += this.OnTableCellMouseClick;

            // This throws if no column is visible or if the first visible one is not a combo-box
            // column.
            DataGridViewComboBoxColumn firstColumn = (DataGridViewComboBoxColumn)this.Table.Columns.Cast<DataGridViewColumn>().First(column => column.Visible);
            // names must be an object array, or this cast throws.
            firstColumn.Items.AddRange((Object[])names);
            // The grid reads each item's "value" property as the cell value and its "text"
            // property as the display text.
            firstColumn.ValueMember = "value";
            firstColumn.DisplayMember = "text";
            
            listBox = new ListBox();
            listBox.FormattingEnabled = true;
            listBox.Items.AddRange((Object[])names);
            listBox.MouseClick += this.OnListBoxMouseClick;
        }

        private void OnTableCellMouseClick(object sender, EventArgs ea)
        {
            // Any exception is ignored, including one raised when AddListBox never ran and listBox
            // is null.
            try
            {
                DataGridViewCell currentCell;
                // The Y of the address is the row index, which is -1 when there is no current
                // cell.
                if (this.Table.CurrentCellAddress.Y > -1)
                {
                    currentCell = this.Table.CurrentCell;

                    // With false, the full cell rectangle is returned even when part of the cell
                    // is scrolled out of view.
                    Rectangle cellRectangle = this.Table.GetCellDisplayRectangle(currentCell.ColumnIndex, currentCell.RowIndex, false);
                    int x = cellRectangle.X;
                    int y = cellRectangle.Y;

                    this.listBox.Width = cellRectangle.Width;
                    this.listBox.Height = cellRectangle.Height;

                    this.listBox.Top = this.Table.Top + y;
                    this.listBox.Left = this.Table.Left + x;

                    this.listBox.BorderStyle = BorderStyle.Fixed3D;
                    this.Table.Controls.Add(this.listBox);
                    this.listBox.BringToFront();

                    this.listBox.Show();
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnListBoxMouseClick(object sender, EventArgs ea)
        {
            try
            {
                if (this.Table.CurrentCellAddress.Y > -1)
                {
                    // The row and column are captured so the same cell can be made current again
                    // before writing.
                    Int32 current = this.Table.CurrentCell.RowIndex;
                    Int32 columnIndex = this.Table.CurrentCell.ColumnIndex;

                    // SelectedItem is null if the click hits no item; the resulting exception is
                    // caught and the list stays visible.
                    this.listBox.Text = this.listBox.SelectedItem.ToString();
                    this.Table.CurrentCell = this.Table.Rows[current].Cells[columnIndex];    
                    ((DataGridViewComboBoxCell)this.Table.CurrentCell).Value = this.listBox.SelectedItem.ToString();

                    this.listBox.Hide();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
