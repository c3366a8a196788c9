/*
 * Modal sprite list: the constructor fills a monospaced list box with the given sprite lines in
 * order, so a list index matches the line's position in the passed ArrayList. Each button closes
 * the dialog with its own DialogResult (Show as OK, Delete as Abort, Clear as Retry, and Close or
 * Escape as Cancel), which is read together with selectedsprite.
 */
using System.Collections;
using System.Windows.Forms;

namespace wmsgfxripper {
    public class spritesform : Form {

        private System.Windows.Forms.ListBox listBoxSprites;
        private System.Windows.Forms.Button buttonShow;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.Button buttonClose;
        private System.ComponentModel.IContainer components = null;

        public spritesform(ArrayList sprites)
            {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            listBoxSprites.Items.AddRange(sprites.ToArray());
        }

        // index of the selected sprite list line, -1 when none
        public int selectedsprite
            {
            // The buttons close the dialog whether or not a line is selected, so check for -1
            // before indexing.
            get { return listBoxSprites.SelectedIndex; }
            }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.listBoxSprites = new System.Windows.Forms.ListBox();
            this.buttonShow = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonClear = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBoxSprites
            // 
            this.listBoxSprites.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listBoxSprites.FormattingEnabled = true;
            this.listBoxSprites.HorizontalScrollbar = true;
            this.listBoxSprites.Location = new System.Drawing.Point(12, 12);
            this.listBoxSprites.Name = "listBoxSprites";
            this.listBoxSprites.Size = new System.Drawing.Size(480, 290);
            this.listBoxSprites.TabIndex = 0;
            // 
            // buttonShow
            // 
            this.buttonShow.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonShow.Location = new System.Drawing.Point(174, 312);
            this.buttonShow.Name = "buttonShow";
            this.buttonShow.Size = new System.Drawing.Size(75, 23);
            this.buttonShow.TabIndex = 1;
            this.buttonShow.Text = "Show";
            this.buttonShow.UseVisualStyleBackColor = true;
            // 
            // buttonDelete
            // 
            this.buttonDelete.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.buttonDelete.Location = new System.Drawing.Point(255, 312);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonDelete.TabIndex = 2;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            // 
            // buttonClear
            // 
            this.buttonClear.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.buttonClear.Location = new System.Drawing.Point(336, 312);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(75, 23);
            this.buttonClear.TabIndex = 3;
            this.buttonClear.Text = "Clear";
            this.buttonClear.UseVisualStyleBackColor = true;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(417, 312);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // spritesform
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(504, 347);
            this.Controls.Add(this.listBoxSprites);
            this.Controls.Add(this.buttonShow);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "spritesform";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sprite list";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
