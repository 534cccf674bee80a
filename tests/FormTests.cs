/*
 * Tests that drive the library's WinForms controls on live forms. A Windows Forms timer answers
 * the modal dialogs: InputBox and the file dialogs behind the grid menu and the file button.
 * Reflection raises mouse events through each control's protected On methods. The clipboard
 * carries the copy and paste text. GridOnForm shows a form holding the grid before any assertion,
 * and each test closes the forms it opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Eplan.QuariLio.PelveDor.Tests
{
    public class FormTests
    {
        /// <summary>
        /// Answers the next modal dialog from a timer while it shows.
        /// </summary>
        static void AnswerDialog(Action<Form> answer)
        {
            // This is the Windows Forms timer, so Tick runs on the UI thread inside the dialog's
            // own message loop. It must be started before the call that shows the dialog, because
            // that call blocks until the dialog closes.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Ticks before the dialog appears find no modal form and just wait 100 ms for the
                // next tick. LastOrDefault takes the most recently opened modal form.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal);
                if (dialog == null) return;
                // Stopping first means one answer is given once, to one dialog, and never to a
                // dialog opened later.
                timer.Stop();
                answer(dialog);
            };
            timer.Start();
        }

        static IEnumerable<Control> Descendants(Control control)
        {
            // Flattens the control tree depth first, parent before children, because a file
            // dialog's name box and buttons can sit inside nested panels.
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        /// <summary>
        /// Types a path into a file dialog's name box and presses its Open or Save button.
        /// </summary>
        static void AnswerFileDialog(string path)
        {
            AnswerDialog(dialog =>
            {
                // The first editable drop-down combo box is taken as the file name box. This works
                // only where the dialog is a Form listed in Application.OpenForms, with ordinary
                // child controls.
                Descendants(dialog).OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Descendants(dialog).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            });
        }

        /// <summary>
        /// Raises a control's event as its own mouse handling does, through its protected On method.
        /// </summary>
        static void Raise(Control control, string onEvent, EventArgs e)
        {
            // GetMethod with NonPublic and Instance also finds the protected methods inherited
            // from Control, such as OnMouseClick.
            control.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Showing the form gives the grid a handle and a place on screen, so bound rows, current
        /// cells and cell display rectangles exist for the tests.
        /// </summary>
        static DataGridView GridOnForm(object dataSource)
        {
            Form form = new Form();
            DataGridView grid = new DataGridView { Dock = DockStyle.Fill };
            form.Controls.Add(grid);
            grid.DataSource = dataSource;
            form.Show();
            return grid;
        }

        /// <summary>
        /// Each key gives one row of Key and Value; for example K2 gives K2 and K2-value. The table
        /// name Item is also what the XML export and import match on.
        /// </summary>
        static DataTable Table(params string[] keys)
        {
            DataTable table = new DataTable("Item");
            table.Columns.Add("Key");
            table.Columns.Add("Value");
            foreach (string key in keys) table.Rows.Add(key, key + "-value");
            return table;
        }

        [Fact]
        public void InputBoxReturnsTextOnOkAndNullOnCancel()
        {
            // The answer is queued before InputBox opens. Single requires exactly one text box and
            // one OK button among the dialog's direct controls.
            AnswerDialog(dialog =>
            {
                dialog.Controls.OfType<TextBox>().Single().Text = "typed";
                dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });
            Assert.Equal("typed", CustomControl.InputBox("Name", "Ask", "default"));
            AnswerDialog(dialog => dialog.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick());
            // Cancel gives null even though a default text was passed.
            Assert.Null(CustomControl.InputBox("Name", "Ask", "default"));
        }

        [Fact]
        public void ExistControlMatchesColumnZeroExactly()
        {
            // The grid is never shown. ExistControl matches column 0 only, and case-sensitively:
            // K2-value sits in column 1, and k2 differs in case.
            DataGridView grid = new DataGridView { DataSource = Table("K1", "K2") };
            Assert.True(CustomControl.ExistControl(grid, "K2"));
            Assert.False(CustomControl.ExistControl(grid, "K2-value"));
            Assert.False(CustomControl.ExistControl(grid, "k2"));
        }

        [Fact]
        public void AddTreeNodeAddsEveryValueAsChildOfTheFirst()
        {
            TreeView tree = new TreeView();
            // Index 0 with the values " A " and "B" gives one top node, A, trimmed, which also
            // holds A and B as children.
            CustomControl.AddTreeNode(tree.Nodes, 0, new[] { " A ", "B" });
            TreeNode node = tree.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("A", node.Text);
            Assert.Equal(new[] { "A", "B" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void MenuInsertsAndDeletesRows()
        {
            DataGridView grid = GridOnForm(null);
            grid.Columns.Add("Key", "Key");
            grid.Rows.Add("first");
            grid.Rows.Add("second");
            PopupTableMenu menu = new PopupTableMenu(grid);
            List<PopupTableMenu> raised = new List<PopupTableMenu>();
            menu.TableRowsChanged += sender => raised.Add(sender);
            grid.CurrentCell = grid[0, 1];
            // The new empty row goes in at the current row 1, pushing second down.
            menu.MenuInsertRow_Click(null, EventArgs.Empty);
            Assert.Equal(new object[] { "first", null, "second" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
            grid.ClearSelection();
            grid[0, 0].Selected = true;
            // Only cell 0,0 is selected, so its row, the inserted null row's neighbour first, is
            // removed.
            menu.MenuDeleteRow_Click(null, EventArgs.Empty);
            Assert.Equal(new object[] { null, "second" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
            // Each change raises TableRowsChanged once, with the menu as sender.
            Assert.Equal(new[] { menu, menu }, raised);
            menu.AllowInsertRow = false;
            // The menu sits on grid.ContextMenuStrip. Only the third of its six items becomes
            // unavailable.
            Assert.Equal(new[] { true, true, false, true, true, true }, grid.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(item => item.Available));
            grid.FindForm().Close();
            grid = GridOnForm(Table("K1", "K2"));
            grid.CurrentCell = grid[0, 1];
            new PopupTableMenu(grid).MenuInsertRow_Click(null, EventArgs.Empty);
            // On a bound grid the row is inserted into the DataTable itself, at position 1, and
            // its empty cell holds DBNull.Value rather than null.
            Assert.Equal(new object[] { "K1", DBNull.Value, "K2" }, ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => r["Key"]));
            grid.FindForm().Close();
        }

        [Fact]
        public void MenuExportsAndImportsXml()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            DataGridView grid = GridOnForm(Table("K1", "K2"));
            PopupTableMenu menu = new PopupTableMenu(grid);
            AnswerFileDialog(file);
            // Export of a grid bound straight to a DataTable writes K1 and K2.
            menu.MenuExportXML_Click(null, EventArgs.Empty);
            DataSet set = new DataSet();
            set.Tables.Add(Table("K0"));
            // The set already holds an Item table with K0, so the imported rows merge into it.
            grid.DataSource = set;
            AnswerFileDialog(file);
            menu.MenuImportXML_Click(null, EventArgs.Empty);
            // After import the grid is bound to the set's Item table: K0, then the file's K1 and
            // K2.
            Assert.Equal(new object[] { "K0", "K1", "K2" }, ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => r["Key"]));
            AnswerFileDialog(file);
            menu.MenuImportXML_Click(null, EventArgs.Empty);
            // A second import appends the same rows again; duplicates are kept, giving five rows.
            Assert.Equal(new object[] { "K0", "K1", "K2", "K1", "K2" }, ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => r["Key"]));
            string fromSet = file + ".set.xml";
            grid.DataSource = set;
            AnswerFileDialog(fromSet);
            // Exporting from a grid bound to the whole set writes all five rows of its Item table.
            menu.MenuExportXML_Click(null, EventArgs.Empty);
            DataSet written = new DataSet();
            written.ReadXml(fromSet);
            Assert.Equal(5, written.Tables["Item"].Rows.Count);
            grid.FindForm().Close();
            File.Delete(file);
            File.Delete(fromSet);
        }

        [Fact]
        public void CopyPutsSelectedCellsWithHeaderOnClipboard()
        {
            DataGridView grid = GridOnForm(Table("K1", "K2"));
            grid.ClearSelection();
            grid[1, 1].Selected = true;
            // Only cell Value of row 1 is selected.
            CustomControl.TableCopy(grid);
            string text = Clipboard.GetText();
            Assert.Contains("Value", text);
            Assert.Contains("K2-value", text);
            // The clipboard holds the column header and the selected cell, and no unselected cell.
            Assert.DoesNotContain("K1", text);
            grid.FindForm().Close();
        }

        [Fact]
        public void PasteAppendsWholeRowsOrWritesOneLineRightward()
        {
            DataGridView grid = GridOnForm(Table("K1"));
            DataTable table = (DataTable)grid.DataSource;
            grid.CurrentCell = grid[0, 0];
            Clipboard.SetText("0\tA\r\n1\tB\r\n");
            // Two lines are appended as two new rows, leaving row K1 untouched.
            CustomControl.TablePaste(grid);
            Assert.Equal(new object[] { "K1", "0", "1" }, table.Rows.Cast<DataRow>().Select(r => r["Key"]));
            // The text keeps its \r, so the last field of each line is B\r and not B. The empty
            // text after the final line break adds no row.
            Assert.Equal("B\r", table.Rows[2]["Value"]);
            grid.CurrentCell = grid[0, 0];
            Clipboard.SetText("P\tQ\tR");
            CustomControl.TablePaste(grid);
            // A single line is written rightward from the current cell. R falls past the last
            // column and is dropped; no column is added.
            Assert.Equal(new object[] { "P", "Q" }, new[] { grid[0, 0].Value, grid[1, 0].Value });
            Assert.Equal(new[] { "Key", "Value" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            grid.ClearSelection();
            grid[0, 0].Selected = grid[1, 0].Selected = true;
            Clipboard.SetText("0\tC\r\n");
            CustomControl.TablePaste(grid);
            // With both cells of row 0 selected, the one line of text is appended as a fourth row,
            // and row 0 keeps P.
            Assert.Equal(new object[] { "P", "0", "1", "0" }, table.Rows.Cast<DataRow>().Select(r => r["Key"]));
            grid.CurrentCell = grid[0, 0];
            grid[0, 1].Selected = true;
            Clipboard.SetText("X");
            CustomControl.TablePaste(grid);
            // A single value goes into every selected cell, here column 0 of rows 0 and 1.
            Assert.Equal(new object[] { "X", "X", "1", "0" }, table.Rows.Cast<DataRow>().Select(r => r["Key"]));
            grid.CurrentCell = grid[0, 2];
            grid.ClearSelection();
            grid[0, 2].Selected = grid[1, 2].Selected = grid[0, 3].Selected = true;
            Clipboard.SetText("0\tD\r\n1\tE\r\n");
            CustomControl.TablePaste(grid);
            // With these three cells selected, the two lines are written over rows 2 and 3 rather
            // than appended. The row count stays 4, and the values become D\r and E\r.
            Assert.Equal(new object[] { "Q", "A\r", "D\r", "E\r" }, table.Rows.Cast<DataRow>().Select(r => r["Value"]));
            grid.FindForm().Close();
        }

        [Fact]
        public void PartsLibraryShowsRegionsAndPutsDoubleClickedPartIntoTextBox()
        {
            Form form = new Form();
            TreeView tree = new TreeView { Dock = DockStyle.Fill };
            TextBox box = new TextBox { Dock = DockStyle.Top };
            form.Controls.Add(tree);
            form.Controls.Add(box);
            form.Show();
            // The expected region texts, node names and part text come from the parts library file
            // that AddToTree reads.
            new EPartsLibrary { TreeView = tree, TextBox = box }.AddToTree();
            Assert.Equal(new[] { "Terminals", "Relays", "Circuit breakers" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Children are told apart by Name, not by Text.
            Assert.Equal(new[] { "3", "4" }, tree.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Name));
            tree.ExpandAll();
            TreeNode part = tree.Nodes[1].Nodes[1];
            Point point = new Point(part.Bounds.X + 2, part.Bounds.Y + 2);
            // Raising the click only through OnMouseClick still selects the node at that point.
            Raise(tree, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            Assert.Same(part, tree.SelectedNode);
            // The selection is cleared and the real cursor is moved onto the event's point before
            // the double click is raised.
            tree.SelectedNode = null;
            Cursor.Position = tree.PointToScreen(point);
            // The double click shows a context menu; Mono's menu loop runs the queued call that closes it.
            tree.BeginInvoke(new Action(() =>
            {
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                // Ending the menu's tracking from the queued call lets the menu loop started by
                // the double click return, so the assertion below can run.
                object tracker = typeof(Control).GetProperty("ActiveTracker", flags).GetValue(form);
                tracker.GetType().GetMethod("Deactivate", flags).Invoke(tracker, null);
            }));
            Raise(tree, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, point.X, point.Y, 0));
            Assert.Equal("Relay socket", box.Text);
            form.Close();
        }

        [Fact]
        public void SelectFileButtonPutsChosenPathIntoCell()
        {
            string file = Path.GetTempFileName();
            DataGridView grid = GridOnForm(null);
            grid.Columns.Add("File", "File");
            grid.Rows.Add("");
            grid.Rows.Add("");
            grid.CurrentCell = grid[0, 0];
            // The button and dialog are attached while the current cell is row 0, yet the click
            // below lands on row 1.
            new PopSelectFile(grid).AddButtonAndDialog("...", "All files (*.*)|*.*");
            grid.CurrentCell = grid[0, 1];
            Raise(grid, "OnCellMouseClick", new DataGridViewCellMouseEventArgs(0, 1, 2, 2, new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0)));
            Button button = grid.Controls.OfType<Button>().Single();
            // The button's top, less the grid's own top, equals the clicked cell's top.
            Assert.Equal(grid.GetCellDisplayRectangle(0, 1, false).Y, button.Top - grid.Top);
            AnswerFileDialog(file);
            button.PerformClick();
            // The path chosen in the dialog lands in the clicked cell.
            Assert.Equal(file, grid[0, 1].Value);
            grid.FindForm().Close();
            grid = GridOnForm(null);
            grid.Columns.Add("File", "File");
            // Attaching before any row or current cell exists still places the button once a row
            // is added and clicked.
            new PopSelectFile(grid).AddButtonAndDialog("...", "All files (*.*)|*.*");
            grid.Rows.Add("");
            grid.CurrentCell = grid[0, 0];
            Raise(grid, "OnCellMouseClick", new DataGridViewCellMouseEventArgs(0, 0, 2, 2, new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0)));
            Assert.Equal(grid.GetCellDisplayRectangle(0, 0, false).Y, grid.Controls.OfType<Button>().Single().Top - grid.Top);
            grid.FindForm().Close();
            File.Delete(file);
        }

        [Fact]
        public void ListBoxPutsClickedItemIntoComboCell()
        {
            DataGridView grid = GridOnForm(null);
            grid.Columns.Add(new DataGridViewComboBoxColumn { Name = "Function" });
            grid.Rows.Add();
            grid.Rows.Add();
            // The list and its items are attached before any cell is clicked.
            new PopListBox(grid).AddListBox(new object[] { "Power", "Signal" }, "Power");
            grid.CurrentCell = grid[0, 1];
            Raise(grid, "OnCellMouseClick", new DataGridViewCellMouseEventArgs(0, 1, 2, 2, new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0)));
            ListBox list = grid.Controls.OfType<ListBox>().Single();
            // A click on row 1 of the combo column shows the list.
            Assert.True(list.Visible);
            list.SelectedIndex = 1;
            Raise(list, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
            Assert.Equal("Signal", grid[0, 1].Value);
            // Clicking item 1 writes Signal into the clicked cell and hides the list.
            Assert.False(list.Visible);
            grid.FindForm().Close();
        }
    }
}
