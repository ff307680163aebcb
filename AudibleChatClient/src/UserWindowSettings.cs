/*
 * A dialog lets the user pick a font, size, text colour, window colour and form colour. It
 * previews these on a sample label and on the form's own background. On Save it writes them to
 * static fields of both PublicRoom and PrivateRoom, so both room types take one shared look. Each
 * constructor fills the five combo boxes first. The public-room constructor then stores the
 * current look, which Load copies into the boxes. Use Defaults fills the boxes with fixed values
 * and raises a flag that makes Save use system colours, and any later pick in a box lowers it.
 */
using System;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;


namespace AudibleChatClient
{
    public partial class UserWindowSettings : Form
    {
        private PublicRoom _pPub;

        private PrivateRoom _pPriv;

        private bool pub = false;

        private bool priv = false;

        /// <summary>
        /// FontConverter turns a family-name string into a Font. Save and the font preview both use
        /// it.
        /// </summary>
        FontConverter cvt = new FontConverter();

        private Font font;
        private Font fontSize;
        private Color fontColor;
        private Color formColor;
        private Color windowColor;

        /// <summary>
        /// This flag is set only by Use Defaults and cleared by any combo box pick. While it is
        /// set, Save uses the system colours instead of the colour box text.
        /// </summary>
        private bool defaults = false;

        /// <summary>
        /// The current look comes in here. fontSize carries both the family and the size, and Load
        /// checks it to decide whether to restore them.
        /// </summary>
        public UserWindowSettings(PublicRoom parent, Font _font, Color _fontColor, Font _fontSize, Color _windowColor, Color _formColor)
        {
            InitializeComponent();
            this.InitComboBoxes();
            _pPub = parent;
            pub = true;
            this.font = _font;
            this.fontSize = _fontSize;
            this.fontColor = _fontColor;
            this.formColor = _formColor;
            this.windowColor = _windowColor;
        }

        /// <summary>
        /// No look is passed here, so fontSize stays null and Load shows the system window and
        /// control colours.
        /// </summary>
        public UserWindowSettings(PrivateRoom parent)
        {
            InitializeComponent();
            this.InitComboBoxes();
            _pPriv = parent;
            priv = true;
        }

        public void InitComboBoxes()
        {
            this.initFontBox();
            this.initFontSizeBox();
            this.initFontColorBox();
            this.initWindowColor();
            this.initFormColor();
        }

        public void initFontBox()
        {
            // Only families with a Regular style are listed, because the Font constructors used
            // for preview and Save build Regular fonts, which throws for families without that
            // style.
            cmbFont.DataSource = FontFamily.Families.Where(p => p.IsStyleAvailable(FontStyle.Regular)).ToList();

            cmbFont.DisplayMember = "Name";
        }

        public void initFontSizeBox()
        {
            cmbFontSize.Text = "8";
             // The list offers sizes from 6 to 99 points.
             for (int x = 6; x < 100; x++)
            {
                cmbFontSize.Items.Add(x);
            }    
        }

        public void initFontColorBox()
        {
            bool first = true;
            foreach (var c in Enum.GetValues(typeof(KnownColor)))
            {
                var cApp = Color.FromKnownColor((KnownColor)c);
                // System colours such as Window or Control are skipped, so each list holds only
                // fixed named colours.
                if (!cApp.IsSystemColor)
                {
                    cmbFontColor.Items.Add(cApp);
                    if (first)
                    {
                        // The text is set once, when the first colour is added. The window and
                        // form boxes instead show the first listed colour's own name.
                        cmbFontColor.Text = "Black";
                        first = false;
                    }
                }
            }   
        }

        public void initWindowColor()
        {
            bool first = true;
            foreach (var c in Enum.GetValues(typeof(KnownColor)))
            {
                var cApp = Color.FromKnownColor((KnownColor)c);
                if (!cApp.IsSystemColor)
                {
                    cmbWindowColor.Items.Add(cApp);
                    if (first)
                    {
                        cmbWindowColor.Text = cApp.Name;
                        first = false;
                    }
                }
            }  
        }

