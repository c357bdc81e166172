namespace eWS2300
{
    partial class MainWnd
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button open;
        private System.Windows.Forms.Button save;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.Button createRecord;
        private System.Windows.Forms.Button saveSelectionAs;
        private object oldValue;
        private System.ComponentModel.BackgroundWorker removeWorker;
        private System.ComponentModel.BackgroundWorker addWorker;
        private System.ComponentModel.BackgroundWorker readWorker;
        private System.ComponentModel.BackgroundWorker writeWorker;
        private System.ComponentModel.BackgroundWorker writeSelectionWorker;
        private System.Drawing.Rectangle dragBoxFromMouseDown;
        private int[] cellRowSelection;
        private int cellColumnSelection;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWnd));
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.open = new System.Windows.Forms.Button();
            this.save = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.createRecord = new System.Windows.Forms.Button();
            this.saveSelectionAs = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // open
            // 
            this.open.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.open.Location = new System.Drawing.Point(12, 357);
            this.open.Name = "open";
            this.open.Size = new System.Drawing.Size(103, 23);
            this.open.TabIndex = 1;
            this.open.Text = "Open history.dat";
            this.open.UseVisualStyleBackColor = true;
            this.open.Click += new System.EventHandler(this.open_Click);
            // 
            // save
            // 
            this.save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.save.Enabled = false;
            this.save.Location = new System.Drawing.Point(121, 357);
            this.save.Name = "save";
            this.save.Size = new System.Drawing.Size(103, 23);
            this.save.TabIndex = 2;
            this.save.Text = "Save changes";
            this.save.UseVisualStyleBackColor = true;
            this.save.Click += new System.EventHandler(this.save_Click);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(12, 386);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(603, 23);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 3;
            //
            // createRecord
            // 
            this.createRecord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.createRecord.Location = new System.Drawing.Point(490, 357);
            this.createRecord.Name = "createRecord";
            this.createRecord.Size = new System.Drawing.Size(125, 23);
            this.createRecord.TabIndex = 4;
            this.createRecord.Text = "Create new record";
            this.createRecord.UseVisualStyleBackColor = true;
            this.createRecord.Click += new System.EventHandler(this.createRecord_Click);
            // 
            // saveSelectionAs
            // 
            this.saveSelectionAs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.saveSelectionAs.Enabled = false;
            this.saveSelectionAs.Location = new System.Drawing.Point(230, 357);
            this.saveSelectionAs.Name = "saveSelectionAs";
            this.saveSelectionAs.Size = new System.Drawing.Size(103, 23);
            this.saveSelectionAs.TabIndex = 5;
            this.saveSelectionAs.Text = "Save selection as";
            this.saveSelectionAs.UseVisualStyleBackColor = true;
            this.saveSelectionAs.Click += new System.EventHandler(this.saveSelectionAs_Click);
            // 
            // MainWnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(627, 421);
            this.Controls.Add(this.saveSelectionAs);
            this.Controls.Add(this.createRecord);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.save);
            this.Controls.Add(this.open);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainWnd";
            this.Text = "eWS2300 - Jean Dupont - V1.3.2 beta";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainWnd_FormClosing);
            this.Load += new System.EventHandler(this.MainWnd_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
