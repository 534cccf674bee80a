/*
 * Builds a two-level WinForms tree of parts grouped by region. An XmlHelper supplies the region
 * names, which become top-level nodes. Each number from 1 to 1000 is then used as an "snr" filter
 * on the "NODES/EP2.6" entries, and each matching part is hung under its region's node. TreeView
 * and TextBox must be set before AddToTree, which also wires the mouse handlers. A single click
 * selects the node under the cursor; a double click also copies that node's text into the TextBox
 * and opens a one-item context menu.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Eplan.QuariLio.PelveDor.Assets;
using Eplan.QuariLio.PelveDor.Utilities;
using Eplan.QuariLio.PelveDor;
using Eplan.EplApi.DataModel;

namespace Eplan.QuariLio.PelveDor
{
    public class EPartsLibrary
    {
        XmlHelper helper;
        TextBox textBox;
        TreeView treeView;

        public TextBox TextBox
        {
            get
            {
                return textBox;
            }
            set
            {
                textBox = value;
            }
        }

        public TreeView TreeView
        {
            get
            {
                return treeView;
            }
            set
            {
                treeView = value;
            }
        }
        
        public EPartsLibrary()
        {
        }
        
        private void OnMouseClick(object sender, MouseEventArgs mea)
        {
            // When the click misses every node, GetNodeAt returns null and the selection is
            // cleared.
            TreeView.SelectedNode = TreeView.GetNodeAt(mea.X,mea.Y);
        }

        private void PutSelectedNodeIntoTextBox(object sender, EventArgs ea)
        {
            // A miss in OnMouseClick or OnTreeViewMouse can leave no selected node, so the copy is
            // skipped then.
            if (TreeView.SelectedNode != null)
            {
                this.TextBox.Text = TreeView.SelectedNode.Text;
            }
        }
        
        private void OnTreeViewMouse(object sender, EventArgs ea)
        {
            // The handler receives plain EventArgs with no coordinates, so the screen cursor
            // position is converted to tree client coordinates.
            TreeView.SelectedNode = TreeView.GetNodeAt(TreeView.PointToClient(Control.MousePosition));
            PutSelectedNodeIntoTextBox(this, EventArgs.Empty);            
            
            // A new menu is built on every double click, and its item runs the same copy again.
            ContextMenu contextMenu = new ContextMenu();

            MenuItem menuItem1 = new MenuItem();
            menuItem1.Text = "&Generate script";
            menuItem1.Click += new EventHandler(PutSelectedNodeIntoTextBox);
            menuItem1.Enabled = true;
            contextMenu.MenuItems.Add(menuItem1);

            contextMenu.Show(treeView, treeView.PointToClient(Control.MousePosition));
        }

        public void AddToTree()
        {
            this.TreeView.MouseClick += this.OnMouseClick;
            this.TreeView.MouseDoubleClick += this.OnTreeViewMouse;

            this.helper = new XmlHelper();
            List<string> regionValue = helper.GetRegionValues();
            foreach (string value in regionValue)
            {
                // The region is both the key and the text, so Nodes.Find can locate the node by
                // region name below.
                TreeView.Nodes.Add(value, value);
            }
            
            // Parts whose snr falls outside 1 to 1000 are never queried and so never appear.
            for (int i = 1; i <= 1000; i++)
            {
                string[] itemKey = new string[] { "snr" };
                string[] itemValue = new string[] { i.ToString() };
                var xmlSelectFunction = this.helper.GetXmlSelectFunction("NODES/EP2.6", "node", itemKey, itemValue);
                var eParts = xmlSelectFunction();
                foreach (var ePart in eParts)
                {
                    // Find with false searches only top-level nodes; a part whose region matches
                    // no node is dropped, and with duplicate keys the first node wins.
                    TreeNode[] treeNodes = this.TreeView.Nodes.Find(ePart.region, false);
                    if (treeNodes.Length > 0)
                    {
                        // The child's key is the snr and its text is the category, e.g. snr 7 with
                        // cat "Pump" becomes node "7" showing "Pump".
                        treeNodes[0].Nodes.Add(i.ToString(), ePart.cat);
                    }
                }
            }
        }
    }
}
