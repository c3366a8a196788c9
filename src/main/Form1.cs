/*
 * Lets a user browse a 64 KB binary image as 4-bit-per-pixel graphics and record where sprites sit
 * in it. A loaded file is kept in buffer, and panel1_Paint redraws every view from it, reading the
 * width, height, offset, layout, zoom and view controls each time, so many handlers simply call
 * Invalidate. drawsprite turns each byte into two pixels through the 16-entry colors table.
 * comboBoxPalette_SelectedIndexChanged fills that table either from the built-in palettes or from
 * 16 bytes of buffer. Found sprites are kept in sprites as fixed-column text records that the Add,
 * List, Load and Save handlers build, parse and write, and saved drives the prompts before loading
 * a list and before closing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace wmsgfxripper {
    public partial class Form1 : Form {

        /// <summary>
        /// Sixteen color bytes indexed by a pixel nibble; drawsprite and the Palette view decode
        /// each entry as BBGGGRRR, so a change only shows after an Invalidate.
        /// </summary>
        byte[] colors;           // palette colors
        /// <summary>
        /// The whole 64 KB address space: both offset boxes top out at 65535 and the wrapping code
        /// masks with 0xffff, so all of this relies on the length staying 65536.
        /// </summary>
        byte[] buffer;           // contains file
        /// <summary>
        /// Becomes false after any add, delete or clear, and true again after a successful load or
        /// save; it is checked before loading a list and when the form closes.
        /// </summary>
        bool saved;              // sprite list been saved
        /// <summary>
        /// Each entry is one string with fixed columns: description padded to 50 chars (0-49),
        /// offset at 51-55, width at 57-59, height at 61-63, and L or S at 65. The drawing, list
        /// and duplicate-check code read them back with Substring at those positions.
        /// </summary>
        ArrayList sprites;       // sprite list
        /// <summary>
        /// Starts null; the load and save dialogs take their start folder and file name from it and
        /// store the chosen path back into it.
        /// </summary>
        string spritefilename;   // filename for sprite list
        /// <summary>
        /// Held already padded to 50 chars, so the next Add opens its description dialog with the
        /// last text entered.
        /// </summary>
        string prevtext;         // default description text

        private System.Windows.Forms.TextBox textBoxHexXORwh;
        private System.Windows.Forms.TextBox textBoxHexwh;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button buttonSkipXORwh;
        private System.Windows.Forms.Button buttonSkipwh;
        private System.Windows.Forms.ComboBox comboBoxNumPrecedingBytes;
        private System.Windows.Forms.ComboBox comboBoxView;
        private System.Windows.Forms.ComboBox comboBoxLayout;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private GroupBox groupBox4;
        private GroupBox groupBox5;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonBackNotEmpty;
        private System.Windows.Forms.Button buttonFwdNotEmpty;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TrackBar trackBarZoom;
        private System.Windows.Forms.NumericUpDown numericUpDownWidth;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numericUpDownHeight;
        private System.Windows.Forms.Button buttonBackPage;
        private System.Windows.Forms.Button buttonBackLine;
        private System.Windows.Forms.Button buttonFwdPage;
        private System.Windows.Forms.Button buttonFwdLine;
        private System.Windows.Forms.NumericUpDown numericUpDownOffset;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBoxHex;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown numericUpDownPalette;
        private System.Windows.Forms.ComboBox comboBoxPalette;
        private System.Windows.Forms.TextBox textBoxFilename;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonLoad;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonList;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonLoadwh;
        private System.Windows.Forms.Button buttonLoadwhXOR;

        public Form1()
            {
            // Allocated before InitializeComponent and before the SelectedIndex assignments below,
            // because those assignments raise the change handlers, which read buffer and write
            // colors.
            buffer = new byte[65536];
            colors=new byte[16];
            sprites=new ArrayList();
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Index 1 picks the Reset row of palettes, so colors is filled before the first paint.
            // View index 0 runs the handler that enables the Memory-view controls, and
            // preceding-byte index 2 shows two header bytes in the Hex view.
            comboBoxPalette.SelectedIndex=1;
            comboBoxView.SelectedIndex=0;
            comboBoxLayout.SelectedIndex=0;
            comboBoxNumPrecedingBytes.SelectedIndex=2;
            // Zoom 3 draws each pixel as a 3x3 square; setting Value in code does not raise
            // Scroll, but every paint reads the value anyway.
            trackBarZoom.Value=3;
            // An empty list counts as saved, so loading a list or closing right away asks nothing.
            saved=true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer's components, including the tooltip, are released only on explicit
            // disposal; the base call runs either way.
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
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBoxHexXORwh = new System.Windows.Forms.TextBox();
            this.textBoxHexwh = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.comboBoxNumPrecedingBytes = new System.Windows.Forms.ComboBox();
            this.buttonSkipXORwh = new System.Windows.Forms.Button();
            this.buttonSkipwh = new System.Windows.Forms.Button();
            this.buttonLoadwhXOR = new System.Windows.Forms.Button();
            this.buttonLoadwh = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.buttonBackNotEmpty = new System.Windows.Forms.Button();
            this.buttonFwdNotEmpty = new System.Windows.Forms.Button();
            this.numericUpDownOffset = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownWidth = new System.Windows.Forms.NumericUpDown();
            this.buttonReset = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonBackPage = new System.Windows.Forms.Button();
            this.buttonBackLine = new System.Windows.Forms.Button();
            this.buttonFwdPage = new System.Windows.Forms.Button();
            this.buttonFwdLine = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.comboBoxPalette = new System.Windows.Forms.ComboBox();
            this.numericUpDownPalette = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonList = new System.Windows.Forms.Button();
            this.checkBoxHex = new System.Windows.Forms.CheckBox();
            this.textBoxFilename = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.trackBarZoom = new System.Windows.Forms.TrackBar();
            this.label10 = new System.Windows.Forms.Label();
            this.comboBoxView = new System.Windows.Forms.ComboBox();
            this.comboBoxLayout = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPalette)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarZoom)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.textBoxHexXORwh);
            this.panel1.Controls.Add(this.textBoxHexwh);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.comboBoxNumPrecedingBytes);
            this.panel1.Controls.Add(this.buttonSkipXORwh);
            this.panel1.Controls.Add(this.buttonSkipwh);
            this.panel1.Controls.Add(this.buttonLoadwhXOR);
            this.panel1.Controls.Add(this.buttonLoadwh);
            this.panel1.Location = new System.Drawing.Point(12, 169);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(608, 512);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // textBoxHexXORwh
            // 
            this.textBoxHexXORwh.Location = new System.Drawing.Point(464, 40);
            this.textBoxHexXORwh.Name = "textBoxHexXORwh";
            this.textBoxHexXORwh.Size = new System.Drawing.Size(75, 20);
            this.textBoxHexXORwh.TabIndex = 7;
            // 
            // textBoxHexwh
            // 
            this.textBoxHexwh.Location = new System.Drawing.Point(310, 40);
            this.textBoxHexwh.Name = "textBoxHexwh";
            this.textBoxHexwh.Size = new System.Drawing.Size(75, 20);
            this.textBoxHexwh.TabIndex = 6;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label7.Location = new System.Drawing.Point(59, 16);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 13);
            this.label7.TabIndex = 5;
            this.label7.Text = "preceding info";
            // 
            // comboBoxNumPrecedingBytes
            // 
            this.comboBoxNumPrecedingBytes.FormattingEnabled = true;
            this.comboBoxNumPrecedingBytes.Items.AddRange(new object[] {
            "none",
            "show 1 byte",
            "show 2 bytes",
            "show 3 bytes",
            "show 4 bytes",
            "show 5 bytes",
            "show 6 bytes",
            "show 7 bytes",
            "show 8 bytes"});
            this.comboBoxNumPrecedingBytes.Location = new System.Drawing.Point(139, 13);
            this.comboBoxNumPrecedingBytes.Name = "comboBoxNumPrecedingBytes";
            this.comboBoxNumPrecedingBytes.Size = new System.Drawing.Size(92, 21);
            this.comboBoxNumPrecedingBytes.TabIndex = 4;
            this.comboBoxNumPrecedingBytes.SelectedIndexChanged += new System.EventHandler(this.comboBoxNumPrecedingBytes_SelectedIndexChanged);
            // 
            // buttonSkipXORwh
            // 
            this.buttonSkipXORwh.Location = new System.Drawing.Point(511, 11);
            this.buttonSkipXORwh.Name = "buttonSkipXORwh";
            this.buttonSkipXORwh.Size = new System.Drawing.Size(83, 23);
            this.buttonSkipXORwh.TabIndex = 3;
            this.buttonSkipXORwh.Text = "skip XOR w*h";
            this.buttonSkipXORwh.UseVisualStyleBackColor = true;
            this.buttonSkipXORwh.Click += new System.EventHandler(this.buttonSkipXORwh_Click);
            // 
            // buttonSkipwh
            // 
            this.buttonSkipwh.Location = new System.Drawing.Point(352, 11);
            this.buttonSkipwh.Name = "buttonSkipwh";
            this.buttonSkipwh.Size = new System.Drawing.Size(57, 23);
            this.buttonSkipwh.TabIndex = 2;
            this.buttonSkipwh.Text = "skip w*h";
            this.buttonSkipwh.UseVisualStyleBackColor = true;
            this.buttonSkipwh.Click += new System.EventHandler(this.buttonSkipwh_Click);
            // 
            // buttonLoadwhXOR
            // 
            this.buttonLoadwhXOR.Location = new System.Drawing.Point(417, 11);
            this.buttonLoadwhXOR.Name = "buttonLoadwhXOR";
            this.buttonLoadwhXOR.Size = new System.Drawing.Size(85, 23);
            this.buttonLoadwhXOR.TabIndex = 1;
            this.buttonLoadwhXOR.Text = "load XOR w&&h";
            this.buttonLoadwhXOR.UseVisualStyleBackColor = true;
            this.buttonLoadwhXOR.Click += new System.EventHandler(this.buttonLoadwhXOR_Click);
            // 
            // buttonLoadwh
            // 
            this.buttonLoadwh.Location = new System.Drawing.Point(285, 11);
            this.buttonLoadwh.Name = "buttonLoadwh";
            this.buttonLoadwh.Size = new System.Drawing.Size(59, 23);
            this.buttonLoadwh.TabIndex = 0;
            this.buttonLoadwh.Text = "load w&&h";
            this.buttonLoadwh.UseVisualStyleBackColor = true;
            this.buttonLoadwh.Click += new System.EventHandler(this.buttonLoadwh_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.buttonBackNotEmpty);
            this.groupBox4.Controls.Add(this.buttonFwdNotEmpty);
            this.groupBox4.Controls.Add(this.numericUpDownOffset);
            this.groupBox4.Controls.Add(this.numericUpDownHeight);
            this.groupBox4.Controls.Add(this.numericUpDownWidth);
            this.groupBox4.Controls.Add(this.buttonReset);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.label1);
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Controls.Add(this.buttonBackPage);
            this.groupBox4.Controls.Add(this.buttonBackLine);
            this.groupBox4.Controls.Add(this.buttonFwdPage);
            this.groupBox4.Controls.Add(this.buttonFwdLine);
            this.groupBox4.Location = new System.Drawing.Point(144, 44);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(254, 115);
            this.groupBox4.TabIndex = 33;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Memory";
            // 
            // buttonBackNotEmpty
            // 
            this.buttonBackNotEmpty.Location = new System.Drawing.Point(32, 88);
            this.buttonBackNotEmpty.Name = "buttonBackNotEmpty";
            this.buttonBackNotEmpty.Size = new System.Drawing.Size(35, 23);
            this.buttonBackNotEmpty.TabIndex = 32;
            this.buttonBackNotEmpty.Text = "|<";
            this.toolTip1.SetToolTip(this.buttonBackNotEmpty, "Skip back until not 00 or FF");
            this.buttonBackNotEmpty.UseVisualStyleBackColor = true;
            this.buttonBackNotEmpty.Click += new System.EventHandler(this.buttonBackNotEmpty_Click);
            // 
            // buttonFwdNotEmpty
            // 
            this.buttonFwdNotEmpty.Location = new System.Drawing.Point(188, 87);
            this.buttonFwdNotEmpty.Name = "buttonFwdNotEmpty";
            this.buttonFwdNotEmpty.Size = new System.Drawing.Size(35, 23);
            this.buttonFwdNotEmpty.TabIndex = 31;
            this.buttonFwdNotEmpty.Text = ">|";
            this.toolTip1.SetToolTip(this.buttonFwdNotEmpty, "Skip forward until not 00 or FF");
            this.buttonFwdNotEmpty.UseVisualStyleBackColor = true;
            this.buttonFwdNotEmpty.Click += new System.EventHandler(this.buttonFwdNotEmpty_Click);
            // 
            // numericUpDownOffset
            // 
            this.numericUpDownOffset.Location = new System.Drawing.Point(102, 64);
            this.numericUpDownOffset.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numericUpDownOffset.Name = "numericUpDownOffset";
            this.numericUpDownOffset.Size = new System.Drawing.Size(60, 20);
            this.numericUpDownOffset.TabIndex = 16;
            this.numericUpDownOffset.ValueChanged += new System.EventHandler(this.numericUpDownOffset_ValueChanged);
            // 
            // numericUpDownHeight
            // 
            this.numericUpDownHeight.Location = new System.Drawing.Point(186, 20);
            this.numericUpDownHeight.Maximum = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.numericUpDownHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownHeight.Name = "numericUpDownHeight";
            this.numericUpDownHeight.Size = new System.Drawing.Size(52, 20);
            this.numericUpDownHeight.TabIndex = 8;
            this.numericUpDownHeight.Value = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.numericUpDownHeight.ValueChanged += new System.EventHandler(this.numericUpDownHeight_ValueChanged);
            // 
            // numericUpDownWidth
            // 
            this.numericUpDownWidth.Location = new System.Drawing.Point(103, 20);
            this.numericUpDownWidth.Maximum = new decimal(new int[] {
            152,
            0,
            0,
            0});
            this.numericUpDownWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownWidth.Name = "numericUpDownWidth";
            this.numericUpDownWidth.Size = new System.Drawing.Size(52, 20);
            this.numericUpDownWidth.TabIndex = 6;
            this.numericUpDownWidth.Value = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.numericUpDownWidth.ValueChanged += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(12, 18);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(75, 23);
            this.buttonReset.TabIndex = 30;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(92, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0, 13);
            this.label4.TabIndex = 19;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(175, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(0, 13);
            this.label5.TabIndex = 20;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(91, 66);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(0, 13);
            this.label6.TabIndex = 21;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(112, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Width";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(193, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Height";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(110, 86);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "Offset";
            // 
            // buttonBackPage
            // 
            this.buttonBackPage.Location = new System.Drawing.Point(12, 62);
            this.buttonBackPage.Name = "buttonBackPage";
            this.buttonBackPage.Size = new System.Drawing.Size(35, 23);
            this.buttonBackPage.TabIndex = 10;
            this.buttonBackPage.Text = "<<";
            this.toolTip1.SetToolTip(this.buttonBackPage, "Skip back one page");
            this.buttonBackPage.UseVisualStyleBackColor = true;
            this.buttonBackPage.Click += new System.EventHandler(this.buttonBackPage_Click);
            // 
            // buttonBackLine
            // 
            this.buttonBackLine.Location = new System.Drawing.Point(52, 62);
            this.buttonBackLine.Name = "buttonBackLine";
            this.buttonBackLine.Size = new System.Drawing.Size(35, 23);
            this.buttonBackLine.TabIndex = 11;
            this.buttonBackLine.Text = "<";
            this.toolTip1.SetToolTip(this.buttonBackLine, "Skip back one line");
            this.buttonBackLine.UseVisualStyleBackColor = true;
            this.buttonBackLine.Click += new System.EventHandler(this.buttonBackLine_Click);
            // 
            // buttonFwdPage
            // 
            this.buttonFwdPage.Location = new System.Drawing.Point(208, 62);
            this.buttonFwdPage.Name = "buttonFwdPage";
            this.buttonFwdPage.Size = new System.Drawing.Size(35, 23);
            this.buttonFwdPage.TabIndex = 15;
            this.buttonFwdPage.Text = ">>";
            this.toolTip1.SetToolTip(this.buttonFwdPage, "Skip forward one page");
            this.buttonFwdPage.UseVisualStyleBackColor = true;
            this.buttonFwdPage.Click += new System.EventHandler(this.buttonFwdPage_Click);
            // 
            // buttonFwdLine
            // 
            this.buttonFwdLine.Location = new System.Drawing.Point(167, 62);
            this.buttonFwdLine.Name = "buttonFwdLine";
            this.buttonFwdLine.Size = new System.Drawing.Size(35, 23);
            this.buttonFwdLine.TabIndex = 14;
            this.buttonFwdLine.Text = ">";
            this.toolTip1.SetToolTip(this.buttonFwdLine, "Skip forward one line");
            this.buttonFwdLine.UseVisualStyleBackColor = true;
            this.buttonFwdLine.Click += new System.EventHandler(this.buttonFwdLine_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.comboBoxPalette);
            this.groupBox3.Controls.Add(this.numericUpDownPalette);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Location = new System.Drawing.Point(404, 44);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(98, 115);
            this.groupBox3.TabIndex = 33;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Palette";
            // 
            // comboBoxPalette
            // 
            this.comboBoxPalette.Items.AddRange(new object[] {
            "From Memory",
            "Reset",
            "Joust",
            "Sinistar",
            "Bubbles",
            "Defender",
            "Splat",
            "Robotron",
            "Def Reset",
            "False Color",
            "Def 2"});
            this.comboBoxPalette.Location = new System.Drawing.Point(5, 29);
            this.comboBoxPalette.Name = "comboBoxPalette";
            this.comboBoxPalette.Size = new System.Drawing.Size(88, 21);
            this.comboBoxPalette.TabIndex = 24;
            this.toolTip1.SetToolTip(this.comboBoxPalette, "Choose a color palette");
            this.comboBoxPalette.SelectedIndexChanged += new System.EventHandler(this.comboBoxPalette_SelectedIndexChanged);
            // 
            // numericUpDownPalette
            // 
            this.numericUpDownPalette.Location = new System.Drawing.Point(24, 64);
            this.numericUpDownPalette.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numericUpDownPalette.Name = "numericUpDownPalette";
            this.numericUpDownPalette.Size = new System.Drawing.Size(60, 20);
            this.numericUpDownPalette.TabIndex = 22;
            this.toolTip1.SetToolTip(this.numericUpDownPalette, "Palette offset in memory");
            this.numericUpDownPalette.ValueChanged += new System.EventHandler(this.numericUpDownPalette_ValueChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(13, 65);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(0, 13);
            this.label9.TabIndex = 28;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonLoad);
            this.groupBox1.Controls.Add(this.buttonAdd);
            this.groupBox1.Controls.Add(this.buttonSave);
            this.groupBox1.Controls.Add(this.buttonList);
            this.groupBox1.Location = new System.Drawing.Point(508, 44);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(114, 115);
            this.groupBox1.TabIndex = 43;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Sprites";
            // 
            // buttonLoad
            // 
            this.buttonLoad.Location = new System.Drawing.Point(62, 28);
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Size = new System.Drawing.Size(45, 23);
            this.buttonLoad.TabIndex = 34;
            this.buttonLoad.Text = "Load";
            this.toolTip1.SetToolTip(this.buttonLoad, "Load sprite list");
            this.buttonLoad.UseVisualStyleBackColor = true;
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(11, 28);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(45, 23);
            this.buttonAdd.TabIndex = 33;
            this.buttonAdd.Text = "Add";
            this.toolTip1.SetToolTip(this.buttonAdd, "Add current sprite to list");
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(62, 62);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(45, 23);
            this.buttonSave.TabIndex = 35;
            this.buttonSave.Text = "Save";
            this.toolTip1.SetToolTip(this.buttonSave, "Save sprite list");
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonList
            // 
            this.buttonList.Location = new System.Drawing.Point(11, 62);
            this.buttonList.Name = "buttonList";
            this.buttonList.Size = new System.Drawing.Size(45, 23);
            this.buttonList.TabIndex = 36;
            this.buttonList.Text = "List";
            this.toolTip1.SetToolTip(this.buttonList, "Show sprite list");
            this.buttonList.UseVisualStyleBackColor = true;
            this.buttonList.Click += new System.EventHandler(this.buttonList_Click);
            // 
            // checkBoxHex
            // 
            this.checkBoxHex.AutoSize = true;
            this.checkBoxHex.Location = new System.Drawing.Point(43, 129);
            this.checkBoxHex.Name = "checkBoxHex";
            this.checkBoxHex.Size = new System.Drawing.Size(45, 17);
            this.checkBoxHex.TabIndex = 18;
            this.checkBoxHex.Text = "Hex";
            this.toolTip1.SetToolTip(this.checkBoxHex, "Display values in hex or decimal");
            this.checkBoxHex.UseVisualStyleBackColor = true;
            this.checkBoxHex.CheckedChanged += new System.EventHandler(this.checkBoxHex_CheckedChanged);
            // 
            // textBoxFilename
            // 
            this.textBoxFilename.Location = new System.Drawing.Point(16, 14);
            this.textBoxFilename.Name = "textBoxFilename";
            this.textBoxFilename.ReadOnly = true;
            this.textBoxFilename.Size = new System.Drawing.Size(359, 20);
            this.textBoxFilename.TabIndex = 25;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(389, 12);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowse.TabIndex = 26;
            this.buttonBrowse.Text = "Browse";
            this.toolTip1.SetToolTip(this.buttonBrowse, "Load a ROM file");
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // trackBarZoom
            // 
            this.trackBarZoom.LargeChange = 1;
            this.trackBarZoom.Location = new System.Drawing.Point(6, 75);
            this.trackBarZoom.Maximum = 5;
            this.trackBarZoom.Minimum = 1;
            this.trackBarZoom.Name = "trackBarZoom";
            this.trackBarZoom.Size = new System.Drawing.Size(119, 45);
            this.trackBarZoom.TabIndex = 31;
            this.trackBarZoom.Value = 1;
            this.trackBarZoom.Scroll += new System.EventHandler(this.trackBarZoom_Scroll);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(51, 107);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(32, 13);
            this.label10.TabIndex = 32;
            this.label10.Text = "zoom";
            // 
            // comboBoxView
            // 
            this.comboBoxView.FormattingEnabled = true;
            this.comboBoxView.Items.AddRange(new object[] {
            "Memory",
            "Sprites",
            "Palette",
            "Hex"});
            this.comboBoxView.Location = new System.Drawing.Point(37, 48);
            this.comboBoxView.Name = "comboBoxView";
            this.comboBoxView.Size = new System.Drawing.Size(68, 21);
            this.comboBoxView.TabIndex = 40;
            this.toolTip1.SetToolTip(this.comboBoxView, "Display sprites from memory or list, or palette");
            this.comboBoxView.SelectedIndexChanged += new System.EventHandler(this.comboBoxView_SelectedIndexChanged);
            // 
            // comboBoxLayout
            // 
            this.comboBoxLayout.FormattingEnabled = true;
            this.comboBoxLayout.Items.AddRange(new object[] {
            "Linear",
            "Screen"});
            this.comboBoxLayout.Location = new System.Drawing.Point(37, 21);
            this.comboBoxLayout.Name = "comboBoxLayout";
            this.comboBoxLayout.Size = new System.Drawing.Size(68, 21);
            this.comboBoxLayout.TabIndex = 42;
            this.toolTip1.SetToolTip(this.comboBoxLayout, "Choose sprite layout");
            this.comboBoxLayout.SelectedIndexChanged += new System.EventHandler(this.comboBoxLayout_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.comboBoxLayout);
            this.groupBox2.Controls.Add(this.comboBoxView);
            this.groupBox2.Controls.Add(this.trackBarZoom);
            this.groupBox2.Controls.Add(this.checkBoxHex);
            this.groupBox2.Location = new System.Drawing.Point(10, 8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(128, 151);
            this.groupBox2.TabIndex = 44;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "View";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.buttonBrowse);
            this.groupBox5.Controls.Add(this.textBoxFilename);
            this.groupBox5.Location = new System.Drawing.Point(145, 2);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(477, 41);
            this.groupBox5.TabIndex = 45;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "File";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(631, 690);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.Text = "Wms Gfx Ripper - Jordan Miles - homepage.example/jmiles";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPalette)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarZoom)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private void checkBoxHex_CheckedChanged(object sender, System.EventArgs e)
            {
            // Switches all four number boxes between hex and decimal together, and shows a $ label
            // beside width, height, offset and palette offset while hex is on; the stored values
            // are unchanged.
            numericUpDownWidth.Hexadecimal=checkBoxHex.Checked;
            numericUpDownHeight.Hexadecimal=checkBoxHex.Checked;
            numericUpDownOffset.Hexadecimal=checkBoxHex.Checked;
            numericUpDownPalette.Hexadecimal=checkBoxHex.Checked;
            label4.Text=(checkBoxHex.Checked?"$":"");
            label5.Text=label4.Text;
            label6.Text=label4.Text;
            label9.Text=label4.Text;
            }

        /// <summary>
        /// Clears the panel at once, then puts offset, height and width back to 0, 32 and 32
        /// through the boxes, whose ValueChanged handlers repaint.
        /// </summary>
        private void buttonReset_Click(object sender, System.EventArgs e)
            {
            const int offset=0;
            const int height=32;
            const int width=32;
            Graphics gr;
            gr=panel1.CreateGraphics();
            gr.Clear(Color.Black);
            numericUpDownOffset.Value=offset;
            numericUpDownHeight.Value=height;
            numericUpDownWidth.Value=width;
            }

        /// <summary>
        /// Moves the offset back by one page, which is width*height bytes. In the Hex view the size
        /// comes from the two bytes just before the offset instead of from the size boxes. A result
        /// below zero wraps to the top of memory: offset 100 with a 32x32 page gives 100-1024=-924,
        /// then 64612.
        /// </summary>
        private void buttonBackPage_Click(object sender, System.EventArgs e)
            {
            int offset;
            int skip;
            int width;
            int height;
            offset=Convert.ToInt32(numericUpDownOffset.Value);
            if (comboBoxView.SelectedIndex==3)
                {
                width=buffer[offset-2];
                height=buffer[offset-1];        
                }
            else
                {                     
                width=Convert.ToInt32(numericUpDownWidth.Value);
                height=Convert.ToInt32(numericUpDownHeight.Value);
                }                        
            skip=width*height;
            offset-=skip;
            if (offset<0) offset+=65536;
            numericUpDownOffset.Value=offset;
            
            }

        /// <summary>
        /// Forward counterpart of buttonBackPage_Click. A result past 65535 wraps by subtracting
        /// 65536, e.g. 65000+1024=66024 becomes 488; one subtraction is enough because a page is
        /// below 65536 bytes (at most 255*255 from header bytes).
        /// </summary>
        private void buttonFwdPage_Click(object sender, System.EventArgs e)
            {
            int offset;
            int skip;
            int width;
            int height;
            offset=Convert.ToInt32(numericUpDownOffset.Value);
            if (comboBoxView.SelectedIndex==3)
                {
                width=buffer[offset-2];
                height=buffer[offset-1];        
                }
            else
                {                     
                width=Convert.ToInt32(numericUpDownWidth.Value);
                height=Convert.ToInt32(numericUpDownHeight.Value);
                }                        
            skip=width*height;
            offset+=skip;
            if (offset>65535) offset-=65536;
            numericUpDownOffset.Value=offset;
            }

        /// <summary>
        /// In Linear layout one line of the sprite is width consecutive bytes; in Screen layout
        /// bytes run down a column, so one line is height bytes. Either step is at most 256, so a
        /// single add of 65536 brings a negative offset back into range.
        /// </summary>
        private void buttonBackLine_Click(object sender, System.EventArgs e)
            {
            int offset;
            int skip;
            int width;
            int height;
            width=Convert.ToInt32(numericUpDownWidth.Value);
            offset=Convert.ToInt32(numericUpDownOffset.Value);
            height=Convert.ToInt32(numericUpDownHeight.Value);
            skip=(comboBoxLayout.SelectedIndex==0)?width:height;
            offset-=skip;
            if (offset<0) offset+=65536;
            numericUpDownOffset.Value=offset;
            }

        /// <summary>
        /// Same step as buttonBackLine_Click in the other direction, wrapping once past 65535.
        /// </summary>
        private void buttonFwdLine_Click(object sender, System.EventArgs e)
            {
            int offset;
            int skip;
            int width;
            int height;
            width=Convert.ToInt32(numericUpDownWidth.Value);
            offset=Convert.ToInt32(numericUpDownOffset.Value);
            height=Convert.ToInt32(numericUpDownHeight.Value);
            skip=(comboBoxLayout.SelectedIndex==0)?width:height;
            offset+=skip;
            if (offset>65535) offset-=65536;
            numericUpDownOffset.Value=offset;
            }

        private void buttonBrowse_Click(object sender, System.EventArgs e)
            {
            // The wait cursor covers both the dialog and the file read, and the panel is repainted
            // whether or not a file was chosen.
            this.Cursor=Cursors.WaitCursor;
            OpenFileDialog dlg=new OpenFileDialog();
            dlg.Title="Select ROM file";
            dlg.Filter="Binary files (*.bin)|*.bin|All files (*.*)|*.*";
            dlg.FilterIndex=1;
            dlg.RestoreDirectory=true;
            if (dlg.ShowDialog()==DialogResult.OK)
                {
                textBoxFilename.Text=dlg.FileName;
                // readfile zeroes buffer first, so a file shorter than 64 KB leaves the rest of
                // memory as 00.
                readfile(dlg.FileName,buffer);
                }            
            this.Cursor=Cursors.Arrow;
            panel1.Invalidate();
            }

        /// <summary>
        /// The width, height, offset, zoom, layout and preceding-byte handlers only invalidate,
        /// because panel1_Paint reads all of these controls afresh.
        /// </summary>
        private void numericUpDownWidth_ValueChanged(object sender, System.EventArgs e)
            {
            panel1.Invalidate();
            }

        private void numericUpDownHeight_ValueChanged(object sender, System.EventArgs e)
            {
            panel1.Invalidate();
            }

        private void numericUpDownPalette_ValueChanged(object sender, System.EventArgs e)
            {
            // Reuses the palette handler so that with From Memory selected the 16 colors are
            // reread from the new palette offset; with a built-in palette it just reloads the same
            // row.
            comboBoxPalette_SelectedIndexChanged(sender,e);
            }

        // colour RAM bytes (BBGGGRRR) of palettes 1-10: the Williams test ROMs' power-on table and the games' start-up tables from their released source
        static readonly byte[,] palettes={
            {0x00,0xF9,0x07,0x28,0x2F,0x00,0xA4,0x15,0xC7,0xFF,0x38,0x17,0xCC,0x81,0x81,0x2F},  // Reset
            {0x00,0xFF,0x70,0x58,0x0F,0x3F,0x51,0xE8,0x14,0x90,0x5D,0x11,0x1F,0xA4,0x0A,0x67},  // Joust
            {0x00,0xFF,0xBF,0xAE,0xAD,0xA4,0x9A,0x00,0x00,0xC9,0x50,0x4B,0x05,0x07,0x00,0x37},  // Sinistar
            {0x00,0xF9,0x07,0x28,0x2F,0x00,0xA4,0x15,0xC7,0xFF,0x38,0x17,0xCC,0x81,0x81,0x2F},  // Bubbles: stands in with Reset (its own is in its ROM at $0D7F)
            {0x00,0x00,0x07,0x28,0x2F,0x81,0xA4,0x15,0xC7,0xFF,0x00,0x00,0x00,0x00,0x00,0x00},  // Defender
            {0x00,0xF9,0x07,0x28,0x2F,0x00,0xA4,0x15,0xC7,0xFF,0x38,0x17,0xCC,0x81,0x81,0x2F},  // Splat: stands in with Reset (its own is in its ROM at $DD2F)
            {0x00,0x07,0x17,0xC7,0x1F,0x3F,0x38,0xC0,0xA4,0xFF,0x38,0x17,0xCC,0x81,0x81,0x07},  // Robotron
            {0xC0,0x87,0x5F,0x43,0x2F,0x21,0x17,0x10,0x0B,0x07,0x04,0x02,0x01,0x00,0x00,0x00},  // Def Reset
            {0x00,0x07,0x17,0x3F,0x38,0xF8,0xC0,0xC7,0xFF,0x04,0x24,0x20,0xA0,0x80,0x84,0xA4},  // False Color
            {0x00,0x07,0x17,0xC7,0x1F,0x3F,0x38,0xC0,0xA4,0xFF,0x38,0x17,0xCC,0x81,0x81,0x07}}; // Def 2

        /// <summary>
        /// Fills colors and then repaints. Index 0 copies 16 bytes of buffer starting at the
        /// palette offset, e.g. offset 65530 reads 65530..65535 and then 0..9. Any other index k
        /// copies row k-1 of palettes, since the combo has one more entry than the table. With no
        /// selection (-1) colors keeps its old values, but the panel still repaints.
        /// </summary>
        private void comboBoxPalette_SelectedIndexChanged(object sender, System.EventArgs e)
            {
            int offset;
            int i;
            offset=Convert.ToInt32(numericUpDownPalette.Value);
            for (i=0;i<16;i++)
                {
                if (comboBoxPalette.SelectedIndex==0)
                    {
                    // wrap past the end of memory
                    colors[i]=buffer[(offset+i)&0xffff];
                    }
                else if (comboBoxPalette.SelectedIndex>0)
                    {
                    colors[i]=palettes[comboBoxPalette.SelectedIndex-1,i];
                    }
                }
            panel1.Invalidate();
            }

        private void numericUpDownOffset_ValueChanged(object sender, System.EventArgs e)
            {
            panel1.Invalidate();
            }

        /// <summary>
        /// Draws a sprite of width bytes by height rows, each byte giving two pixels with the high
        /// nibble on the left. top and left are in unzoomed units and each pixel is a zoom-by-zoom
        /// square, so the sprite covers 2*width*zoom by height*zoom screen pixels. When linear is
        /// true, row i is the width bytes from offset+i*width; otherwise bytes run down columns, so
        /// row i, byte j is at offset+i+j*height. Example: offset 0x100, width 2, height 3, Screen
        /// layout: row 0 reads 0x100 and 0x103.
        /// </summary>
        private void drawsprite(Graphics gr, int offset, int width, int height, int top,
        int left, bool linear, int zoom)
            {
            PointF[] points=new PointF[5];
            int index;
            byte color;
            byte red;
            byte green;
            byte blue;
            Brush brush;
            int i=0;
            // A height of zero or less draws nothing; a width of zero or less still steps through
            // the rows but fills no squares.
            if (0<height)
            {
                int linestart=offset;
                int ytop=top*zoom;
                float y1;
                float y2;
                int x1;
                int x2;
                int x3;
                int screenindex;
                do
                {
                    int j=0;
                    if (0<width)
                    {
                        // In each row, y1..y2 is that row's band, and x1, x2 and x3 mark the left
                        // pixel's left edge, the edge between the two nibble pixels and the right
                        // pixel's right edge; all three move right by 2*zoom per byte.
                        y2=ytop+zoom;
                        y1=ytop;
                        x1=left*zoom;
                        // Screen layout starts row i at offset+i and steps by height for each
                        // byte, walking across the columns.
                        screenindex=i+offset;
                        x2=(left+1)*zoom;
                        x3=(left+2)*zoom;
                        do
                        {
                            if (linear)
                            {
                                index=linestart+j;
                            }
                            else
                            {
                                index=screenindex;
                            }
                            // left pixel from the high nibble
                            if (index>=0 && index<65536)
                            {
                                // Bytes outside 0..65535, as when a sprite runs past the end of
                                // memory, are drawn black instead of read. The nibble picks a
                                // colors entry, and its BBGGGRRR bits are widened to 4 bits per
                                // channel: red bits 0-2 become 0,2,4,6 or, above 6, 9,11,13,15;
                                // green uses bits 3-5 the same way; the two blue bits give
                                // 0,5,10,15. Each 4-bit n becomes n*17, so 0x07 gives pure red
                                // (255,0,0) and 0xFF gives white.
                                color=colors[buffer[index]>>4];
                                red=(byte)((color<<1)&14);
                                if (red>6) red++;
                                green=(byte)((color&56)>>2);
                                if (green>6) green++;
                                blue=(byte)((10*(color>>6))>>1);
                                brush=new SolidBrush(Color.FromArgb(255,(red<<4)|red,(green<<4)|green,(blue<<4)|blue));
                            }
                            else
                            {
                                brush=new SolidBrush(Color.Black);
                            }
                            // The polygon closes back on its first corner, so five points fill one
                            // zoom-sized square.
                            points[0]=new PointF(x1,y1);
                            points[1]=new PointF(x2,y1);
                            points[2]=new PointF(x2,y2);
                            points[3]=new PointF(x1,y2);
                            points[4]=new PointF(x1,y1);
                            gr.FillPolygon(brush,points);
                            // right pixel from the low nibble
                            if (index>=0 && index<65536)
                            {
                                // Same decoding as the left pixel, for the low nibble, filled
                                // between x2 and x3.
                                color=colors[buffer[index]&15];
                                red=(byte)((color<<1)&14);
                                if (red>6) red++;
                                green=(byte)((color&56)>>2);
                                if (green>6) green++;
                                blue=(byte)((10*(color>>6))>>1);
                                brush=new SolidBrush(Color.FromArgb(255,(red<<4)|red,(green<<4)|green,(blue<<4)|blue));
                            }
                            else
                            {
                                brush=new SolidBrush(Color.Black);
                            }
                            points[0]=new PointF(x2,y1);
                            points[1]=new PointF(x3,y1);
                            points[2]=new PointF(x3,y2);
                            points[3]=new PointF(x2,y2);
                            points[4]=new PointF(x2,y1);
                            gr.FillPolygon(brush,points);
                            j++;
                            screenindex+=height;
                            x1+=(zoom*2);
                            x3+=(zoom*2);
                            x2+=(zoom*2);
                        }
                        while (j<width);
                    }
                    // Next row: Linear layout advances its row start by width bytes, while Screen
                    // layout moves one byte on through i.
                    i++;
                    ytop+=zoom;
                    linestart+=width;
                }
                while (i<height);
            }
            }

        /// <summary>
        /// Clears the whole buffer and then reads up to its length from the file into it. Any
        /// exception, such as a missing or locked file, is shown in a message box and not rethrown;
        /// because the clear comes after the open, a file that cannot be opened leaves buffer as it
        /// was.
        /// </summary>
        private void readfile(string file, byte[] buffer)
            {
            try
                {
                FileStream fStream = new FileStream(file, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader( fStream );
                Array.Clear(buffer, 0, buffer.Length);
                reader.Read(buffer, 0, buffer.GetUpperBound(0)+1);
                reader.Close();
                }
            catch ( Exception exc )
                {
                MessageBox.Show(this,exc.Message);
                }
            }

        private void trackBarZoom_Scroll(object sender, System.EventArgs e)
            {
            panel1.Invalidate();
            }

        /// <summary>
        /// Before adding, checks every record for an offset column equal to the current offset and
        /// asks about each match, showing its description and stored width and height. Answering No
        /// to any of them cancels the add. The description dialog starts from the last description,
        /// and on OK the record is built in the column layout described at sprites, with offset,
        /// width and height written in decimal.
        /// </summary>
        private void buttonAdd_Click(object sender, System.EventArgs e)
            {
            int i=0;
            string dup;
            dup=" ";
            if (0 < sprites.Count)
            {
                do
                {
                    // Columns 51-55 hold the offset; Convert.ToInt32 accepts the trailing padding
                    // spaces.
                    if (Convert.ToInt32(((string)sprites[i]).Substring(51, 5)) == numericUpDownOffset.Value)
                    {
                        dup = "That offset is already in the list.  Add anyway?\n" + ((string)sprites[i]).Substring(0, 50).TrimEnd() + " ("
                        + Convert.ToString(Convert.ToInt32(((string)sprites[i]).Substring(57, 3))) + ", "
                        + Convert.ToString(Convert.ToInt32(((string)sprites[i]).Substring(61, 3))) + ")";
                        if (MessageBox.Show(dup, "Wms Gfx Ripper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            return;
                        }
                    }
                    i++;
                }
                while (i < sprites.Count);
            }
            descform form=new descform(prevtext);
            if (form.ShowDialog()==DialogResult.OK) {
                // Padding to 50 puts the separating space at column 50, where the Substring
                // positions expect it.
                prevtext=form.desctext.PadRight(50);
                string layout;
                if (comboBoxLayout.SelectedIndex==0) {
                    layout=" L";
                    }
                else
                    {
                    layout=" S";
                    }
                sprites.Add(prevtext+" "+Convert.ToString(numericUpDownOffset.Value).PadRight(5)+" "+Convert.ToString(numericUpDownWidth.Value).PadRight(3)+" "+Convert.ToString(numericUpDownHeight.Value).PadRight(3)+layout);
                // Cancelling the description dialog adds nothing and leaves saved as it was.
                saved=false;
                }
            panel1.Invalidate();           
            }

        /// <summary>
        /// Shows the list dialog again after each edit so it reflects the change. Abort deletes the
        /// selected record, Retry clears the whole list after a Yes, and any other result besides
        /// OK just repaints and returns. Only OK falls through to the selection handling below.
        /// </summary>
        private void buttonList_Click(object sender, System.EventArgs e)
            {
            spritesform form;
            DialogResult result;
            while ((result = (form = new spritesform(sprites)).ShowDialog()) != DialogResult.OK)
                {
                if (result==DialogResult.Abort)
                    {
                    if (form.selectedsprite>-1)
                        {
                        sprites.RemoveAt(form.selectedsprite);
                        saved=false;
                        }
                    }
                else if (result==DialogResult.Retry)
                    {
                    if (MessageBox.Show("Are you sure you want to clear the sprite list?","Wms Gfx Ripper",MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes)
                        {
                        sprites.Clear();
                        saved=false;
                        }
                    }
                else
                    {
                    panel1.Invalidate();
                    return;
                    }
                }
            // For an OK with a selected record, its offset, width, height and layout are copied
            // into the controls. In the Memory view it is also drawn at once at the panel origin;
            // the Invalidate at the end repaints the current view in any case.
            if (form.selectedsprite>-1)
                {
                int i=form.selectedsprite;
                Graphics g;
                int height,offset,width;
                width=Convert.ToInt32(((string)sprites[i]).Substring(57,3));
                offset=Convert.ToInt32(((string)sprites[i]).Substring(51,5));
                height=Convert.ToInt32(((string)sprites[i]).Substring(61,3));
                numericUpDownWidth.Value=width;
                numericUpDownHeight.Value=height;
                numericUpDownOffset.Value=offset;                
                // Column 65 holding L selects Linear (index 0); any other character selects
                // Screen.
                comboBoxLayout.SelectedIndex=(((string)sprites[i]).Substring(65,1)=="L")?0:1;
                if (comboBoxView.SelectedIndex==0)
                    {
                    g=panel1.CreateGraphics();
                    g.Clear(Color.Black);
                    drawsprite(g,offset,width,height,0,0,(((string)sprites[i]).Substring(65,1)=="L"),trackBarZoom.Value);
                    }
                }
            panel1.Invalidate();            
            }

        private void buttonLoad_Click(object sender, System.EventArgs e)
            {
            // Goes ahead when the list is saved or the user answers Yes to the warning. The dialog
            // opens on the folder and name of the last list file. On OK the current list is
            // replaced by the file's lines, one record per line, with no check of their column
            // format, and saved becomes true.
            if (saved || (MessageBox.Show("Sprite list has not been saved.  Continue with load?","Wms Gfx Ripper",MessageBoxButtons.YesNo, MessageBoxIcon.Question)!=DialogResult.No))
                {
                string line;
                this.Cursor=Cursors.WaitCursor;
                OpenFileDialog dlg=new OpenFileDialog();
                dlg.Title="Select sprite file";
                dlg.InitialDirectory=Path.GetDirectoryName(spritefilename);
                dlg.FileName=Path.GetFileName(spritefilename);
                dlg.Filter="Text files (*.txt)|*.txt|All files (*.*)|*.*";
                dlg.FilterIndex=1;
                dlg.RestoreDirectory=true;
                if (dlg.ShowDialog()==DialogResult.OK)
                    {            
                    spritefilename=dlg.FileName;
                    try
                        {
                        StreamReader sr = new StreamReader(new FileStream(spritefilename,FileMode.Open));  
                        // The list is cleared only after the file has opened, so a file that
                        // cannot be opened keeps the old list; the error is shown in a message
                        // box.
                        sprites.Clear();
                        while ((line = sr.ReadLine())!=null)
                            {      
                            sprites.Add(line);
                            }
                        sr.Close();   
                        saved=true;
                        }
                    catch (Exception exc)
                        {       
                        MessageBox.Show(this,exc.Message);
                        }
                    }
                 this.Cursor=Cursors.Arrow;
                 panel1.Invalidate();
                 }
            }

        /// <summary>
        /// Writes each record as one line to the chosen file, replacing an existing file after the
        /// dialog's overwrite prompt, and then marks the list saved. A name typed without an
        /// extension gets .txt added. An error shows a message and leaves saved unchanged.
        /// </summary>
        private void buttonSave_Click(object sender, System.EventArgs e)
            {
            this.Cursor=Cursors.WaitCursor;
            SaveFileDialog dlg=new SaveFileDialog();
            dlg.FileName=Path.GetFileName(spritefilename);
            dlg.Title="Save Sprite file";
            dlg.InitialDirectory=Path.GetDirectoryName(spritefilename);
            dlg.Filter="Text files (*.txt)|*.txt|All files (*.*)|*.*";
            dlg.FilterIndex=1;
            dlg.RestoreDirectory=true;
            dlg.DefaultExt="txt";
            dlg.AddExtension=true;
            dlg.OverwritePrompt=true;
            if (dlg.ShowDialog()==DialogResult.OK)
                {            
                spritefilename=dlg.FileName;
                try
                    {
                    StreamWriter sw = new StreamWriter(new FileStream(spritefilename,FileMode.Create));  
                    int i=0;
                    while (i<sprites.Count) {
                        sw.WriteLine((string)sprites[i]);
                        i++;
                        }
                    sw.Flush();
                    sw.Close();    
                    saved=true;
                    }            
                catch (Exception exc)
                    {
                    MessageBox.Show(this,exc.Message);
                    }
                }
            this.Cursor=Cursors.Arrow;
            }

        private void comboBoxView_SelectedIndexChanged(object sender, System.EventArgs e)
            {
            // View indices are 0 Memory, 1 Sprites, 2 Palette and 3 Hex. Zoom is live only in
            // Memory and Sprites, since Hex draws its preview at a fixed zoom of 2. Paging, reset,
            // empty-skip and layout are enabled only in Memory; the size and offset boxes, Add and
            // List are enabled in Hex too. The header buttons, byte-count combo and hex text boxes
            // on panel1 are shown only in Hex.
            trackBarZoom.Enabled=(comboBoxView.SelectedIndex==0)||(comboBoxView.SelectedIndex==1);
            buttonAdd.Enabled=(comboBoxView.SelectedIndex==0)||(comboBoxView.SelectedIndex==3);
            buttonBackPage.Enabled=(comboBoxView.SelectedIndex==0);
            buttonBackLine.Enabled=(comboBoxView.SelectedIndex==0);          
            buttonFwdPage.Enabled=(comboBoxView.SelectedIndex==0);
            buttonFwdLine.Enabled=(comboBoxView.SelectedIndex==0);            
            buttonReset.Enabled=(comboBoxView.SelectedIndex==0);
            buttonList.Enabled=(comboBoxView.SelectedIndex==0)||(comboBoxView.SelectedIndex==3);
            buttonFwdNotEmpty.Enabled=(comboBoxView.SelectedIndex==0);
            buttonBackNotEmpty.Enabled=(comboBoxView.SelectedIndex==0);
            numericUpDownWidth.Enabled=(comboBoxView.SelectedIndex==0)||(comboBoxView.SelectedIndex==3);
            numericUpDownHeight.Enabled=(comboBoxView.SelectedIndex==0)||(comboBoxView.SelectedIndex==3);
            numericUpDownOffset.Enabled=(comboBoxView.SelectedIndex==0)||(comboBoxView.SelectedIndex==3);
            comboBoxLayout.Enabled=(comboBoxView.SelectedIndex==0);
            buttonLoadwh.Visible=(comboBoxView.SelectedIndex==3);
            buttonLoadwhXOR.Visible=(comboBoxView.SelectedIndex==3);
            buttonSkipwh.Visible=(comboBoxView.SelectedIndex==3);
            buttonSkipXORwh.Visible=(comboBoxView.SelectedIndex==3);
            comboBoxNumPrecedingBytes.Visible=(comboBoxView.SelectedIndex==3);
            textBoxHexXORwh.Visible=(comboBoxView.SelectedIndex==3);
            textBoxHexwh.Visible=(comboBoxView.SelectedIndex==3);
            label7.Visible=(comboBoxView.SelectedIndex==3);
            panel1.Invalidate();
            }

        private void comboBoxLayout_SelectedIndexChanged(object sender, System.EventArgs e)
            {
            panel1.Invalidate();
            }

        private void buttonFwdNotEmpty_Click(object sender, System.EventArgs e)
            {
            byte value;
            int offset;
            offset=Convert.ToInt32(numericUpDownOffset.Value);
            // Steps forward while the byte at the offset is 00 or FF, stopping on the first other
            // byte or at 65535. If the current byte is already something else, the offset stays
            // put.
            for (;((value=buffer[offset])==0x00 || value==0xff) && offset<65535;offset++)
                ;
            numericUpDownOffset.Value=offset;
            }

        private void buttonBackNotEmpty_Click(object sender, System.EventArgs e)
            {
            byte value;
            int offset;
            offset=Convert.ToInt32(numericUpDownOffset.Value);
            // Backward counterpart, stopping on the first byte other than 00 or FF, or at 0.
            for (;((value=buffer[offset])==0x00 || value==0xff) && offset>0;offset--)
                ;
            numericUpDownOffset.Value=offset;
            }

        private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
            {
            // Cancels the close only when the list has unsaved changes and the user answers No.
            if (!saved && (MessageBox.Show("Sprite list has not been saved.  Continue with exit?","Wms Gfx Ripper",MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.No))
                {
                e.Cancel=true;
                }            
            }

        /// <summary>
        /// Reads a two-byte header, width then height, that sits skip bytes before the offset,
        /// where skip is the preceding-bytes selection (0 to 8), and puts the values into the size
        /// boxes. Example: offset 0x1000 with 2 preceding bytes reads width at 0x0FFE and height at
        /// 0x0FFF. Nothing happens when the header would start below 0. A width byte of 152 or more
        /// gets a warning; a width or height of 0 falls below the boxes' minimum of 1, throws, and
        /// the catch shows the same warning.
        /// </summary>
        private void buttonLoadwh_Click(object sender, System.EventArgs e)
            {
            int offset;
            int skip;
            byte width;
            byte height;
            offset=Convert.ToInt32(numericUpDownOffset.Value);
            skip=comboBoxNumPrecedingBytes.SelectedIndex;
            if ((offset-skip)>=0)
                {
                if (buffer[offset-skip]<152)
                    {                                
                    try
                        {
                        width=buffer[offset-skip];
                        height=buffer[(1+offset-skip)&0xffff];
                        numericUpDownWidth.Value=width;
                        numericUpDownHeight.Value=height;
                        }
                    catch (Exception)
                        {
                        MessageBox.Show("Invalid width (1-152)","Wms Gfx Ripper",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                        }
                    }
                else
                    {
                    MessageBox.Show("Invalid width (1-152)","Wms Gfx Ripper",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                    }
                }
            }

        /// <summary>
        /// Same as buttonLoadwh_Click, but each header byte is XORed with 4 before use, e.g. 0x24
        /// 0x0C give width 0x20 and height 0x08. The 152 test is made on the raw byte; a raw 4
        /// becomes 0, which the box rejects and the catch reports.
        /// </summary>
        private void buttonLoadwhXOR_Click(object sender, System.EventArgs e)
            {
            int offset;
            int skip;
            byte width;
            byte height;
            offset=Convert.ToInt32(numericUpDownOffset.Value);
            skip=comboBoxNumPrecedingBytes.SelectedIndex;
            if ((offset-skip)>=0)
                {
                if (buffer[offset-skip]<152)
                    {               
                    // warning, use ^ instead of & for XOR!!!
                    try
                        {
                        width=(byte)(buffer[offset-skip]^4);
                        height=(byte)(buffer[(1+offset-skip)&0xffff]^4);
                        numericUpDownWidth.Value=width;
                        numericUpDownHeight.Value=height;
                        }
                    catch (Exception)
                        {
                        MessageBox.Show("Invalid width (1-152)","Wms Gfx Ripper",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                        }
                    }
                else
                    {
                    MessageBox.Show("Invalid width (1-152)","Wms Gfx Ripper",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                    }
                }
            }

        /// <summary>
        /// Jumps from one sprite's data to the next sprite's data when the next header follows
        /// straight after: the offset moves by width*height bytes plus the skip header bytes.
        /// Example: offset 0x1002 with 2 preceding bytes and header 08 10 at 0x1000 moves by 128+2
        /// to 0x1084, whose header sits at 0x1082. A zero width or height moves the offset by skip
        /// alone.
        /// </summary>
        private void buttonSkipwh_Click(object sender, System.EventArgs e)
            {
            int offset;
            int skip;
            byte width;
            byte height;
            offset=Convert.ToInt32(numericUpDownOffset.Value);
            skip=comboBoxNumPrecedingBytes.SelectedIndex;
            if ((offset-skip)>=0)
                {
                height=buffer[(offset-skip+1)&0xffff];
                width=buffer[offset-skip];
                offset+=width*height+skip;
                // wrap if negative (-1=65535, -2=65534)
                if (offset<0) offset=((-1-offset)>>16)*0x10000+offset+0x10000;
                // wrap
                if (offset>65535) offset=-0x10000-(((offset-0x10000)>>16)*0x10000)+offset;
                // By this point the value is back in 0..65535: e.g. 70000 gives
                // ((70000-65536)>>16)=0, so the result is 70000-65536=4464.
                numericUpDownOffset.Value=offset;
                }
            }

        /// <summary>
        /// Same jump as buttonSkipwh_Click, with both header bytes XORed with 4 first, e.g. header
        /// 0C 14 gives 8*16=128 bytes.
        /// </summary>
        private void buttonSkipXORwh_Click(object sender, System.EventArgs e)
            {
            int offset;
            int skip;
            byte width;
            byte height;
            offset=Convert.ToInt32(numericUpDownOffset.Value);
            skip=comboBoxNumPrecedingBytes.SelectedIndex;
            if ((offset-skip)>=0)
                {
                // ^4 not &4 for XOR
                height=(byte)(buffer[(offset-skip+1)&0xffff]^4);
                width=(byte)(buffer[offset-skip]^4);
                offset+=width*height+skip;
                // wrap if negative (-1=65535, -2=65534)
                if (offset<0) offset=((-1-offset)>>16)*0x10000+offset+0x10000;
                // wrap
                if (offset>65535) offset=-0x10000-(((offset-0x10000)>>16)*0x10000)+offset;
                numericUpDownOffset.Value=offset;
                }
            }

        private void comboBoxNumPrecedingBytes_SelectedIndexChanged(object sender, System.EventArgs e)
            {
            panel1.Invalidate();
            }

        private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
            {
            PointF[] points=new PointF[5];
            Graphics gr=e.Graphics;
            int offset;
            int skip;
            int width;
            int height;
            byte color;
            byte red;
            byte green;
            byte blue;
            int zoom;
            SolidBrush brush;
            Font mediumFont;
            Pen pen;
            // Clears to black and redraws the selected view from the current state on every paint,
            // which is why most control handlers only need to invalidate.
            gr.Clear(Color.Black);    
            zoom=trackBarZoom.Value;        
            if (comboBoxView.SelectedIndex==0)
                {            
                // Memory view: one sprite at the panel's top-left corner, using the size, offset,
                // layout and zoom controls.
                width=Convert.ToInt32(numericUpDownWidth.Value);
                height=Convert.ToInt32(numericUpDownHeight.Value);
                offset=Convert.ToInt32(numericUpDownOffset.Value);
                drawsprite(gr,offset,width,height,0,0,comboBoxLayout.SelectedIndex==0,zoom);
                }
            else if (comboBoxView.SelectedIndex==1)
                {
                // Sprites view: records are laid out left to right in unzoomed units, each 2*width
                // wide plus a 5-unit gap. When a record would pass the panel's right edge at the
                // current zoom, a new row starts 5 units below the tallest sprite of the row just
                // finished. The first record on a row is always placed there, even if it is too
                // wide.
                int maxheight=0;
                int top=0;
                int left=0;
                int i=0;
                if (0<sprites.Count)
                    {
                    do
                        {
                        width=Convert.ToInt32(((string)sprites[i]).Substring(57,3));
                        if ((left>0) && ((width*2+left)*zoom>panel1.Width))
                            {
                            top+=maxheight+5;
                            maxheight=0;
                            left=0;
                            }
                        offset=Convert.ToInt32(((string)sprites[i]).Substring(51,5));
                        height=Convert.ToInt32(((string)sprites[i]).Substring(61,3));
                        drawsprite(gr,offset,width,height,top,left,(((string)sprites[i]).Substring(65,1)=="L"),zoom);
                        left+=width*2+5;
                        if (height>maxheight) maxheight=height;
                        i++;
                        }
                    while (i<sprites.Count);
                    }
                }
            else if (comboBoxView.SelectedIndex==2)
                {
                // Palette view: 16 swatches 30 pixels apart starting at x=70, each headed by its
                // index in hex and labelled below with its color byte, filled with the same
                // BBGGGRRR decoding as drawsprite and outlined in white.
                int index;
                float x1;
                float x2;
                SolidBrush colorbrush;
                mediumFont=new Font("Arial",12,FontStyle.Regular,GraphicsUnit.Pixel);
                brush=new SolidBrush(Color.White);
                pen=new Pen(Color.White);
        
                index=0;
                for (int x=90;x<570;x+=30)
                    {
                    gr.DrawString(string.Format("{0:X1}",index),mediumFont,brush,x-19+4,10);
                    gr.DrawString(string.Format("{0:X2}",colors[index]),mediumFont,brush,x-19,50);
                    color=colors[index&15];
                    red=(byte)((color<<1)&14);
                    if (red>6) red++;
                    green=(byte)((color&56)>>2);
                    if (green>6) green++;
                    blue=(byte)((10*(color>>6))>>1);
                    colorbrush=new SolidBrush(Color.FromArgb(255,(red<<4)|red,(green<<4)|green,(blue<<4)|blue));

                    x1=x-20;
                    x2=x;
                    points[0]=new PointF(x1,30);
                    points[1]=new PointF(x2,30);
                    points[2]=new PointF(x2,50);
                    points[3]=new PointF(x1,50);
                    points[4]=new PointF(x1,30);
                    gr.FillPolygon(colorbrush,points);
                    // The outline's top and left corners move up and left by one pixel, so the
                    // white border sits just outside the filled square's top and left edges.
                    points[0].X-=1;        
                    points[0].Y-=1;
                    points[1].Y-=1;        
                    points[3].X-=1;
                    points[4].X-=1;        
                    points[4].Y-=1;
                    gr.DrawPolygon(pen,points);
                    index++;
                    }
                }
            else if (comboBoxView.SelectedIndex==3)
                {
                // Hex view: when the offset leaves room for the selected number of preceding
                // bytes, the line at y=50 shows their start address and values. Below it, 16 rows
                // of 16 bytes (256 in all) are dumped from the offset, wrapping from 65535 back to
                // 0.
                int start;
                int address;
                int middle;
                mediumFont=new Font("Arial",12,FontStyle.Regular,GraphicsUnit.Pixel);
                brush=new SolidBrush(Color.White);
                offset=Convert.ToInt32(numericUpDownOffset.Value);        
                skip=comboBoxNumPrecedingBytes.SelectedIndex;    
                if (offset>=skip)
                    {
                    start=offset-skip;
                    gr.DrawString(string.Format("{0:X4}:",start),mediumFont,brush,20,50);
                    int k=0;
                    if (0<skip)
                        {        
                        int column=71;
                        do
                            {            
                            gr.DrawString(string.Format("{0:X2}",buffer[k+start]),mediumFont,brush,column,50);
                            k++;
                            column+=30;
                            }
                        while (k<skip);
                        }
                    }
                address=offset;
                for (int y=80;y<272;y+=12)
                    {
                    gr.DrawString(string.Format("{0:X4}:",address),mediumFont,brush,20,y);
                    int x=71;
                    do
                        {
                        gr.DrawString(string.Format("{0:X2}",buffer[address]),mediumFont,brush,x,y);
                        x+=30;
                        address=(address+1)&0xffff;
                        }
                    while (x<551);
                    }
                width=Convert.ToInt32(numericUpDownWidth.Value);
                height=Convert.ToInt32(numericUpDownHeight.Value);
                // The preview is drawn at zoom 2 and centered. With the 608x512 panel, left =
                // 152-width units puts its 4*width-pixel span around x=304. top = 128+64-height/2
                // units puts it around y=384, below the dump.
                middle=panel1.Height/8-height/2;
                drawsprite(gr,offset,width,height,panel1.Height/4+middle,panel1.Width/4-width,comboBoxLayout.SelectedIndex==0,2);
                if (offset>=skip)
                    {                        
                    start=offset-skip;
                    // The text boxes show the two header bytes both raw and XORed with 4, the
                    // values the load and skip buttons would use; they are emptied when no header
                    // fits before the offset.
                    textBoxHexwh.Text=string.Format("{0:X2}",buffer[start])+" "+string.Format("{0:X2}",buffer[(start+1)&0xffff]);        
                    textBoxHexXORwh.Text=string.Format("{0:X2}",(buffer[start])^4)+" "+string.Format("{0:X2}",(buffer[(start+1)&0xffff]^4));
                    }
                else
                    {
                    textBoxHexwh.Text="";
                    textBoxHexXORwh.Text="";
                    }
                }
        }
    }
}
