namespace NorreRen
{
    partial class frmMainControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.modeLabel = new System.Windows.Forms.Label();
            this.modeComboBox = new System.Windows.Forms.ComboBox();
            this.optionComboBox = new System.Windows.Forms.ComboBox();
            this.outputLabel = new System.Windows.Forms.Label();
            this.outputPathBox = new System.Windows.Forms.TextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.actionButton = new System.Windows.Forms.Button();
            this.folderGrid = new System.Windows.Forms.DataGridView();
            this.selectColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.pathColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.firstOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.enableDetailCheckBox = new System.Windows.Forms.CheckBox();
            this.detailComboBox = new System.Windows.Forms.ComboBox();
            this.startStopButton = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.folderGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // modeLabel
            // 
            this.modeLabel.AutoSize = true;
            this.modeLabel.Location = new System.Drawing.Point(12, 15);
            this.modeLabel.Name = "modeLabel";
            this.modeLabel.Text = "Save as:";
            // 
            // modeComboBox
            // 
            this.modeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.modeComboBox.Items.AddRange(new object[] {
            "PST",
            "MSG",
            "EML",
            "EML (.eml.iso)",
            "PDF",
            "MBOX",
            "HTML",
            "MHTML",
            "MHT",
            "PDF (word processor)",
            "DOCX (word processor)",
            "EML (.tar.gz)"});
            this.modeComboBox.Location = new System.Drawing.Point(90, 12);
            this.modeComboBox.Name = "modeComboBox";
            this.modeComboBox.Size = new System.Drawing.Size(200, 21);
            this.modeComboBox.SelectedIndexChanged += new System.EventHandler(this.ModeComboBoxChanged);
            // 
            // optionComboBox
            // 
            this.optionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.optionComboBox.Location = new System.Drawing.Point(300, 12);
            this.optionComboBox.Name = "optionComboBox";
            this.optionComboBox.Size = new System.Drawing.Size(200, 21);
            // 
            // outputLabel
            // 
            this.outputLabel.AutoSize = true;
            this.outputLabel.Location = new System.Drawing.Point(12, 45);
            this.outputLabel.Name = "outputLabel";
            this.outputLabel.Text = "Save to:";
            // 
            // outputPathBox
            // 
            this.outputPathBox.Location = new System.Drawing.Point(90, 42);
            this.outputPathBox.Name = "outputPathBox";
            this.outputPathBox.Size = new System.Drawing.Size(430, 20);
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(530, 40);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(90, 24);
            this.browseButton.Text = "Browse...";
            this.browseButton.Click += new System.EventHandler(this.ChooseOutputPath);
            // 
            // actionButton
            // 
            this.actionButton.Location = new System.Drawing.Point(12, 72);
            this.actionButton.Name = "actionButton";
            this.actionButton.Size = new System.Drawing.Size(120, 24);
            this.actionButton.Text = "Add Files...";
            this.actionButton.Click += new System.EventHandler(this.AddStoreFiles);
            // 
            // folderGrid
            // 
            this.folderGrid.AllowUserToAddRows = false;
            this.folderGrid.AllowUserToDeleteRows = false;
            this.folderGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.selectColumn,
            this.pathColumn});
            this.folderGrid.Location = new System.Drawing.Point(12, 104);
            this.folderGrid.Name = "folderGrid";
            this.folderGrid.ReadOnly = true;
            this.folderGrid.RowHeadersVisible = false;
            this.folderGrid.Size = new System.Drawing.Size(608, 250);
            this.folderGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridCellClicked);
            // 
            // selectColumn
            // 
            this.selectColumn.HeaderText = "";
            this.selectColumn.Name = "selectColumn";
            this.selectColumn.Width = 30;
            // 
            // pathColumn
            // 
            this.pathColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.pathColumn.HeaderText = "Folder";
            this.pathColumn.Name = "pathColumn";
            // 
            // firstOptionCheckBox
            // 
            this.firstOptionCheckBox.AutoSize = true;
            this.firstOptionCheckBox.Location = new System.Drawing.Point(12, 364);
            this.firstOptionCheckBox.Name = "firstOptionCheckBox";
            this.firstOptionCheckBox.Text = "Keep folder hierarchy";
            this.firstOptionCheckBox.Checked = true;
            // 
            // enableDetailCheckBox
            // 
            this.enableDetailCheckBox.AutoSize = true;
            this.enableDetailCheckBox.Location = new System.Drawing.Point(200, 364);
            this.enableDetailCheckBox.Name = "enableDetailCheckBox";
            this.enableDetailCheckBox.Text = "Split output by size";
            this.enableDetailCheckBox.CheckedChanged += new System.EventHandler(this.DetailCheckChanged);
            // 
            // detailComboBox
            // 
            this.detailComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.detailComboBox.Enabled = false;
            this.detailComboBox.Items.AddRange(new object[] {
            "2 GB",
            "5 GB",
            "10 GB"});
            this.detailComboBox.Location = new System.Drawing.Point(360, 362);
            this.detailComboBox.Name = "detailComboBox";
            this.detailComboBox.Size = new System.Drawing.Size(100, 21);
            this.detailComboBox.SelectedIndexChanged += new System.EventHandler(this.DetailIndexChanged);
            // 
            // startStopButton
            // 
            this.startStopButton.Location = new System.Drawing.Point(530, 360);
            this.startStopButton.Name = "startStopButton";
            this.startStopButton.Size = new System.Drawing.Size(90, 24);
            this.startStopButton.Text = "Start";
            this.startStopButton.Click += new System.EventHandler(this.StartStopClicked);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 396);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(608, 20);
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(12, 424);
            this.statusLabel.Name = "statusLabel";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "csv";
            this.saveFileDialog.Filter = "CSV files (*.csv)|*.csv";
            // 
            // openFileDialog
            // 
            this.openFileDialog.Multiselect = true;
            // 
            // frmMainControl
            // 
            this.ClientSize = new System.Drawing.Size(632, 450);
            this.Controls.Add(this.modeLabel);
            this.Controls.Add(this.modeComboBox);
            this.Controls.Add(this.optionComboBox);
            this.Controls.Add(this.outputLabel);
            this.Controls.Add(this.outputPathBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.actionButton);
            this.Controls.Add(this.folderGrid);
            this.Controls.Add(this.firstOptionCheckBox);
            this.Controls.Add(this.enableDetailCheckBox);
            this.Controls.Add(this.detailComboBox);
            this.Controls.Add(this.startStopButton);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.statusLabel);
            this.Name = "frmMainControl";
            this.Text = "NorreRen";
            ((System.ComponentModel.ISupportInitialize)(this.folderGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label modeLabel;
        private System.Windows.Forms.ComboBox modeComboBox;
        private System.Windows.Forms.ComboBox optionComboBox;
        private System.Windows.Forms.Label outputLabel;
        private System.Windows.Forms.TextBox outputPathBox;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.Button actionButton;
        private System.Windows.Forms.DataGridView folderGrid;
        private System.Windows.Forms.DataGridViewCheckBoxColumn selectColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn pathColumn;
        private System.Windows.Forms.CheckBox firstOptionCheckBox;
        private System.Windows.Forms.CheckBox enableDetailCheckBox;
        private System.Windows.Forms.ComboBox detailComboBox;
        private System.Windows.Forms.Button startStopButton;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
    }
}