        public void initFormColor()
        {
            bool first = true;
            foreach (var c in Enum.GetValues(typeof(KnownColor)))
            {
                var cApp = Color.FromKnownColor((KnownColor)c);
                if(!cApp.IsSystemColor)
                {
                    // Here the text is set before the first item is added.
                    if(first)
                    {
                        cmbFormColor.Text = cApp.Name;
                        first = false;
                    }
                    cmbFormColor.Items.Add(cApp);
                }
            }  
        }
        private void UserWindowSettings_Load(object sender, EventArgs e)
        {
            // The look passed in is shown, so that Save keeps what is not changed. Before any look is
            // saved, the windows have the system's colours, which a form can take, not Transparent.
            if (fontSize != null)
            {
                // fontSize also supplies the family, since it carries both.
                cmbFont.Text = fontSize.FontFamily.Name;
                cmbFontSize.Text = fontSize.Size.ToString();
                cmbFontColor.Text = fontColor.Name;
                cmbWindowColor.Text = windowColor.Name;
                cmbFormColor.Text = formColor.Name;
            }
            else
            {
                cmbWindowColor.Text = SystemColors.Window.Name;
                cmbFormColor.Text = SystemColors.Control.Name;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // A name FontConverter cannot parse falls back to Arial.
                PublicRoom._font = cvt.ConvertFromString(cmbFont.Text) as Font;
                PrivateRoom._font = cvt.ConvertFromString(cmbFont.Text) as Font;
            }
            catch
            {
                PublicRoom._font = cvt.ConvertFromString("Arial") as Font;
                PrivateRoom._font = cvt.ConvertFromString("Arial") as Font;
            }
            PublicRoom._fontColor = Color.FromName(cmbFontColor.Text);
            PrivateRoom._fontColor = Color.FromName(cmbFontColor.Text);
            try
            {
                // Size text that is not a whole number makes Convert.ToInt16 throw, and 8 points
                // is used. For example, "8.25" from a restored 8.25 pt font falls back to 8.
                PublicRoom._fontSize = new Font(cmbFont.Text, Convert.ToInt16(cmbFontSize.Text));
                PrivateRoom._fontSize = new Font(cmbFont.Text, Convert.ToInt16(cmbFontSize.Text));
            }
            catch
            {
                PublicRoom._fontSize = new Font(cmbFont.Text, 8);
                PrivateRoom._fontSize = new Font(cmbFont.Text, 8);
            }
            if (defaults)
            {
                // Control and Window are the colours a form and its windows show before any look
                // is saved.
                PublicRoom._formColor = SystemColors.Control;
                PrivateRoom._formColor = SystemColors.Control;
                PublicRoom._windowColor = SystemColors.Window;
                PrivateRoom._windowColor = SystemColors.Window;
            }
            else
            {
            PublicRoom._formColor = Color.FromName(cmbFormColor.Text);
            PrivateRoom._formColor = Color.FromName(cmbFormColor.Text);
            PublicRoom._windowColor = Color.FromName(cmbWindowColor.Text);
            PrivateRoom._windowColor = Color.FromName(cmbWindowColor.Text);
            }
            this.Close();
        }

        private void cmbFormColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            defaults = false;
            try
            {
                // A form rejects a Transparent background with an exception. The empty catch
                // ignores it, so the previous background stays.
                this.BackColor = Color.FromName(cmbFormColor.Text);
                this.Refresh();
            }
            catch
            {
            }
        }

        private void cmbWindowColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            defaults = false;
            label1.BackColor = Color.FromName(cmbWindowColor.Text);
        }

        private void cmbFontColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            defaults = false;
            label1.ForeColor = Color.FromName(cmbFontColor.Text);
        }

        private void cmbFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            defaults = false;
            // The preview combines the font box's family with the chosen size.
            label1.Font = new Font(this.cmbFont.Text, Convert.ToInt16(this.cmbFontSize.Text));
        }

        private void cmbFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            defaults = false;
            try
            {
                label1.Font = cvt.ConvertFromString(this.cmbFont.Text) as Font;
            }
            catch
            {
            }
        }

        private void btnDefaults_Click(object sender, EventArgs e)
        {
            this.cmbFont.Text = "Microsoft Sans Serif";
            this.cmbFontSize.Text = "8";
            this.cmbFontColor.Text = "Black";
            this.cmbWindowColor.Text = "Transparent";
            this.cmbFormColor.Text = "Transparent";
            // The form is reset directly, because "Transparent" cannot become its background.
            this.BackColor = SystemColors.Control;
            // This is set last because setting the font and size text may select an item and raise
            // its handler, which clears the flag.
            this.defaults = true;
        }    
    }
}
