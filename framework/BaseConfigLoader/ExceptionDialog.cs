/*
 * Shows an exception and its chain of inner exceptions in a modal form, one at a time.
 * SetException flattens the chain into a list and starts at its innermost entry. The Previous and
 * Next buttons, or Ctrl+Left and Ctrl+Right, move through that list, and DisplayException fills
 * the message, call stack and source fields. Copying builds one text from the whole list plus the
 * extra text, puts it on the clipboard from a separate STA thread, writes it to a file and opens
 * that file. The static file path set through SetExceptionFilePath is shared by every instance.
 */
using System;//NOPMD
using System.IO;
using System.Drawing; //NOPMD
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel; //NOPMD
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using Microsoft.Win32.SafeHandles;

using Callalor.DDP.CoreServices;
using Callalor.DDP.BaseUtils.Utils;
using System.Runtime;
using System.Runtime.Remoting;
using System.Security;
using System.Text;

namespace Callalor.DDP.BaseConfigLoader
{
	/// <summary>
	/// Dialog displaying an exception and its inner exceptions.
	/// </summary>
	public class ExceptionDialog : Form
	{
	 	/// <summary>
	 	/// Static, so one value serves all dialogs; an empty string makes the copy handler fall
	 	/// back to a file in the temp directory.
	 	/// </summary>
	 	private static string _filePath = string.Empty;
		#region Private fields
		private IContainer components;

		private Button _btnClose;

		private TabControl _tabControl;

		private TextBox _lblDescription;

		private TabPage _tabPage1;
		private TabPage _tabPage2;
		private TextBox _lblCallStack;
		private Panel _panel;
		private PictureBox _pictureBox;
		private Button _btnCopyInfoToNotepad;
		/// <summary>
		/// Holds the outermost exception at index 0 and the innermost at the last index; _index
		/// stays -1 until SetException runs.
		/// </summary>
		private readonly List<Exception> _exceptions;
		private int _index = -1;
		private string _extraText = string.Empty;
			private Button _btnNext;

		private Button _btnPrevious;

		private Label _lblSource;
		private TextBox _textBoxExtra;
		private string _exceptionString = string.Empty;
		private Thread _copyClipBoardThread;
		#endregion

		#region ctor/dtor
		public ExceptionDialog() {
			InitializeComponent();
			// Mono: a text box that gets its window with its text already in it scrolls to the
			// caret before it knows its size (the call stack, when its tab is first selected), and
			// Mono's ScrollWindow then waits for an X event that the UI thread of another desktop
			// or of the splash screen can take first: the dialog hangs. So the call stack box gets
			// its window now, while it is empty.
			IntPtr callStackWindow = _lblCallStack.Handle;

			_textBoxExtra.Visible	 = false;
			_textBoxExtra.Text 		 = string.Empty;

			_exceptions = new List<Exception>();

			// Default title, can be overridden because it's configuration dependent
			string title = string.Empty;
			// The cast with as yields null when no such service is registered or it has another
			// type, and the process-name fallback then supplies the title.
			IBrandingManagerService brandingService = CoreServiceManager.GetInstance().GetCoreService(
				"{77DCA585-42A4-43be-937D-2659B66C7F11}") as IBrandingManagerService;
			if (brandingService != null) {
				title = brandingService.GetString("ProductName");;
			} else {
				Process currentProcess = Process.GetCurrentProcess();
				if(currentProcess.MainModule != null) {
					string fileName = Path.GetFileNameWithoutExtension(currentProcess.MainModule.FileName);
					// The comparison ignores case, and Substring(4) drops exactly the four prefix
					// characters, so "DDP.Editor" becomes "Editor".
					if(fileName.ToLower().StartsWith("ddp.")) {
						fileName = fileName.Substring(4);
					}
					title = fileName;
				}
			}
			if(string.IsNullOrEmpty(title) == false) {
				Text = title;
			}
			Icon = null;

			// Taken after InitializeComponent has applied the resource size, so the user cannot
			// shrink the form below its designed layout.
			MinimumSize = Size; // Set minimum size

			// Display the branding image only if the default branding is used
			if (brandingService == null || brandingService.UsesDefaultBranding == false) {
				_pictureBox.Image = null;
			} else {
				Bitmap bitmap = brandingService.GetBitmap("ExceptionDialogImage");
				if(bitmap != null) _pictureBox.Image = bitmap;
			}			
		}

		public void SetExtraText(string extraText) {
			// Null and empty are both stored as an empty string, so the copied description never
			// gets a null extra text, and the box is hidden.
			bool isUsed = string.IsNullOrEmpty(extraText) == false;
			if(isUsed == false) extraText = string.Empty;
			_extraText = extraText;
			_textBoxExtra.Text = extraText;
			_textBoxExtra.Visible = isUsed;
		}

