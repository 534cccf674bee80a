/*
 * Static WinForms helpers: a modal text prompt, a lookup of a value in a grid's first data column,
 * a tree-node builder, and clipboard copy and paste for a DataGridView whose DataSource is a
 * DataTable. TablePaste splits clipboard text into tab-separated rows. Depending on the shape of
 * that text and the number of selected cells, it appends rows to the table, overwrites grid cells
 * or renames table columns. It turns column sorting off while it writes and sets it back to
 * automatic whether the paste ends normally or by an exception.
 */
using System;
using System.Windows.Forms;
using System.Data;
namespace Eplan.QuariLio.PelveDor
{
    public static class CustomControl
    {
        /// <summary>
        /// Shows a modal prompt and returns the edited text when OK closes it, or null for Cancel
        /// or any other way of closing. The layout is derived from the 350x120 form: OK sits at x
        /// 87 (350*0.25 truncated) and Cancel at x 175, both at y 60, with the 340-pixel text box
        /// at y 30.
        /// </summary>
        public static String InputBox(String Text, String Caption, String DefaultText)
        {
            Form inputform = new Form();
            TextBox inputbox = new TextBox();
            Button OKButton = new Button();
            Button Cancelbutton = new Button();
            inputform.StartPosition = FormStartPosition.CenterParent;
            inputform.Width = 350;
            inputform.Height = 120;
            inputform.Text = Caption;
            OKButton.Text = "OK";
            OKButton.Width = 75;
            OKButton.Height = 21;
            OKButton.Left = (int)(inputform.Width * 0.25);
            OKButton.Top = (int)(inputform.Height * 0.5);
            OKButton.DialogResult = DialogResult.OK;
            Cancelbutton.Text = "Cancel";
            Cancelbutton.Width = 75;
            Cancelbutton.Height = 21;
            Cancelbutton.Left = (int)(inputform.Width * 0.5);
            Cancelbutton.Top = (int)(inputform.Height * 0.5);
            Cancelbutton.DialogResult = DialogResult.Cancel;
            inputbox.Width = inputform.Width - 10;
            inputbox.Height = 21;
            inputbox.Left = 0;
            inputbox.Top = (int)(inputform.Height * 0.25);
            inputbox.Text = DefaultText;
            inputform.Controls.Add(inputbox);
            inputform.Controls.Add(OKButton);
            inputform.Controls.Add(Cancelbutton);
            // The DialogResult values set on the two buttons are what make ShowDialog return OK or
            // Cancel when they are clicked.
            if (inputform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return inputbox.Text;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns true when some row of the bound DataTable has a first column whose string form
        /// equals text exactly, with case counted. An empty table gives false. The grid's
        /// DataSource must be a DataTable or the cast throws.
        /// </summary>
        public static bool ExistControl(DataGridView dataGridView, String text)
        {
            DataTable dt = (DataTable)dataGridView.DataSource;
            int j;
            for (j = 0; j < dt.Rows.Count; j++)
            {
                if (dt.Rows[j][0].ToString() == text) { break; };
            }
            // The loop breaks at the first match, so j stops short of Rows.Count only when a match
            // was found.
            if (j < dt.Rows.Count) { return true; }
            else { return false; };
        }

        /// <summary>
        /// Adds collect[0] under pNode, then adds every element of collect, collect[0] included, as
        /// a child of pNode's last node, which is the one just added. For {"A","B"} the result is
        /// node A with children A and B. An empty collect throws on collect[0].
        /// </summary>
        public static void AddTreeNode(TreeNodeCollection pNode, int irow, string[] collect)
        {
            TreeNode Node = pNode.Add(collect[0].Trim());
            for (int j = 0; j < collect.Length; j++)
            {
                Node = pNode[pNode.Count - 1];
                Node = Node.Nodes.Add(collect[j].Trim());
            }
            irow++;
        }

        /// <summary>
        /// Copies the selected cells to the clipboard with column and row header text included, and
        /// does nothing when no cell is selected.
        /// </summary>
        public static void TableCopy(DataGridView dataGridView)
        {
            if ((dataGridView.SelectedCells.Count) <= 0) { return; };
            dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            if (dataGridView.ClipboardCopyMode != DataGridViewClipboardCopyMode.Disable)
            {
                Clipboard.SetDataObject(dataGridView.GetClipboardContent());
            }
        }

        /// <summary>
        /// Pastes clipboard text into a grid that must be bound to a DataTable. Text is split into
        /// rows on '\n' and into fields on '\t'. Text ending in a newline therefore yields N data
        /// rows plus an empty last element, which is why rows.Length - 1 serves as the row count
        /// below.
        /// </summary>
        public static void TablePaste(DataGridView dataGridView)
        {
            if (dataGridView.CurrentCell == null) { return; };
            int l_Select_count = dataGridView.SelectedCells.Count, l_Select_col;
            int CurRows = dataGridView.CurrentCell.RowIndex, CurCol = dataGridView.CurrentCell.ColumnIndex, Row;

            DataTable dt = (DataTable)dataGridView.DataSource;
            IDataObject dataObj = Clipboard.GetDataObject();
            if (dataObj == null || dataObj.GetDataPresent(DataFormats.Text) == false) { return; };
            string pasteString = (string)dataObj.GetData(typeof(string));
            string[] rows = pasteString.Split('\n');
            DataRow dr; int j;
            try
            {
                if (l_Select_count < 1) { return; };
                // Column sorting is disabled for the length of the paste; both the normal end and
                // the catch set it back to Automatic.
                for (j = 0; j < dataGridView.ColumnCount; j++)
                {
                    dataGridView.Columns[j].SortMode = DataGridViewColumnSortMode.NotSortable;
                }
                l_Select_col = dataGridView.SelectedCells[0].ColumnIndex;
                // The first case needs a first row with exactly one field per grid column and a
                // first field that reads as the integer 0. A first field that is not an integer
                // makes Convert throw, and the outer catch then ends the paste with nothing
                // written.
                if ((rows[0].Split('\t').Length == dataGridView.Columns.Count) && (Convert.ToInt32(rows[0].Split('\t')[0]) == 0))
                {
                    //第一种情况 得到的串rows数据(行数大于1条)。标准的Excel数据应该是首列为行标签，表头为列标签
                    //需要删除后的数据覆盖 没有增加表头
                    if (l_Select_count == 1 || l_Select_count % (rows.Length - 1) == 0)
                    { //N条复制数据，复制到的空间为n*rows.length-1,行标签为粘贴列+复制的第一列
                        // Each clipboard row becomes a new DataRow appended at the end of the
                        // table, whatever cell is current. An empty final element stops the loop
                        // before an empty row is added.
                        for (Row = 0; Row <= rows.Length - 2; Row++)
                        { //依次扫描所有的待粘贴字符串
                            dr = dt.NewRow();
                            string[] cells = rows[Row].Split('\t');
                            if (Row == rows.Length - 2 && rows[Row] == "") break;
                            for (j = 0; j < dataGridView.Columns.Count; j++)
                            {
                                // A missing field or a value the column rejects throws here. The
                                // catch stops filling this row and leaves its later columns at
                                // their defaults, but the row is still added.
                                try
                                {
                                    //添加表格信息
                                    dr[j] = cells[j];
                                }
                                catch { break; };
                            }
                            dt.Rows.Add(dr);
                        }
                    }
                    else
                    { //粘贴为n*(rows.length-1)
                        // Here the clipboard rows overwrite grid rows starting at the current row.
                        // For current row 5 and 3 data rows, grid rows 5 to 7 are written. Any of
                        // those past the grid's end are appended to the table instead.
                        for (Row = CurRows; Row < CurRows + (rows.Length - 1); Row++)
                        {
                            string[] cells = rows[Row - CurRows].Split('\t');
                            if (Row < dataGridView.Rows.Count)
                            {
                                for (j = 0; j < dataGridView.Columns.Count; j++)
                                {
                                    try { dataGridView.Rows[Row].Cells[j].Value = cells[j]; }
                                    catch { break; };
                                }
                            }
                            else
                            {
                                dr = dt.NewRow();
                                for (j = 0; j < dataGridView.Columns.Count; j++)
                                {
                                    try
                                    {
                                        //添加表格信息
                                        dr[j] = cells[j];
                                    }
                                    catch { break; };
                                }
                                dt.Rows.Add(dr);
                            }
                        }
                    }
                }
                else
                { //第二种情况 得到的串rows数据(行数等于1条)
                    // In the second case only the first clipboard row is used; any rows after it
                    // are ignored.
                    string[] cells = rows[0].Split('\t');
                    // With a single selected cell, the fields go across the current row from the
                    // current column. A field that would land past the last column throws, and the
                    // catch ends the row.
                    if (l_Select_count == 1)
                    {
                        for (j = 0; j < cells.Length; j++)
                        {
                            if (j < dataGridView.Columns.Count)
                            {
                                try { dataGridView.Rows[CurRows].Cells[CurCol + j].Value = cells[j]; }
                                catch { break; };
                            }
                        }
                    }
                    else if (l_Select_count >= cells.Length && l_Select_count % cells.Length == 0)
                    {
                        // The selection holds a whole number of field groups. The row of every
                        // cells.Length-th selected cell receives the fields, starting at the
                        // column of the first selected cell. With 2 fields and 6 selected cells,
                        // Row takes 0, 2 and 4, so the rows of those three cells are written.
                        for (Row = 0; Row < l_Select_count; Row += cells.Length)
                        {
                            for (j = 0; j < cells.Length; j++)
                            {
                                if (j < dataGridView.Columns.Count)
                                {
                                    try
                                    {
                                        dataGridView.Rows[dataGridView.SelectedCells[Row].RowIndex].Cells[l_Select_col + j].Value = cells[j];
                                    }
                                    catch { break; };
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other selection count renames table columns from the current column
                        // onward to the field texts. A name already in use, or an index past the
                        // last column, throws into the outer catch. Columns renamed before that
                        // keep their new names.
                        for (j = 0; j < cells.Length; j++)
                        {
                            dt.Columns[CurCol + j].ColumnName = cells[j];
                        }
                    }
                }
                for (j = 0; j < dataGridView.ColumnCount; j++)
                {
                    dataGridView.Columns[j].SortMode = DataGridViewColumnSortMode.Automatic;
                }
            }
            catch
            {
                // Any exception escaping the branches above lands here. Sorting is restored, and
                // rows, cells or names already written stay as they are.
                for (j = 0; j < dataGridView.ColumnCount; j++)
                {
                    dataGridView.Columns[j].SortMode = DataGridViewColumnSortMode.Automatic;
                }
                return;
            }
        }
    }
}
