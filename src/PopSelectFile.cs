/*
 * Gives a DataGridView a file-picker button over its current cell. AddButtonAndDialog subscribes
 * to cell clicks, creates the button and sets up an OpenFileDialog with the given filter. It must
 * run before any cell or button click, because both handlers use the button and dialog fields.
 * Each cell click moves and resizes the button to cover the clicked cell. The button's caption
 * becomes that cell's value, or "..." when the cell is empty. Pressing the button opens the
 * dialog; on OK, the chosen path is written into the cell.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Eplan.QuariLio.PelveDor
{
    public class PopSelectFile
    {
        private Button button;
        private OpenFileDialog dialog;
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
        
        public PopSelectFile(DataGridView table)
        {
            this.table = table;
        }

        public void AddButtonAndDialog(string caption, string fileType)
        {
            this.Table.CellMouseClick += this.OnTableCellMouseClick;

            DataGridViewCell currentCell;

            // The button is made even without a current cell, so a later cell click can place it.
            button = new Button();
            button.BackColor = Color.White;
            button.ForeColor = Color.Black;
            button.FlatStyle = FlatStyle.Flat;
            button.Click += this.OnButtonClick;

            // Position, size and caption are set only when a current cell exists; otherwise the
            // button keeps its defaults until a cell click.
            if (this.Table.CurrentCellAddress.Y > -1)
            {
                currentCell = this.Table.CurrentCell;

                Rectangle cellRectangle = this.Table.GetCellDisplayRectangle(currentCell.ColumnIndex, currentCell.RowIndex, false);
                int x = cellRectangle.X;
                int y = cellRectangle.Y;

                button.Width = cellRectangle.Width;
                button.Height = cellRectangle.Height;

                button.Top = this.Table.Top + y;
                button.Left = this.Table.Left + x;

                button.Text = caption;
            }
            this.Table.Controls.Add(this.button);
            button.BringToFront();
            
            dialog = new OpenFileDialog();
            // fileType uses the dialog's "description|pattern" filter format, and FilterIndex 1
            // picks its first pair because the index counts from 1.
            dialog.Filter = fileType;
            // The "elf" extension is added when the user types a file name without one.
            dialog.DefaultExt = "elf";
            dialog.FilterIndex = 1;
        }

        private void OnTableCellMouseClick(object sender, EventArgs ea)
        {
            // A null cell value becomes an empty string so that the check below can replace it
            // with "...".
            string value = this.Table.CurrentCell.Value == null ? "" : this.Table.CurrentCell.Value.ToString();
            DataGridViewCell currentCell;
            
            if (this.Table.CurrentCellAddress.Y > -1)
            {
                currentCell = this.Table.CurrentCell;

                Rectangle cellRectangle = this.Table.GetCellDisplayRectangle(currentCell.ColumnIndex, currentCell.RowIndex, false);
                int x = cellRectangle.X;
                int y = cellRectangle.Y;

                this.button.Width = cellRectangle.Width;
                this.button.Height = cellRectangle.Height;

                this.button.Top = this.Table.Top + y;
                this.button.Left = this.Table.Left + x;

                this.button.Text = value;
                
                // An empty caption would leave the button blank, so "..." marks it as a picker.
                if (this.button.Text.Equals(""))
                {
                    this.button.Text = "...";
                }

                this.button.Show();
            }
        }

        private void OnButtonClick(object sender, EventArgs ea)
        {
            if (this.Table.CurrentCellAddress.Y > -1)
            {
                // The row and column are captured before the modal dialog opens, so the path goes
                // back into the same cell.
                Int32 current = this.Table.CurrentCell.RowIndex;
                Int32 columnIndex = this.Table.CurrentCell.ColumnIndex;
                
                // If the dialog is cancelled, the cell keeps its old value.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.Table.CurrentCell = this.Table.Rows[current].Cells[columnIndex];
                    // FileName holds the full path of the chosen file.
                    this.Table.CurrentCell.Value = dialog.FileName;
                }
            }
        }
    }   
}
