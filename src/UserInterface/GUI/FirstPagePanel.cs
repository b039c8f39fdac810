/*
 * Shows a grid of device buttons, each with an RTF description and, where the device is
 * registered, a link into the application tree. A click on a button loads Texts\<button Name>.rtf
 * under dataFileDir and shows it in a MyInfoBox. If an entry of the button's comma-separated
 * AccessibleName was registered through registerNode, the box offers a jump, and OK selects that
 * TreeNode in applicationTree. The help button opens one reusable InfoForm with FirstPageInfo.rtf.
 * When a text file cannot be read, a generated RTF "not found" message is shown in its place.
 */
namespace UserInterface.GUI
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using UserInterface.GUI.Dialogs;
    using UserInterface.Properties;

    public class FirstPagePanel : UserControl
    {
        /// <summary>
        /// Relative path that is appended straight to dataFileDir, so dataFileDir needs a trailing
        /// separator.
        /// </summary>
        private static string INFO_FILE = @"Texts\FirstPageInfo.rtf";

        /// <summary>
        /// Filled only by registerNode and read by button_Click, which links a button to the first
        /// of its AccessibleName entries found here.
        /// </summary>
        private Dictionary<string, TreeNode> interfaceNodes = new Dictionary<string, TreeNode>();

        public FirstPagePanel(ApplicationTree applicationTree, string dataFileDir)
        {
            this.applicationTree = applicationTree;
            this.dataFileDir = dataFileDir;

            this.InitializeComponent();

            this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // set up the buttons
            foreach (Control c in this.flowLayoutPanel1.Controls)
            {
                if (c is Button)
                {
                    Button myButton = (Button)c;
                    // This runs after InitializeComponent, because the buttons exist only from
                    // then on. helpButton sits outside flowLayoutPanel1, so it keeps its own
                    // handler.
                    myButton.Click += this.button_Click;
                }
            }

            // The help button shows only an image, so the tooltip is its only label.
            this.toolTip1.SetToolTip(this.helpButton, "Help");
        }

        /// <summary>
        /// Marks each button whose comma-separated AccessibleName contains this key. Dictionary.Add
        /// throws if the same key is registered twice.
        /// </summary>
        public void registerNode(string key, TreeNode node)
        {
            // Adding the key before the loop means a duplicate key throws before any button
            // changes colour.
            this.interfaceNodes.Add(key, node);

            foreach (Control c in this.flowLayoutPanel1.Controls)
            {
                if (c is Button)
                {
                    Button myButton = (Button)c;
                    // Buttons with no AccessibleName never turn green and never offer the jump to
                    // the tree.
                    if (!string.IsNullOrEmpty(myButton.AccessibleName))
                    {
                        // Entries are not trimmed and comparison is exact and case-sensitive. For
                        // example, the key "ELM" turns ElmScan5BT, ObdLinkSXBT and ElmBtClone
                        // green, while "elm" or " ELM" matches none.
                        string[] keys = myButton.AccessibleName.Split(',');
                        foreach (string s in keys)
                        {
                            if (s == key)
                            {
                                myButton.BackColor = Color.Green;
                                // One match is enough for this button, so the rest of its entries
                                // are skipped.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The text ends inside an opening quote, and the file name plus ERRTXT_PART2 close it.
        /// </summary>
        private const string ERRTXT_PART1 =
            @"{\rtf1\ansi\ansicpg1252\deff0\deflang1053{\fonttbl{\f0\fnil\fcharset0 Calibri;}}
{\colortbl ;\red255\green0\blue0;}
{\*\generator Msftedit 5.41.21.2510;}\viewkind4\uc1\pard\sa200\sl276\slmult1\cf1\lang29\b\f0\fs22 File \cf0\b0 """;

        /// <summary>
        /// Closes the quoted file name, shows " was not found!" in colour 1 of the colour table
        /// (red) and closes the RTF group that PART1 opened.
        /// </summary>
        private const string ERRTXT_PART2 =
            @"""\cf1\b  was not found!\par
}
";

        #region Private member fields

        /// <summary>
        /// Owns toolTip1, so Dispose releases it along with this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button Tactrix20BT;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button VTUWA020BT;
        private System.Windows.Forms.Button ElmScan5BT;
        private System.Windows.Forms.Button ObdLinkSXBT;
        private System.Windows.Forms.Button LORBETOR4000BT;
        private System.Windows.Forms.Button LORBETOR4000BBT;
        private System.Windows.Forms.Button Tactrix13BT;
        private System.Windows.Forms.Button VAGKKLBT;
        private System.Windows.Forms.Button FakeELMBT;
        private System.Windows.Forms.Button VOLVO_DICE;
        private System.Windows.Forms.Button helpButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button CanCaseBT;
        private System.Windows.Forms.Button ElmBtClone;
        /// <summary>
        /// Receives selectNode when the user confirms the jump in button_Click.
        /// </summary>
        private ApplicationTree applicationTree;
        #endregion  

        /// <summary>
        /// Created lazily by helpButton_Click and reused for as long as it can still take focus.
        /// </summary>
        private InfoForm infoForm;
        private string dataFileDir;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        
        /// <summary>
        /// The order of Controls.Add sets the flow order of the buttons. Tactrix13BT, VAGKKLBT and
        /// FakeELMBT have no AccessibleName, so they keep their yellow or red BackColor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.Tactrix20BT = new System.Windows.Forms.Button();
            this.VTUWA020BT = new System.Windows.Forms.Button();
            this.VOLVO_DICE = new System.Windows.Forms.Button();
            this.ElmScan5BT = new System.Windows.Forms.Button();
            this.ObdLinkSXBT = new System.Windows.Forms.Button();
            this.LORBETOR4000BT = new System.Windows.Forms.Button();
            this.LORBETOR4000BBT = new System.Windows.Forms.Button();
            this.CanCaseBT = new System.Windows.Forms.Button();
            this.Tactrix13BT = new System.Windows.Forms.Button();
            this.VAGKKLBT = new System.Windows.Forms.Button();
            this.ElmBtClone = new System.Windows.Forms.Button();
            this.FakeELMBT = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.helpButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.Tactrix20BT);
            this.flowLayoutPanel1.Controls.Add(this.VTUWA020BT);
            this.flowLayoutPanel1.Controls.Add(this.VOLVO_DICE);
            this.flowLayoutPanel1.Controls.Add(this.CanCaseBT);
            this.flowLayoutPanel1.Controls.Add(this.ElmScan5BT);
            this.flowLayoutPanel1.Controls.Add(this.ObdLinkSXBT);
            this.flowLayoutPanel1.Controls.Add(this.LORBETOR4000BBT);
            this.flowLayoutPanel1.Controls.Add(this.LORBETOR4000BT);
            this.flowLayoutPanel1.Controls.Add(this.Tactrix13BT);
            this.flowLayoutPanel1.Controls.Add(this.VAGKKLBT);
            this.flowLayoutPanel1.Controls.Add(this.ElmBtClone);
            this.flowLayoutPanel1.Controls.Add(this.FakeELMBT);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 32);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(820, 470);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // Tactrix20BT
            // 
            this.Tactrix20BT.AccessibleName = "TACTRIX,op20pt32";
            this.Tactrix20BT.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Tactrix20BT.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.Tactrix20BT.Image = global::UserInterface.Properties.Resources.Tactrix_2_0;
            this.Tactrix20BT.Location = new System.Drawing.Point(3, 3);
            this.Tactrix20BT.Name = "Tactrix20BT";
            this.Tactrix20BT.Size = new System.Drawing.Size(190, 190);
            this.Tactrix20BT.TabIndex = 10;
            this.Tactrix20BT.Text = "Tactrix 2.0";
            this.Tactrix20BT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.Tactrix20BT.UseVisualStyleBackColor = true;
            // 
            // VTUWA020BT
            // 
            this.VTUWA020BT.AccessibleName = "UWA,v3p04P32";
            this.VTUWA020BT.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VTUWA020BT.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.VTUWA020BT.Image = global::UserInterface.Properties.Resources.UWA020;
            this.VTUWA020BT.Location = new System.Drawing.Point(199, 3);
            this.VTUWA020BT.Name = "VTUWA020BT";
            this.VTUWA020BT.Size = new System.Drawing.Size(190, 190);
            this.VTUWA020BT.TabIndex = 11;
            this.VTUWA020BT.Text = "Volvo UWA 020";
            this.VTUWA020BT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.VTUWA020BT.UseVisualStyleBackColor = true;
            // 
            // VOLVO_DICE
            // 
            this.VOLVO_DICE.AccessibleName = "DICE,TSDiCE32";
            this.VOLVO_DICE.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VOLVO_DICE.ForeColor = System.Drawing.Color.White;
            this.VOLVO_DICE.Image = global::UserInterface.Properties.Resources.VOLVO_DICE2;
            this.VOLVO_DICE.Location = new System.Drawing.Point(395, 3);
            this.VOLVO_DICE.Name = "VOLVO_DICE";
            this.VOLVO_DICE.Size = new System.Drawing.Size(190, 190);
            this.VOLVO_DICE.TabIndex = 12;
            this.VOLVO_DICE.Text = "Volvo DICE";
            this.VOLVO_DICE.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.VOLVO_DICE.UseVisualStyleBackColor = true;
            // 
            // ElmScan5BT
            // 
            this.ElmScan5BT.AccessibleName = "ELM";
            this.ElmScan5BT.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ElmScan5BT.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.ElmScan5BT.Image = global::UserInterface.Properties.Resources.ElmScan5;
            this.ElmScan5BT.Location = new System.Drawing.Point(3, 199);
            this.ElmScan5BT.Name = "ElmScan5BT";
            this.ElmScan5BT.Size = new System.Drawing.Size(190, 190);
            this.ElmScan5BT.TabIndex = 13;
            this.ElmScan5BT.Text = "ElmScan 5";
            this.ElmScan5BT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.ElmScan5BT.UseVisualStyleBackColor = true;
            // 
            // ObdLinkSXBT
            // 
            this.ObdLinkSXBT.AccessibleName = "ELM";
            this.ObdLinkSXBT.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ObdLinkSXBT.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.ObdLinkSXBT.Image = global::UserInterface.Properties.Resources.ObdLinkSX;
            this.ObdLinkSXBT.Location = new System.Drawing.Point(199, 199);
            this.ObdLinkSXBT.Name = "ObdLinkSXBT";
            this.ObdLinkSXBT.Size = new System.Drawing.Size(190, 190);
            this.ObdLinkSXBT.TabIndex = 14;
            this.ObdLinkSXBT.Text = "ObdLink SX";
            this.ObdLinkSXBT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.ObdLinkSXBT.UseVisualStyleBackColor = true;
            // 
            // LORBETOR4000BT
            // 
            this.LORBETOR4000BT.AccessibleName = "LORBETOR";
            this.LORBETOR4000BT.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LORBETOR4000BT.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.LORBETOR4000BT.Image = global::UserInterface.Properties.Resources.LORBETOR4000;
            this.LORBETOR4000BT.Location = new System.Drawing.Point(591, 199);
            this.LORBETOR4000BT.Name = "LORBETOR4000BT";
            this.LORBETOR4000BT.Size = new System.Drawing.Size(190, 190);
            this.LORBETOR4000BT.TabIndex = 15;
            this.LORBETOR4000BT.Text = "LORBETOR4000";
            this.LORBETOR4000BT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.LORBETOR4000BT.UseVisualStyleBackColor = true;
            // 
            // LORBETOR4000BBT
            // 
            this.LORBETOR4000BBT.AccessibleName = "LORBETOR";
            this.LORBETOR4000BBT.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LORBETOR4000BBT.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.LORBETOR4000BBT.Image = global::UserInterface.Properties.Resources.LORBETOR4000B;
            this.LORBETOR4000BBT.Location = new System.Drawing.Point(395, 199);
            this.LORBETOR4000BBT.Name = "LORBETOR4000BBT";
            this.LORBETOR4000BBT.Size = new System.Drawing.Size(190, 190);
            this.LORBETOR4000BBT.TabIndex = 16;
            this.LORBETOR4000BBT.Text = "LORBETOR4000B";
            this.LORBETOR4000BBT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.LORBETOR4000BBT.UseVisualStyleBackColor = true;
            // 
            // CanCaseBT
            // 
            this.CanCaseBT.AccessibleName = "CanCase,CANEmul";
            this.CanCaseBT.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CanCaseBT.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.CanCaseBT.Image = global::UserInterface.Properties.Resources.CanCase;
            this.CanCaseBT.Location = new System.Drawing.Point(591, 3);
            this.CanCaseBT.Name = "CanCaseBT";
            this.CanCaseBT.Size = new System.Drawing.Size(190, 190);
            this.CanCaseBT.TabIndex = 20;
            this.CanCaseBT.Text = "Can Case";
            this.CanCaseBT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.CanCaseBT.UseVisualStyleBackColor = true;
            // 
            // Tactrix13BT
            // 
            this.Tactrix13BT.BackColor = System.Drawing.Color.Yellow;
            this.Tactrix13BT.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Tactrix13BT.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.Tactrix13BT.Image = global::UserInterface.Properties.Resources.Tactrix_1_3;
            this.Tactrix13BT.Location = new System.Drawing.Point(3, 395);
            this.Tactrix13BT.Name = "Tactrix13BT";
            this.Tactrix13BT.Size = new System.Drawing.Size(190, 190);
            this.Tactrix13BT.TabIndex = 17;
            this.Tactrix13BT.Text = "Tactrix 1.3";
            this.Tactrix13BT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.Tactrix13BT.UseVisualStyleBackColor = false;
            // 
            // VAGKKLBT
            // 
            this.VAGKKLBT.BackColor = System.Drawing.Color.Yellow;
            this.VAGKKLBT.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VAGKKLBT.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.VAGKKLBT.Image = global::UserInterface.Properties.Resources.VagKKL;
            this.VAGKKLBT.Location = new System.Drawing.Point(199, 395);
            this.VAGKKLBT.Name = "VAGKKLBT";
            this.VAGKKLBT.Size = new System.Drawing.Size(190, 190);
            this.VAGKKLBT.TabIndex = 18;
            this.VAGKKLBT.Text = "Vag-COM KKL";
            this.VAGKKLBT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.VAGKKLBT.UseVisualStyleBackColor = false;
            // 
            // ElmBtClone
            // 
            this.ElmBtClone.AccessibleName = "ELM";
            this.ElmBtClone.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ElmBtClone.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.ElmBtClone.Image = global::UserInterface.Properties.Resources.ELM327CLONE_BT;
            this.ElmBtClone.Location = new System.Drawing.Point(395, 395);
            this.ElmBtClone.Name = "ElmBtClone";
            this.ElmBtClone.Size = new System.Drawing.Size(190, 190);
            this.ElmBtClone.TabIndex = 21;
            this.ElmBtClone.Text = "ELM BT Clone";
            this.ElmBtClone.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.ElmBtClone.UseVisualStyleBackColor = true;
            // 
            // FakeELMBT
            // 
            this.FakeELMBT.BackColor = System.Drawing.Color.Red;
            this.FakeELMBT.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FakeELMBT.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.FakeELMBT.Image = global::UserInterface.Properties.Resources.Fake;
            this.FakeELMBT.Location = new System.Drawing.Point(591, 395);
            this.FakeELMBT.Name = "FakeELMBT";
            this.FakeELMBT.Size = new System.Drawing.Size(190, 190);
            this.FakeELMBT.TabIndex = 19;
            this.FakeELMBT.Text = "Fake ELM";
            this.FakeELMBT.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.FakeELMBT.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Georgia", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(316, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(161, 23);
            this.label1.TabIndex = 3;
            this.label1.Text = "Known Devices";
            // 
            // helpButton
            // 
            this.helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.helpButton.Image = global::UserInterface.Properties.Resources.help;
            this.helpButton.Location = new System.Drawing.Point(788, 3);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(29, 23);
            this.helpButton.TabIndex = 99;
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // FirstPagePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "FirstPagePanel";
            this.Size = new System.Drawing.Size(820, 502);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The result is itself valid RTF, so callers pass it on exactly as they would a loaded
        /// file.
        /// </summary>
        private static string getErrorMessage(string fileName)
        {
            // Backslashes are doubled because RTF reads a single backslash as the start of a
            // control word. For example, Data\Texts\X.rtf becomes Data\\Texts\\X.rtf.
            return ERRTXT_PART1 + fileName.Replace(@"\", @"\\") + ERRTXT_PART2;
        }

        /// <summary>
        /// Throws if the file cannot be opened, and callers fall back to the RTF error text.
        /// </summary>
        private static string loadTextFromFile(string fileName)
        {
            string retValue = string.Empty;

            // The constructor runs outside the try, so if opening fails there is no reader to
            // close and the exception reaches the caller.
            StreamReader reader = new StreamReader(fileName);
            try
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    // Every line, including the last, gets a CRLF ending. An empty file yields an
                    // empty string.
                    retValue = retValue + line + "\r\n";
                }
            }
            finally
            {
                // Closing in finally also releases the file when ReadLine throws partway through.
                reader.Close();
            }

            return retValue;
        }

        /// <summary>
        /// Needs infoForm to be non-null, which helpButton_Click ensures by creating the form just
        /// before calling this.
        /// </summary>
        private void addInfoText()
        {
            string txt = string.Empty;

            string fileName = this.dataFileDir + INFO_FILE;
            try
            {

                string ivText = FirstPagePanel.loadTextFromFile(fileName);
                txt = ivText;
            }
            catch
            {
                txt = FirstPagePanel.getErrorMessage(fileName);
            }

            this.infoForm.setText(txt);
        }

        /// <summary>
        /// Wired in the constructor to every button inside flowLayoutPanel1.
        /// </summary>
        private void button_Click(object sender, System.EventArgs e)
        {
            if (sender is Button)
            {
                Button btn = (Button)sender;

                string txt;

                // The description file is looked up by the button's Name, so renaming a button in
                // the designer also means renaming its .rtf. dataFileDir is concatenated directly,
                // so it must end with a path separator.
                string fileName = this.dataFileDir + @"Texts\" + btn.Name + ".rtf";
                try
                {
                    string ivText = FirstPagePanel.loadTextFromFile(fileName);
                    txt = ivText;
                }
                catch
                {
                    txt = FirstPagePanel.getErrorMessage(fileName);
                }

                // The dialog is disposed in finally even if Show or the tree selection throws.
                MyInfoBox dlg = new MyInfoBox();
                
                
                try
                {
                    // buttonState tells Show whether to offer the jump. For CanCaseBT with only
                    // "CANEmul" registered, "CanCase" is skipped and key becomes "CANEmul".
                    bool buttonState = false;
                    string key = null;

                    if (!string.IsNullOrEmpty(btn.AccessibleName))
                    {
                        string[] keys = btn.AccessibleName.Split(',');
                        foreach (string s in keys)
                        {
                            if (this.interfaceNodes.ContainsKey(s))
                            {
                                buttonState = true;
                                key = s;
                                break;
                            }
                        }
                    }

                    if (dlg.Show("Information", "About " + btn.Text, txt, buttonState) == DialogResult.OK)
                    {
                        // Uses the key found by the search above, so the selected node belongs to
                        // the first registered entry in AccessibleName order.
                        TreeNode node = this.interfaceNodes[key];
                        this.applicationTree.selectNode(node);
                    }
                }
                finally
                {
                    dlg.Dispose();
                }
            }
        }

        /// <summary>
        /// Wired in InitializeComponent, because helpButton is outside flowLayoutPanel1.
        /// </summary>
        private void helpButton_Click(object sender, System.EventArgs e)
        {
            // A closed InfoForm can no longer take focus, so a new one is built and its text is
            // loaded only then.
            if ((this.infoForm == null) || (!this.infoForm.CanFocus))
            {
                this.infoForm = new InfoForm();
                this.addInfoText();                
            }

            // This restores the window if the user minimised it.
            this.infoForm.WindowState = FormWindowState.Normal;

            // Show is non-modal, so the user can keep using the panel while the info window is
            // open.
            this.infoForm.Show();

            // Focus brings an InfoForm that is already open in front of other windows.
            this.infoForm.Focus();
        }

    }
}
