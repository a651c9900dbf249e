/*
 * Modal dialog that edits the project description as lines in a multi-line text box. The caller
 * passes a ProjectProperties by ref. ShowDialog loads its lines and disables editing and OK when
 * the caller or the project is read-only. It writes the edited lines back only when the user
 * confirms with OK. Help from the button or a help request goes through one method that logs
 * errors instead of throwing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using OEMFDTContainer.Runtime;

namespace OEMFDTContainer.Controls
{
    internal class ProjectPropertiesDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox commentTextBox;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components;

        internal ProjectPropertiesDialog()
        {
            InitializeComponent();
            // Set after layout is built, so the form cannot be resized smaller than its designed
            // size.
            this.MinimumSize = Size;
            // The help button is shown only when help exists for this form.
            btnHelp.Visible = UtilityManager.IsHelpAvailableForControl( this );
        }

        private void btnHelp_Click(object sender, System.EventArgs eventArgs)
        {
            ShowHelp();
        }

        private void ShowHelp ()
        {
            try
            {
                UtilityManager.ShowHelp( this.Name );
            }
            catch ( Exception exception )
            {
                // Help failures are logged rather than propagated, so a broken help call does not
                // escape the event handler.
                UtilityManager.LogEntryPointError( exception, this );
            }
        }

        private void OnHelpRequested ( object sender, HelpEventArgs args )
        {
            ShowHelp();
            // Marks the request as handled so it is not passed on to parent controls.
            args.Handled = true;
        }

        internal DialogResult ShowDialog( bool readOnly, IFrameProject frameProject, ref ProjectProperties projectProperties, IWin32Window owner )
        {
            // A null description keeps the text box's designer content.
            if ( projectProperties.m_projectDescription != null )
            {
                commentTextBox.Lines = projectProperties.m_projectDescription;
            }

            bool enableCommentDisplay = true;

            // Cancel stays enabled in read-only mode, so the dialog can always be closed without
            // changes.
            if ( readOnly ||
                ( frameProject.DataAccessMode == DataAccessModeEnum.ReadOnly ) )
            {
                enableCommentDisplay = false;
            }
            
            btnOK.Enabled = enableCommentDisplay;
            commentTextBox.Enabled = enableCommentDisplay;
            DialogResult result = ShowDialog( owner );

            // Check whether OK has been pressed.
            // If so, take over the edited description.
            if ( result == DialogResult.OK )
            {
                // Only OK copies the edited lines back. Cancel leaves the caller's struct
                // untouched.
                projectProperties.m_projectDescription = commentTextBox.Lines;
            }
            return result;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectPropertiesDialog));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.commentTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnHelp.BackgroundImage = null;
            this.btnHelp.Font = null;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.BackgroundImage = null;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Font = null;
            this.btnOK.Name = "btnOK";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            // 
            // commentTextBox
            // 
            this.commentTextBox.AcceptsReturn = true;
            resources.ApplyResources(this.commentTextBox, "commentTextBox");
            this.commentTextBox.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.commentTextBox.BackgroundImage = null;
            this.commentTextBox.Font = null;
            this.commentTextBox.Name = "commentTextBox";
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // ProjectPropertiesDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
            this.BackgroundImage = null;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.commentTextBox);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnHelp);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProjectPropertiesDialog";
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