		public void SetException(Exception ex) {
			if ( ex == null ) {
				throw new ArgumentNullException("ex");
			}

			// Clearing first makes repeated calls replace the chain. For example, A wrapping B
			// wrapping C gives [A, B, C]: _index becomes 2, C is shown, Previous is enabled and
			// Next is disabled.
			_exceptions.Clear();
			while ( ex != null ) {
				_exceptions.Add(ex);
				ex = ex.InnerException;
			}

			_index = _exceptions.Count - 1;
			DisplayException(_exceptions[_index]);

			_btnPrevious.Enabled = (_exceptions.Count >1);
			_btnNext.Enabled = false;
		}

		protected void DisplayException(Exception ex)
		{
			// Null pattern, display an empty exception message
			if ( ex==null ) {
				_lblDescription.Text = string.Empty;
				_lblCallStack.Text = string.Empty;
				_lblSource.Text = string.Empty;
				return;
			}

			if(ex.Message != null) {
				_lblDescription.Lines = ex.Message.Split('\n');
			}

			if(ex.StackTrace != null) {
				_lblCallStack.Text = ExceptionFormatHelper.FormatStackTrace(ex.StackTrace);	
			}
			else {
				_lblCallStack.Text = string.Empty;
			}
			
			if(ex.Source != null) {
				// Keeps only the part after the last dot, so a source of "X.Y.Z" shows "Z"; a
				// source with no dot is shown whole.
				int index = ex.Source.LastIndexOf('.');
				if(index < 0) {
					_lblSource.Text = ex.Source;
				} else {
					_lblSource.Text = ex.Source.Substring(index + 1);
				}
				
			}
			else {
				_lblSource.Text = string.Empty;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Methods
		private void CopyToClipboard()
		{
			try
			{
				// tried to find out user read/write permission for clipboard via 
				// ClipboardPermissionAttribute and ClipboardPermission class but they are not working properly
				// therefore call of Clipboard.SetDataObject() is encapsulated into a try/catch section to handle all exceptions
				Clipboard.SetDataObject(_exceptionString, true, 5, 100);
			}
			catch {
			}
		}
		#endregion

		#region Member properties


		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionDialog));
			this._lblSource = new System.Windows.Forms.Label();
			this._btnClose = new System.Windows.Forms.Button();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._tabPage1 = new System.Windows.Forms.TabPage();
			this._lblDescription = new System.Windows.Forms.TextBox();
			this._tabPage2 = new System.Windows.Forms.TabPage();
			this._lblCallStack = new System.Windows.Forms.TextBox();
			this._panel = new System.Windows.Forms.Panel();
			this._textBoxExtra = new System.Windows.Forms.TextBox();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._btnCopyInfoToNotepad = new System.Windows.Forms.Button();
			this._btnNext = new System.Windows.Forms.Button();
			this._btnPrevious = new System.Windows.Forms.Button();
			this._tabControl.SuspendLayout();
			this._tabPage1.SuspendLayout();
			this._tabPage2.SuspendLayout();
			this._panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _lblSource
			// 
			this._lblSource.AccessibleDescription = null;
			this._lblSource.AccessibleName = null;
			resources.ApplyResources(this._lblSource, "_lblSource");
			this._lblSource.BackColor = System.Drawing.Color.White;
			this._lblSource.Name = "_lblSource";
			// 
			// _btnClose
			// 
			this._btnClose.AccessibleDescription = null;
			this._btnClose.AccessibleName = null;
			resources.ApplyResources(this._btnClose, "_btnClose");
			this._btnClose.BackgroundImage = null;
			this._btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnClose.Font = null;
			this._btnClose.Name = "_btnClose";
			this._btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// _tabControl
			// 
			this._tabControl.AccessibleDescription = null;
			this._tabControl.AccessibleName = null;
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.BackgroundImage = null;
			this._tabControl.Controls.Add(this._tabPage1);
			this._tabControl.Controls.Add(this._tabPage2);
			this._tabControl.Font = null;
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _tabPage1
			// 
			this._tabPage1.AccessibleDescription = null;
			this._tabPage1.AccessibleName = null;
			resources.ApplyResources(this._tabPage1, "_tabPage1");
			this._tabPage1.BackgroundImage = null;
			this._tabPage1.Controls.Add(this._lblDescription);
			this._tabPage1.Font = null;
			this._tabPage1.Name = "_tabPage1";
			this._tabPage1.UseVisualStyleBackColor = true;
			// 
			// _lblDescription
			// 
			this._lblDescription.AcceptsReturn = true;
			this._lblDescription.AccessibleDescription = null;
			this._lblDescription.AccessibleName = null;
			resources.ApplyResources(this._lblDescription, "_lblDescription");
			this._lblDescription.BackColor = System.Drawing.SystemColors.Window;
			this._lblDescription.BackgroundImage = null;
			this._lblDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._lblDescription.Font = null;
			this._lblDescription.ForeColor = System.Drawing.SystemColors.WindowText;
			this._lblDescription.Name = "_lblDescription";
			this._lblDescription.ReadOnly = true;
			// 
			// _tabPage2
			// 
			this._tabPage2.AccessibleDescription = null;
			this._tabPage2.AccessibleName = null;
			resources.ApplyResources(this._tabPage2, "_tabPage2");
			this._tabPage2.BackgroundImage = null;
			this._tabPage2.Controls.Add(this._lblCallStack);
			this._tabPage2.Font = null;
			this._tabPage2.Name = "_tabPage2";
			this._tabPage2.UseVisualStyleBackColor = true;
			// 
			// _lblCallStack
			// 
			this._lblCallStack.AcceptsReturn = true;
			this._lblCallStack.AccessibleDescription = null;
			this._lblCallStack.AccessibleName = null;
			resources.ApplyResources(this._lblCallStack, "_lblCallStack");
			this._lblCallStack.BackColor = System.Drawing.SystemColors.Window;
			this._lblCallStack.BackgroundImage = null;
			this._lblCallStack.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._lblCallStack.Font = null;
			this._lblCallStack.ForeColor = System.Drawing.SystemColors.WindowText;
			this._lblCallStack.Name = "_lblCallStack";
			this._lblCallStack.ReadOnly = true;
			// 
			// _panel
			// 
			this._panel.AccessibleDescription = null;
			this._panel.AccessibleName = null;
			resources.ApplyResources(this._panel, "_panel");
			this._panel.BackColor = System.Drawing.Color.White;
			this._panel.BackgroundImage = null;
			this._panel.Controls.Add(this._textBoxExtra);
			this._panel.Controls.Add(this._pictureBox);
			this._panel.Controls.Add(this._lblSource);
			this._panel.Font = null;
			this._panel.Name = "_panel";
			// 
			// _textBoxExtra
			// 
			this._textBoxExtra.AccessibleDescription = null;
			this._textBoxExtra.AccessibleName = null;
			resources.ApplyResources(this._textBoxExtra, "_textBoxExtra");
			this._textBoxExtra.BackColor = System.Drawing.Color.White;
			this._textBoxExtra.BackgroundImage = null;
			this._textBoxExtra.Font = null;
			this._textBoxExtra.Name = "_textBoxExtra";
			this._textBoxExtra.ReadOnly = true;
			// 
			// _pictureBox
			// 
			this._pictureBox.AccessibleDescription = null;
			this._pictureBox.AccessibleName = null;
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.BackgroundImage = null;
			this._pictureBox.Font = null;
			this._pictureBox.ImageLocation = null;
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.TabStop = false;
			// 
			// _btnCopyInfoToNotepad
			// 
			this._btnCopyInfoToNotepad.AccessibleDescription = null;
			this._btnCopyInfoToNotepad.AccessibleName = null;
			resources.ApplyResources(this._btnCopyInfoToNotepad, "_btnCopyInfoToNotepad");
			this._btnCopyInfoToNotepad.BackgroundImage = null;
			this._btnCopyInfoToNotepad.Font = null;
			this._btnCopyInfoToNotepad.Name = "_btnCopyInfoToNotepad";
			this._btnCopyInfoToNotepad.Click += new System.EventHandler(this.btnCopyToClipboard_Click);
			// 
			// _btnNext
			// 
			this._btnNext.AccessibleDescription = null;
			this._btnNext.AccessibleName = null;
			resources.ApplyResources(this._btnNext, "_btnNext");
			this._btnNext.BackgroundImage = null;
			this._btnNext.Font = null;
			this._btnNext.Name = "_btnNext";
			this._btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// _btnPrevious
			// 
			this._btnPrevious.AccessibleDescription = null;
			this._btnPrevious.AccessibleName = null;
			resources.ApplyResources(this._btnPrevious, "_btnPrevious");
			this._btnPrevious.BackgroundImage = null;
			this._btnPrevious.Font = null;
			this._btnPrevious.Name = "_btnPrevious";
			this._btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
			// 
			// ExceptionDialog
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.ControlBox = false;
			this.Controls.Add(this._btnPrevious);
			this.Controls.Add(this._btnNext);
			this.Controls.Add(this._btnCopyInfoToNotepad);
			this.Controls.Add(this._panel);
			this.Controls.Add(this._tabControl);
			this.Controls.Add(this._btnClose);
			this.Font = null;
			this.KeyPreview = true;
			this.Name = "ExceptionDialog";
			this.ShowInTaskbar = false;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ExceptionDialog_KeyDown);
			this._tabControl.ResumeLayout(false);
			this._tabPage1.ResumeLayout(false);
			this._tabPage1.PerformLayout();
			this._tabPage2.ResumeLayout(false);
			this._tabPage2.PerformLayout();
			this._panel.ResumeLayout(false);
			this._panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this.ResumeLayout(false);

		}

        private void ExceptionDialog_KeyDown(object sender, KeyEventArgs e) {
	        switch ( e.KeyCode )
	        {
		        case Keys.Left: // Left arrow
			        // Only Ctrl alone matches, since Modifiers must equal Control exactly;
			        // Ctrl+Shift+Left does nothing. The Enabled checks keep the shortcuts within
			        // the list bounds.
			        if ( _btnPrevious.Enabled && e.Modifiers == Keys.Control ) {
				        btnPrevious_Click(this, EventArgs.Empty);
			            e.Handled = true;
			        }
			        break;

		        case Keys.Right: // Right arrow
			        if ( _btnNext.Enabled && e.Modifiers == Keys.Control ) {
				        btnNext_Click(this, EventArgs.Empty);
				        e.Handled = true;
			        }
			        break;

		        case Keys.C: // C-Key
			        if ( e.Modifiers == Keys.Control ) {
				        // Ctrl+C runs the full copy action, which also writes the file and opens
				        // it, not only the clipboard copy.
				        btnCopyToClipboard_Click(this, EventArgs.Empty);
				        e.Handled = true;
			        }
			        break;
	        }
		}

		private void btnPrevious_Click(object sender, EventArgs e)
		{
			// Moves toward the outer exceptions; once index 0 is reached Previous is disabled, and
			// Next is always enabled afterwards.
			if (_index > 0) {
				_index--;
				DisplayException(_exceptions[_index]);
			}
			if (_index == 0) {
				_btnPrevious.Enabled = false;
			}
			_btnNext.Enabled = true;
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			// Moves toward the inner exceptions and disables Next on the last entry, mirroring
			// btnPrevious_Click.
			if (_index < _exceptions.Count - 1) {
				_index++;
				DisplayException(_exceptions[_index]);
			}
			if (_index == _exceptions.Count-1) {
				_btnNext.Enabled = false;
			}
			_btnPrevious.Enabled = true;
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnCopyToClipboard_Click(object sender, EventArgs e)
		{
			try {
				string text = string.Empty;
				try {
					text = ExceptionFormatHelper.GetExceptionDescription(_exceptions, _extraText);

					// The field hands the text to CopyToClipboard, which takes no arguments
					// because it runs as a ThreadStart.
					_exceptionString = text;

					// copy to clipboard must be done in a new thread with STA mode set to be safe
					_copyClipBoardThread = new Thread(new ThreadStart(CopyToClipboard));
					_copyClipBoardThread.SetApartmentState(ApartmentState.STA);
					_copyClipBoardThread.Name = "CopyToClipboard";
					_copyClipBoardThread.Start();
					// Join blocks the UI thread until the clipboard copy ends, so the file is
					// written only after that.
					_copyClipBoardThread.Join();
				}	
				catch(Exception ex) {
					MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally {
					if (_copyClipBoardThread != null) {
						_copyClipBoardThread.Abort();
						_copyClipBoardThread = null;	
					}
				}

			    // The file is written even if building the text or copying failed, in which case
			    // it may be empty; each call overwrites the file set by SetExceptionFilePath, or
			    // else the same temp file.
			    string fileName = string.IsNullOrEmpty(_filePath) ? Path.Combine(Path.GetTempPath(), "ExceptionInfo.txt") : _filePath;
			    using (StreamWriter writer = new StreamWriter(fileName, false)) {
			        writer.Write(text);
			    }
			    // notepad.exe exists only on Windows; elsewhere the file is opened with the
			    // desktop's default program for text files.
			    if (Environment.OSVersion.Platform == PlatformID.Unix) {
			        Process.Start(fileName);
			    } else {
			        Process.Start("notepad.exe", fileName);
			    }
			}
			catch(Exception ex) {
				MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Affects every later copy from any dialog, and passing null or an empty string returns to
		/// the temp file.
		/// </summary>
		public static void SetExceptionFilePath(string file) {
		    _filePath = file;
		}
		#endregion
	}
}
