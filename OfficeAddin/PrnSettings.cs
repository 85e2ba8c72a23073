/*
 * Shows a modal dialog prefilled with a printer's file format, colour depth and e-mail switch, and
 * on OK stores the chosen values and whether any of them differs from those it opened with.
 * Callers pass list indexes to the constructor, show the dialog, then read the public fields,
 * which keep the opening values unless OK is clicked.
 */
using System;
using System.Windows.Forms;

namespace OfficeAddin
{
    /// <summary>The Print2Email printer's settings: file format, colour depth and
    /// sending the printout by e-mail. The list index is the value in and out.</summary>
    public class PrnSettings : Form
    {
        /// <summary>
        /// Written only by the OK click, so after Cancel on a new dialog it stays false.
        /// </summary>
        public bool m_bChanged;
        public int m_iFileFormat;
        public int m_iColorDepth;
        public bool m_bEnableMail;

        private Label lblPrinter;
        private Label lblFileFormat;
        private ComboBox cmbFileFormat;
        private Label lblColorDepth;
        private ComboBox cmbColorDepth;
        private CheckBox chkEnableMail;
        private Button btnOK;
        private Button btnCancel;

        public PrnSettings(int fileFormat, int colorDepth, bool enableMail, string printer)
        {
            InitializeComponent();
            m_iFileFormat = fileFormat;
            m_iColorDepth = colorDepth;
            m_bEnableMail = enableMail;
            lblPrinter.Text = "Printer: " + printer;
            // Setting an index outside -1 to 4 throws ArgumentOutOfRangeException; -1 leaves
            // nothing selected.
            cmbFileFormat.SelectedIndex = fileFormat;
            cmbColorDepth.SelectedIndex = colorDepth;
            chkEnableMail.Checked = enableMail;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Compared before the fields are overwritten; opened with 1, 2, false and closed with
            // colour depth 3 gives true.
            m_bChanged = cmbFileFormat.SelectedIndex != m_iFileFormat
                || cmbColorDepth.SelectedIndex != m_iColorDepth
                || chkEnableMail.Checked != m_bEnableMail;
            m_iFileFormat = cmbFileFormat.SelectedIndex;
            m_iColorDepth = cmbColorDepth.SelectedIndex;
            m_bEnableMail = chkEnableMail.Checked;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPrinter = new Label();
            this.lblFileFormat = new Label();
            this.cmbFileFormat = new ComboBox();
            this.lblColorDepth = new Label();
            this.cmbColorDepth = new ComboBox();
            this.chkEnableMail = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblPrinter.SetBounds(12, 12, 300, 20);
            this.lblFileFormat.SetBounds(12, 42, 100, 20);
            this.lblFileFormat.Text = "File format:";
            this.cmbFileFormat.SetBounds(120, 40, 190, 21);
            this.cmbFileFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFileFormat.Items.AddRange(new object[] { "PDF", "TIFF", "JPEG", "PNG", "BMP" });
            this.lblColorDepth.SetBounds(12, 72, 100, 20);
            this.lblColorDepth.Text = "Color depth:";
            this.cmbColorDepth.SetBounds(120, 70, 190, 21);
            this.cmbColorDepth.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbColorDepth.Items.AddRange(new object[] { "Monochrome", "16 colors", "256 colors", "True color", "Grayscale" });
            this.chkEnableMail.SetBounds(12, 102, 300, 20);
            this.chkEnableMail.Text = "Send the printout by e-mail";
            this.btnOK.SetBounds(154, 134, 75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.SetBounds(235, 134, 75, 23);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(324, 170);
            this.Controls.AddRange(new Control[] { this.lblPrinter, this.lblFileFormat, this.cmbFileFormat,
                this.lblColorDepth, this.cmbColorDepth, this.chkEnableMail, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Print2Email Server Printer Settings";
            this.ResumeLayout(false);
        }
    }
}
