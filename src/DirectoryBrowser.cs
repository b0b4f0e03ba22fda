/*
 * A directory picker dialog: the constructor builds a tree of the folders under the root of the
 * drive that holds the Programs folder, recursing through PopulateTree. Selecting a node writes
 * its path into a label, and that label text is what SelectedDirectory returns. Setting
 * SelectedDirectory searches the tree with FindNode and selects only a node that already exists.
 * OK and Cancel set DialogResult and close the form, so a caller reads SelectedDirectory after the
 * dialog returns OK.
 */
namespace SpeedOMeter
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.IO;

    /// <summary>
    /// Create a tree structure of all the directories of the Windows Mobile devivce.
    /// Select a directory to save pictures.
    /// </summary>
    public class DirectoryBrowser : System.Windows.Forms.Form
    {
        private IContainer components;
        private MainMenu mainMenu;
        private TreeView DirectoryTreeView;
        private Label lblCurrentSelection;
        private Label lblSelectedDirectoryMsg;
        private MenuItem menuOK;
        private MenuItem menuCancel;
        private string substringDirectory;
        private ImageList directoryImages;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectoryBrowser));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuOK = new System.Windows.Forms.MenuItem();
            this.menuCancel = new System.Windows.Forms.MenuItem();
            this.DirectoryTreeView = new System.Windows.Forms.TreeView();
            this.lblCurrentSelection = new System.Windows.Forms.Label();
            this.lblSelectedDirectoryMsg = new System.Windows.Forms.Label();
            this.directoryImages = new System.Windows.Forms.ImageList();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuOK);
            this.mainMenu.MenuItems.Add(this.menuCancel);
            // 
            // menuOK
            // 
            this.menuOK.Text = "OK";
            this.menuOK.Click += new System.EventHandler(this.menuOK_Click);
            // 
            // menuCancel
            // 
            this.menuCancel.Text = "Cancel";
            this.menuCancel.Click += new System.EventHandler(this.menuCancel_Click);
            // 
            // DirectoryTreeView
            // 
            this.DirectoryTreeView.Location = new System.Drawing.Point(0, 3);
            this.DirectoryTreeView.Name = "DirectoryTreeView";
            this.DirectoryTreeView.Size = new System.Drawing.Size(240, 209);
            this.DirectoryTreeView.TabIndex = 0;
            this.DirectoryTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.DirectoryView_AfterSelect);
            // 
            // lblCurrentSelection
            // 
            this.lblCurrentSelection.Location = new System.Drawing.Point(3, 237);
            this.lblCurrentSelection.Name = "lblCurrentSelection";
            this.lblCurrentSelection.Size = new System.Drawing.Size(233, 20);
            // 
            // lblSelectedDirectoryMsg
            // 
            this.lblSelectedDirectoryMsg.Location = new System.Drawing.Point(4, 214);
            this.lblSelectedDirectoryMsg.Name = "lblSelectedDirectoryMsg";
            this.lblSelectedDirectoryMsg.Size = new System.Drawing.Size(133, 20);
            this.lblSelectedDirectoryMsg.Text = "Selected Directory";
            // 
            // directoryImages
            // 
            this.directoryImages.ImageSize = new System.Drawing.Size(12, 12);
            this.directoryImages.Images.Clear();
            this.directoryImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.directoryImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            // 
            // DirectoryBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lblSelectedDirectoryMsg);
            this.Controls.Add(this.lblCurrentSelection);
            this.Controls.Add(this.DirectoryTreeView);
            this.Menu = this.mainMenu;
            this.Name = "DirectoryBrowser";
            this.Text = "Save pictures where?";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Constructor
        /// Collect the path of each directory on the device
        /// </summary>
        public DirectoryBrowser()
        {
            InitializeComponent();
            // get path to Programs folder
            string appFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs);
            // and get its root folder
            string rootFolder = System.IO.Directory.GetDirectoryRoot(appFolder);
            // add node with root folder to the tree view
            TreeNode rootNode=DirectoryTreeView.Nodes.Add(rootFolder);
            // The image indices set on each node in PopulateTree refer to the two images loaded
            // into this list.
            DirectoryTreeView.ImageList = directoryImages;
            // enumerate diectories
            PopulateTree(rootFolder, rootNode);
            // Expanding the root shows the first level of folders when the dialog opens.
            rootNode.Expand();
        }

        /// <summary>
        /// Get and set the selected directory
        /// </summary>
        public string SelectedDirectory
        {
            get
            {
                // Stays at the label's initial text until a node is selected or the setter finds a
                // match.
                return lblCurrentSelection.Text;
            }
            set
            {
                // Nodes[0] is the root node added by the constructor; a path with no matching node
                // leaves the selection and label unchanged.
                TreeNode matchedNode = FindNode(DirectoryTreeView.Nodes[0], value);
                if (matchedNode != null)
                {
                    matchedNode.Expand();
                    DirectoryTreeView.SelectedNode = matchedNode;
                    lblCurrentSelection.Text = value;
                }
            }
        }

        public void PopulateTree(string directoryValue,
                                 System.Windows.Forms.TreeNode parentNode)
        {
            try
            {
                // Create an array of directories in the directory.
                string[] directoryArray = System.IO.Directory.GetDirectories(directoryValue);

                if (directoryArray.Length != 0)
                {
                    System.Windows.Forms.TreeNode myNode;

                    // Add each directory to the arry and call this procedure recursively.
                    foreach (string directory in directoryArray)
                    {
                        // Keeps only the text after the last backslash, so "\Windows\Start Menu"
                        // becomes the node text "Start Menu".
                        substringDirectory = directory.Substring(directory.LastIndexOf('\\') + 1, directory.Length - directory.LastIndexOf('\\') - 1);
                        myNode = new System.Windows.Forms.TreeNode(substringDirectory);
                        // Image 0 is drawn normally and image 1 while the node is selected.
                        myNode.ImageIndex = 0;
                        myNode.SelectedImageIndex = 1;
                        parentNode.Nodes.Add(myNode);
                        // The whole tree is built eagerly and depth first before the constructor
                        // returns.
                        PopulateTree(directory, myNode);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Display an access violation.
                parentNode.Nodes.Add("Access denied");
            }
        }

        private void DirectoryView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // FullPath joins node texts with backslashes, so root "\" and child "Windows" give
            // "\\Windows"; the replace turns it into "\Windows".
            lblCurrentSelection.Text = e.Node.FullPath.Replace("\\\\", "\\");
        }

        private void menuOK_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so that ShowDialog returns it.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void menuCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// FindNode function
        /// Finds a node in the tree that has a path that matches strPath.
        /// </summary>
        protected TreeNode FindNode(TreeNode cRootNode, string strPath)
        {
            // test the node passed as param for a matching path
            if (String.Compare(cRootNode.FullPath.Replace("\\\\", "\\"), strPath, true) == 0)
            {
                return cRootNode;
            }

            // local reference to the node that will be returned
            TreeNode cTargetNode = null;

            // iterate through all the child nodes 
            // testing each node for a matching path
            // till a match is found
            for (int index = 0; index < cRootNode.Nodes.Count; index++)
            {
                // Depth-first search that returns the first match; the comparison ignores case, so
                // "\windows" matches the node "\Windows".
                cTargetNode = FindNode(cRootNode.Nodes[index], strPath);

                if (cTargetNode != null)
                {
                    return cTargetNode;
                }
            }

            return null;
        }
    }
}
