using System;
using System.Data;
using System.Windows.Forms;

namespace Eplan.QuariLio.PelveDor.Example
{
    /// <summary>
    /// One form that wires the library's controls as a program using it would.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form { Text = "Eplan.QuariLio.PelveDor example", Width = 900, Height = 600 };

            // Right click the grid for Copy, Paste, InsertRow, DeleteRow, ImportXML and ExportXML.
            DataTable items = new DataTable("Item");
            items.Columns.Add("Key");
            items.Columns.Add("Value");
            items.Rows.Add("K1", "first");
            items.Rows.Add("K2", "second");
            // ImportXML reads into the DataSet that holds the bound table.
            new DataSet().Tables.Add(items);
            DataGridView itemGrid = new DataGridView { Dock = DockStyle.Fill, DataSource = items };
            new PopupTableMenu(itemGrid);

            // Double click a part to put it into the text box.
            TreeView partTree = new TreeView { Dock = DockStyle.Left, Width = 320 };
            TextBox partBox = new TextBox { Dock = DockStyle.Top };

            // Click a cell for the list of functions and for the file button. Both pop up at the cell's
            // place counted from the grid's parent, so this grid sits at the form's top left corner.
            DataGridView terminalGrid = new DataGridView { Dock = DockStyle.Top, Height = 120, AllowUserToAddRows = false };
            terminalGrid.Columns.Add(new DataGridViewComboBoxColumn { Name = "Function", Width = 150 });
            terminalGrid.Columns.Add("File", "File");
            terminalGrid.Rows.Add(3);

            Button askButton = new Button { Dock = DockStyle.Bottom, Text = "Ask for a name" };
            askButton.Click += (sender, e) => MessageBox.Show(CustomControl.InputBox("Name", "Ask", "") ?? "(cancelled)");

            form.Controls.Add(itemGrid);
            form.Controls.Add(partBox);
            form.Controls.Add(partTree);
            form.Controls.Add(askButton);
            form.Controls.Add(terminalGrid);

            new EPartsLibrary { TreeView = partTree, TextBox = partBox }.AddToTree();
            new PopListBox(terminalGrid).AddListBox(new EFuncDefLibrary().FunctionList.ToArray(), "");
            form.Shown += (sender, e) =>
            {
                terminalGrid.CurrentCell = terminalGrid[1, 0];
                new PopSelectFile(terminalGrid).AddButtonAndDialog("...", "All files (*.*)|*.*");
            };
            Application.Run(form);
        }
    }
}
