using System;
using System.Windows.Forms;
using System.Drawing;
using Galsavo.LatencySimulator.Controls;

namespace Galsavo.LatencySimulator
{
    public partial class LatencyToolbar
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label2 = new System.Windows.Forms.Label();
            this.ReloadColdButton = new System.Windows.Forms.Button();
            this.ReloadWarmButton = new System.Windows.Forms.Button();
            this.logoImage = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.waterfallGraph1 = new Galsavo.LatencySimulator.Controls.WaterfallGraph();
            this.progressIndicator1 = new Galsavo.LatencySimulator.Controls.ProgressIndicator();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.Profile1RadioButton = new System.Windows.Forms.RadioButton();
            this.Profile1Label = new System.Windows.Forms.Label();
            this.Profile2RadioButton = new System.Windows.Forms.RadioButton();
            this.Profile2Label = new System.Windows.Forms.Label();
            this.Profile3RadioButton = new System.Windows.Forms.RadioButton();
            this.Profile3Label = new System.Windows.Forms.Label();
            this.Profile4RadioButton = new System.Windows.Forms.RadioButton();
            this.Profile4Label = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.logoImage)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Location = new System.Drawing.Point(3, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(206, 32);
            this.label2.TabIndex = 5;
            this.label2.Text = "Choose a latency type to simulate the experience for an end user.";
            // 
            // ReloadColdButton
            // 
            this.ReloadColdButton.BackColor = System.Drawing.SystemColors.Control;
            this.ReloadColdButton.Location = new System.Drawing.Point(107, 338);
            this.ReloadColdButton.Name = "ReloadColdButton";
            this.ReloadColdButton.Size = new System.Drawing.Size(92, 23);
            this.ReloadColdButton.TabIndex = 17;
            this.ReloadColdButton.Text = "Reload Cold";
            this.ReloadColdButton.UseVisualStyleBackColor = false;
            this.ReloadColdButton.Click += new System.EventHandler(this.ReloadColdButton_Click);
            // 
            // ReloadWarmButton
            // 
            this.ReloadWarmButton.BackColor = System.Drawing.SystemColors.Control;
            this.ReloadWarmButton.Location = new System.Drawing.Point(7, 338);
            this.ReloadWarmButton.Name = "ReloadWarmButton";
            this.ReloadWarmButton.Size = new System.Drawing.Size(92, 23);
            this.ReloadWarmButton.TabIndex = 18;
            this.ReloadWarmButton.Text = "Reload Warm";
            this.ReloadWarmButton.UseVisualStyleBackColor = false;
            this.ReloadWarmButton.Click += new System.EventHandler(this.ReloadWarmButton_Click);
            // 
            // logoImage
            // 
            this.logoImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.logoImage.Image = global::Galsavo.LatencySimulator.Properties.Resources.Galsavo;
            this.logoImage.Location = new System.Drawing.Point(5, 5);
            this.logoImage.MinimumSize = new System.Drawing.Size(206, 50);
            this.logoImage.Name = "logoImage";
            this.logoImage.Size = new System.Drawing.Size(206, 50);
            this.logoImage.TabIndex = 20;
            this.logoImage.TabStop = false;
            this.toolTip1.SetToolTip(this.logoImage, "Website Performance");
            this.logoImage.Click += new System.EventHandler(this.logoImage_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoScroll = true;
            this.panel1.AutoScrollMargin = new System.Drawing.Size(3, 3);
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.waterfallGraph1);
            this.panel1.Location = new System.Drawing.Point(6, 406);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(196, 150);
            this.panel1.TabIndex = 21;
            // 
            // waterfallGraph1
            // 
            this.waterfallGraph1.BackColor = System.Drawing.SystemColors.Window;
            this.waterfallGraph1.BarHeight = 8;
            this.waterfallGraph1.HorizontalScale = 11;
            this.waterfallGraph1.Location = new System.Drawing.Point(1, 1);
            this.waterfallGraph1.MinimumSize = new System.Drawing.Size(30, 40);
            this.waterfallGraph1.Name = "waterfallGraph1";
            this.waterfallGraph1.Size = new System.Drawing.Size(164, 129);
            this.waterfallGraph1.TabIndex = 22;
            // 
            // progressIndicator1
            // 
            this.progressIndicator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressIndicator1.Location = new System.Drawing.Point(6, 374);
            this.progressIndicator1.Name = "progressIndicator1";
            this.progressIndicator1.Size = new System.Drawing.Size(196, 26);
            this.progressIndicator1.TabIndex = 22;
            // 
            // Profile1RadioButton
            // 
            this.Profile1RadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Profile1RadioButton.Checked = true;
            this.Profile1RadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Profile1RadioButton.Location = new System.Drawing.Point(5, 109);
            this.Profile1RadioButton.Name = "Profile1RadioButton";
            this.Profile1RadioButton.Size = new System.Drawing.Size(194, 17);
            this.Profile1RadioButton.TabIndex = 25;
            this.Profile1RadioButton.TabStop = true;
            this.Profile1RadioButton.Text = "Local computer";
            this.Profile1RadioButton.UseVisualStyleBackColor = true;
            // 
            // Profile1Label
            // 
            this.Profile1Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Profile1Label.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.Profile1Label.Location = new System.Drawing.Point(5, 129);
            this.Profile1Label.Name = "Profile1Label";
            this.Profile1Label.Padding = new System.Windows.Forms.Padding(20, 0, 3, 4);
            this.Profile1Label.Size = new System.Drawing.Size(194, 30);
            this.Profile1Label.TabIndex = 27;
            this.Profile1Label.Text = "Normal speed";
            // 
            // Profile2RadioButton
            // 
            this.Profile2RadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Profile2RadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Profile2RadioButton.Location = new System.Drawing.Point(5, 162);
            this.Profile2RadioButton.Name = "Profile2RadioButton";
            this.Profile2RadioButton.Size = new System.Drawing.Size(194, 17);
            this.Profile2RadioButton.TabIndex = 26;
            this.Profile2RadioButton.TabStop = true;
            this.Profile2RadioButton.Text = "Domestic broadband";
            this.Profile2RadioButton.UseVisualStyleBackColor = true;
            // 
            // Profile2Label
            // 
            this.Profile2Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Profile2Label.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.Profile2Label.Location = new System.Drawing.Point(5, 182);
            this.Profile2Label.Name = "Profile2Label";
            this.Profile2Label.Padding = new System.Windows.Forms.Padding(20, 0, 3, 4);
            this.Profile2Label.Size = new System.Drawing.Size(194, 30);
            this.Profile2Label.TabIndex = 28;
            this.Profile2Label.Text = "Simulate 2000 miles from server at 2Mbps";
            // 
            // Profile3RadioButton
            // 
            this.Profile3RadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Profile3RadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Profile3RadioButton.Location = new System.Drawing.Point(5, 215);
            this.Profile3RadioButton.Name = "Profile3RadioButton";
            this.Profile3RadioButton.Size = new System.Drawing.Size(194, 17);
            this.Profile3RadioButton.TabIndex = 29;
            this.Profile3RadioButton.TabStop = true;
            this.Profile3RadioButton.Text = "International broadband";
            this.Profile3RadioButton.UseVisualStyleBackColor = true;
            // 
            // Profile3Label
            // 
            this.Profile3Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Profile3Label.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.Profile3Label.Location = new System.Drawing.Point(5, 235);
            this.Profile3Label.Name = "Profile3Label";
            this.Profile3Label.Padding = new System.Windows.Forms.Padding(20, 0, 3, 4);
            this.Profile3Label.Size = new System.Drawing.Size(194, 30);
            this.Profile3Label.TabIndex = 32;
            this.Profile3Label.Text = "Simulate 10000 miles from server at 56kbps";
            // 
            // Profile4RadioButton
            // 
            this.Profile4RadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Profile4RadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Profile4RadioButton.Location = new System.Drawing.Point(5, 268);
            this.Profile4RadioButton.Name = "Profile4RadioButton";
            this.Profile4RadioButton.Size = new System.Drawing.Size(194, 17);
            this.Profile4RadioButton.TabIndex = 30;
            this.Profile4RadioButton.TabStop = true;
            this.Profile4RadioButton.Text = "International dialup";
            this.Profile4RadioButton.UseVisualStyleBackColor = true;
            // 
            // Profile4Label
            // 
            this.Profile4Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Profile4Label.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.Profile4Label.Location = new System.Drawing.Point(5, 288);
            this.Profile4Label.Name = "Profile4Label";
            this.Profile4Label.Padding = new System.Windows.Forms.Padding(20, 0, 3, 4);
            this.Profile4Label.Size = new System.Drawing.Size(194, 30);
            this.Profile4Label.TabIndex = 31;
            this.Profile4Label.Text = "Simulate 10000 miles from server at 1Mbps";
            // 
            // LatencyToolbar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.Profile1RadioButton);
            this.Controls.Add(this.Profile1Label);
            this.Controls.Add(this.Profile2RadioButton);
            this.Controls.Add(this.Profile2Label);
            this.Controls.Add(this.Profile3RadioButton);
            this.Controls.Add(this.Profile3Label);
            this.Controls.Add(this.Profile4RadioButton);
            this.Controls.Add(this.Profile4Label);
            this.Controls.Add(this.progressIndicator1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.logoImage);
            this.Controls.Add(this.ReloadWarmButton);
            this.Controls.Add(this.ReloadColdButton);
            this.Controls.Add(this.label2);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinSize = new System.Drawing.Size(312, 50);
            this.Name = "LatencyToolbar";
            this.Size = new System.Drawing.Size(212, 593);
            ((System.ComponentModel.ISupportInitialize)(this.logoImage)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Label label2;
        private Button ReloadColdButton;
        private Button ReloadWarmButton;
        private PictureBox logoImage;
        private Panel panel1;
        private WaterfallGraph waterfallGraph1;
        private ProgressIndicator progressIndicator1;
        private ToolTip toolTip1;
        private RadioButton Profile1RadioButton;
        private Label Profile1Label;
        private RadioButton Profile2RadioButton;
        private Label Profile2Label;
        private RadioButton Profile3RadioButton;
        private Label Profile3Label;
        private RadioButton Profile4RadioButton;
        private Label Profile4Label;
    }
}
