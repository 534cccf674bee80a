/*
 * Attaches a right-click menu to a DataGridView for copy, paste, row insert, row delete, and XML
 * import and export. The constructor builds the menu, wires each item to its handler and sets the
 * grid to multi-cell selection with user row adding and deleting turned off. Copy and paste are
 * handed to CustomControl. Insert, delete and import raise TableRowsChanged afterwards with this
 * menu as the argument. The Allow properties only show or hide the matching menu item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Xml;
namespace Eplan.QuariLio.PelveDor
{
    /// <summary>
    /// Raised by a PopupTableMenu after it changed its grid's rows; the argument is that menu.
    /// </summary>
    public delegate void RowCountChangedEvenHandle(PopupTableMenu sender);

    public partial class PopupTableMenu
    {
        /// <summary>
        /// 接收右键菜单事件目标控件Table DataGridView
        /// </summary>
        private DataGridView _table;
        /// <summary>
        /// DataGridView右键菜单
        /// </summary>
        private ContextMenuStrip _tableMenu;
        private ToolStripMenuItem _menuItemCopy;
        private ToolStripMenuItem _menuItemPaste;
        private ToolStripMenuItem _menuItemInsertRow;
        private ToolStripMenuItem _menuItemDeleteRow;
        private ToolStripMenuItem _menuItemImportXml;
        private ToolStripMenuItem _menuItemExportXml;
        /// <summary>
        /// Backing delegate for TableRowsChanged. It is null while no handler is attached, which is
        /// why each raise checks it first.
        /// </summary>
        private RowCountChangedEvenHandle TableRowsChangedEvent;
        /// <summary>
        /// The setter only swaps the grid the handlers act on; the menu and grid settings made in
        /// the constructor stay with the first grid.
        /// </summary>
        public DataGridView Table { get { return _table; } set { _table = value; } }
        /// <summary>
        /// Write-only switches, each setting the Visible of its item; every item starts visible.
        /// </summary>
        public bool AllowCopy { set { _menuItemCopy.Visible = value; } }
        public bool AllowPaste { set { _menuItemPaste.Visible = value; } }
        public bool AllowInsertRow { set { _menuItemInsertRow.Visible = value; } }
        public bool AllowDeleteRow { set { _menuItemDeleteRow.Visible = value; } }
        public bool AllowImportXML { set { _menuItemImportXml.Visible = value; } }
        public bool AllowExportXML { set { _menuItemExportXml.Visible = value; } }

        /// <summary>
        /// The explicit accessors forward to the private delegate, so only this class can raise the
        /// event.
        /// </summary>
        public event RowCountChangedEvenHandle TableRowsChanged
        {
            add { this.TableRowsChangedEvent += value; }
            remove { this.TableRowsChangedEvent -= value; }
        }

        public PopupTableMenu(System.Windows.Forms.DataGridView SelDataGridView)
        {
            //右键菜单的实列化，项目的添加
            this._table = SelDataGridView;
            this._menuItemCopy = new ToolStripMenuItem("Copy");
            this._menuItemPaste = new ToolStripMenuItem("Paste");
            this._menuItemInsertRow = new ToolStripMenuItem("InsertRow");
            this._menuItemDeleteRow = new ToolStripMenuItem("DeleteRow");
            this._menuItemImportXml = new ToolStripMenuItem("ImportXML");
            this._menuItemExportXml = new ToolStripMenuItem("ExportXML");

            this._tableMenu = new ContextMenuStrip();
            this._tableMenu.Items.Add(this._menuItemCopy);
            this._tableMenu.Items.Add(this._menuItemPaste);
            this._tableMenu.Items.Add(this._menuItemInsertRow);
            this._tableMenu.Items.Add(this._menuItemDeleteRow);
            this._tableMenu.Items.Add(this._menuItemImportXml);
            _tableMenu.Items.Add(this._menuItemExportXml);
            this._menuItemCopy.Click += new System.EventHandler(this.MenuCopy_Click);
            this._menuItemPaste.Click += new System.EventHandler(this.MenuPaste_Click);
            this._menuItemInsertRow.Click += new System.EventHandler(this.MenuInsertRow_Click);
            this._menuItemDeleteRow.Click += new System.EventHandler(this.MenuDeleteRow_Click);
            this._menuItemImportXml.Click += new System.EventHandler(this.MenuImportXML_Click);
            this._menuItemExportXml.Click += new System.EventHandler(this.MenuExportXML_Click);

            // The grid takes this menu as its context menu. Multi-cell selection gives copy, paste
            // and delete their targets, and users cannot add or delete rows except through these
            // handlers.
            SelDataGridView.ContextMenuStrip = this._tableMenu;
            SelDataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
            SelDataGridView.MultiSelect = true;
            SelDataGridView.AllowUserToAddRows = false;
            SelDataGridView.AllowUserToDeleteRows = false;
            SelDataGridView.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            SelDataGridView.EnableHeadersVisualStyles = false;
            SelDataGridView.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
        }

        public void MenuCopy_Click(object sender, EventArgs e)
        {
            CustomControl.TableCopy(this._table);
        }

        public void MenuPaste_Click(object sender, EventArgs e)
        {
            CustomControl.TablePaste(this._table);
        }

        public void MenuInsertRow_Click(object sender, EventArgs e)
        {
            // A current cell is required: this line reads CurrentCell and CurrentRow and throws
            // when there is none. The empty row is inserted at the current row's index, pushing
            // that row down by one.
            this._table.CurrentCell = this._table[this._table.CurrentCell.ColumnIndex, this._table.CurrentRow.Index];
            int rowIndex = this._table.CurrentCell.RowIndex;
            // A grid bound to a DataTable takes the new row through the table.
            DataTable dt = this._table.DataSource as DataTable;
            if (dt != null) dt.Rows.InsertAt(dt.NewRow(), rowIndex);
            else this._table.Rows.Insert(rowIndex);
            if (this.TableRowsChangedEvent != null) this.TableRowsChangedEvent(this);
        }

        /// <summary>
        /// Removes the row of the last selected cell until no cell stays selected. A removed row's
        /// cells leave SelectedCells, so a row with several selected cells is removed once. The
        /// event is raised even when nothing was selected.
        /// </summary>
        public void MenuDeleteRow_Click(object sender, EventArgs e)
        {
            while (this._table.SelectedCells.Count > 0) this._table.Rows.Remove(this._table.SelectedCells[this._table.SelectedCells.Count - 1].OwningRow);
            if (this.TableRowsChangedEvent != null) this.TableRowsChangedEvent(this);
        }

        public void MenuImportXML_Click(object sender, EventArgs e)
        {
            OpenFileDialog od = new OpenFileDialog();
            od.Filter = "XML (*.xml)|*.xml";
            if (od.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            // Import requires DataSource to be a DataSet, or a table of one as after an import.
            // After reading, the grid is rebound to that set's first table.
            DataSet ds = this._table.DataSource as DataSet ?? ((DataTable)this._table.DataSource).DataSet;
            // DTDs are refused, raising XmlException if the file has one, and with no resolver set
            // no external resources are fetched during the read.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(od.FileName, settings))
            {
                // ReadXml loads into ds as it stands; nothing here empties ds first.
                ds.ReadXml(reader);
            }
            // Binding to the set's first table is what lets a later import reach ds again through
            // that table's DataSet.
            this._table.DataSource = ds.Tables[0];
            if (this.TableRowsChangedEvent != null) this.TableRowsChangedEvent(this);
        }

        public void MenuExportXML_Click(object sender, EventArgs e)
        {
            SaveFileDialog sd = new SaveFileDialog();
            sd.Filter = "XML (*.xml)|*.xml";
            if (sd.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            // Writes whichever of DataSet or DataTable is bound; any other DataSource fails the
            // cast.
            if (this._table.DataSource is DataSet) ((DataSet)this._table.DataSource).WriteXml(sd.FileName);
            else ((DataTable)this._table.DataSource).WriteXml(sd.FileName);
        }
    }
}
