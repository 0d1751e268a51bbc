/*
 * Builds a Windows Forms window that turns a picture file into a multi-size icon. The picture
 * named by orgFileName is prepared three ways for the 240x240 box: shrunk to fit (Compress),
 * centre-cropped (CutBadFormat, then CutEdges) or letterboxed on the box background (Fitt). The
 * radio buttons choose which of comBm, cutBm or fitBm is shown and saved. Every builder ends in
 * MakeFakeIcons, which redraws the 16, 32 and 48 pixel previews, and clicking a picture while
 * transparency is on picks transparentColor. Saving writes the chosen sizes as 24-bit bitmaps into
 * the program's directory and hands that directory to the native CreateIcons function.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using System.IO;
using System.Reflection;

namespace DefaultNamespace
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox checkBox48;
		private System.Windows.Forms.RadioButton radioButtonCut;
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.Label labelTransparent;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.PictureBox pictureBoxIcon32;
		private System.Windows.Forms.MenuItem menuItemUpdate;
		private System.Windows.Forms.PictureBox pictureBoxIcon48;
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemOpen;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.LinkLabel linkLabelHomePage;
		private System.Windows.Forms.CheckBox checkBox32;
		private System.Windows.Forms.MenuItem menuItemLicense;
		private System.Windows.Forms.RadioButton radioButtonCompress;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.PictureBox pictureBoxBitmap;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.CheckBox checkBox16;
		private System.Windows.Forms.RadioButton radioButtonFitt;
		private System.Windows.Forms.PictureBox pictureBoxIcon16;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.CheckBox checkBoxTransparent;

		/// <summary>
		/// A relative path, so it resolves against the current directory. The constructor loads it
		/// at once, so startup needs a readable picture under this name, and ButtonOpenClick
		/// replaces it only with a file that loads as a Bitmap.
		/// </summary>
		private string orgFileName = "picture.bmp";
		private Bitmap orgBm = null;
		/// <summary>
		/// comBm can be the very same object as orgBm when the picture already fits the box, and
		/// fitBm can be the same object as comBm for square pictures, so disposing one of them can
		/// dispose another.
		/// </summary>
		private Bitmap comBm = null;
		/// <summary>
		/// Holds the square crop from CutBadFormat until CutEdges first replaces it with a copy
		/// sized to the box.
		/// </summary>
		private Bitmap cutBm = null;
		private Bitmap fitBm = null;

		string iconFileName = "";
		Splash splash = null;

		/// <summary>
		/// Compared by full ARGB value in MakeFakeIcons. It is set by clicking a picture and is
		/// overwritten with the box background colour when saving in Fit mode.
		/// </summary>
		Color transparentColor = Color.White;

		public MainForm()
		{
			InitializeComponent();
			
			// The splash is shown modally, so construction waits until it closes.
			splash = new Splash(1500);
			splash.ShowDialog();

			// Offers the update page only on days 6, 12, 18, 24 and 30 of a month.
			if(DateTime.Today.Day % 6 == 0)
			{
				DialogResult result = MessageBox.Show("Do you whant to check for a newer version of Easy Picture2Icon?", "Program update", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if(result == DialogResult.Yes)
				{
					try
					{
						System.Diagnostics.Process.Start("http://www.product-home.example");
					}
					catch
					{
						MessageBox.Show("Cannot show website try later.");
					}
				}
			}

			// All three builders run here because the designer checks Compress before its
			// CheckedChanged handler is attached, so no event builds them. Compress runs after
			// Fitt, so the box shows the compressed view that matches the checked button.
			// CutBadFormat fills cutBm, which CutEdges needs before its first use.
			Fitt();
			Compress();
			CutBadFormat();

			checkBox48.Checked = true;
			checkBox32.Checked = true;
			checkBox16.Checked = true;
		}

		/// <summary>
		/// Windows Forms and its common file dialogs need a single-threaded apartment.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new MainForm());
		}

		#region - Designer code -
		void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.checkBoxTransparent = new System.Windows.Forms.CheckBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.buttonSave = new System.Windows.Forms.Button();
			this.pictureBoxIcon16 = new System.Windows.Forms.PictureBox();
			this.radioButtonFitt = new System.Windows.Forms.RadioButton();
			this.checkBox16 = new System.Windows.Forms.CheckBox();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.pictureBoxBitmap = new System.Windows.Forms.PictureBox();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.radioButtonCompress = new System.Windows.Forms.RadioButton();
			this.menuItemLicense = new System.Windows.Forms.MenuItem();
			this.checkBox32 = new System.Windows.Forms.CheckBox();
			this.linkLabelHomePage = new System.Windows.Forms.LinkLabel();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemOpen = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.pictureBoxIcon48 = new System.Windows.Forms.PictureBox();
			this.menuItemUpdate = new System.Windows.Forms.MenuItem();
			this.pictureBoxIcon32 = new System.Windows.Forms.PictureBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.labelTransparent = new System.Windows.Forms.Label();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.radioButtonCut = new System.Windows.Forms.RadioButton();
			this.checkBox48 = new System.Windows.Forms.CheckBox();
			this.groupBox2.SuspendLayout();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkBoxTransparent
			// 
			this.checkBoxTransparent.Location = new System.Drawing.Point(288, 200);
			this.checkBoxTransparent.Name = "checkBoxTransparent";
			this.checkBoxTransparent.Size = new System.Drawing.Size(120, 24);
			this.checkBoxTransparent.TabIndex = 11;
			this.checkBoxTransparent.Text = "Transparent Color";
			this.checkBoxTransparent.CheckedChanged += new System.EventHandler(this.TransparentChanged);
			// 
			// buttonSave
			// 
			this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonSave.Location = new System.Drawing.Point(200, 320);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(80, 23);
			this.buttonSave.TabIndex = 7;
			this.buttonSave.Text = "Save Icon";
			this.buttonSave.Click += new System.EventHandler(this.ButtonSaveClick);
			// 
			// pictureBoxIcon16
			// 
			this.pictureBoxIcon16.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon16.Image")));
			this.pictureBoxIcon16.Location = new System.Drawing.Point(72, 32);
			this.pictureBoxIcon16.Name = "pictureBoxIcon16";
			this.pictureBoxIcon16.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxIcon16.TabIndex = 10;
			this.pictureBoxIcon16.TabStop = false;
			this.pictureBoxIcon16.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// radioButtonFitt
			// 
			this.radioButtonFitt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonFitt.Location = new System.Drawing.Point(208, 280);
			this.radioButtonFitt.Name = "radioButtonFitt";
			this.radioButtonFitt.Size = new System.Drawing.Size(56, 24);
			this.radioButtonFitt.TabIndex = 4;
			this.radioButtonFitt.TabStop = true;
			this.radioButtonFitt.Text = "Fit";
			this.radioButtonFitt.CheckedChanged += new System.EventHandler(this.RadioButtonFittCheckedChanged);
			// 
			// checkBox16
			// 
			this.checkBox16.Location = new System.Drawing.Point(8, 24);
			this.checkBox16.Name = "checkBox16";
			this.checkBox16.Size = new System.Drawing.Size(64, 24);
			this.checkBox16.TabIndex = 7;
			this.checkBox16.Text = "16 X 16";
			// 
			// pictureBoxBitmap
			// 
			this.pictureBoxBitmap.Location = new System.Drawing.Point(24, 24);
			this.pictureBoxBitmap.Name = "pictureBoxBitmap";
			this.pictureBoxBitmap.Size = new System.Drawing.Size(240, 240);
			this.pictureBoxBitmap.TabIndex = 1;
			this.pictureBoxBitmap.TabStop = false;
			this.pictureBoxBitmap.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile,
            this.menuItemHelp});
			// 
			// radioButtonCompress
			// 
			this.radioButtonCompress.Checked = true;
			this.radioButtonCompress.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonCompress.Location = new System.Drawing.Point(16, 280);
			this.radioButtonCompress.Name = "radioButtonCompress";
			this.radioButtonCompress.Size = new System.Drawing.Size(80, 24);
			this.radioButtonCompress.TabIndex = 2;
			this.radioButtonCompress.TabStop = true;
			this.radioButtonCompress.Text = "Compress";
			this.radioButtonCompress.CheckedChanged += new System.EventHandler(this.RadioButtonCompressCheckedChanged);
			// 
			// menuItemLicense
			// 
			this.menuItemLicense.Index = 2;
			this.menuItemLicense.Text = "&License";
			this.menuItemLicense.Click += new System.EventHandler(this.doLicense);
			// 
			// checkBox32
			// 
			this.checkBox32.Location = new System.Drawing.Point(8, 72);
			this.checkBox32.Name = "checkBox32";
			this.checkBox32.Size = new System.Drawing.Size(64, 24);
			this.checkBox32.TabIndex = 8;
			this.checkBox32.Text = "32 X 32";
			// 
			// linkLabelHomePage
			// 
			this.linkLabelHomePage.Location = new System.Drawing.Point(296, 288);
			this.linkLabelHomePage.Name = "linkLabelHomePage";
			this.linkLabelHomePage.Size = new System.Drawing.Size(120, 16);
			this.linkLabelHomePage.TabIndex = 10;
			this.linkLabelHomePage.TabStop = true;
			this.linkLabelHomePage.Text = "www.product-home.example";
			this.linkLabelHomePage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelHomePageLinkClicked);
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 2;
			this.menuItemExit.Text = "&Exit";
			this.menuItemExit.Click += new System.EventHandler(this.ButtonCloseClick);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 1;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAbout,
            this.menuItemUpdate,
            this.menuItemLicense});
			this.menuItemHelp.Text = "Help";
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 0;
			this.menuItemAbout.Text = "&About";
			this.menuItemAbout.Click += new System.EventHandler(this.showAbout);
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemOpen,
            this.menuItemSave,
            this.menuItemExit});
			this.menuItemFile.Text = "File";
			// 
			// menuItemOpen
			// 
			this.menuItemOpen.Index = 0;
			this.menuItemOpen.Text = "&Open";
			this.menuItemOpen.Click += new System.EventHandler(this.ButtonOpenClick);
			// 
			// menuItemSave
			// 
			this.menuItemSave.Index = 1;
			this.menuItemSave.Text = "&Save";
			this.menuItemSave.Click += new System.EventHandler(this.ButtonSaveClick);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.pictureBoxIcon48);
			this.groupBox2.Controls.Add(this.checkBox48);
			this.groupBox2.Controls.Add(this.pictureBoxIcon16);
			this.groupBox2.Controls.Add(this.checkBox32);
			this.groupBox2.Controls.Add(this.checkBox16);
			this.groupBox2.Controls.Add(this.pictureBoxIcon32);
			this.groupBox2.Location = new System.Drawing.Point(288, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(136, 184);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Icon sizes to include";
			// 
			// buttonOpen
			// 
			this.buttonOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOpen.Location = new System.Drawing.Point(112, 320);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new System.Drawing.Size(80, 23);
			this.buttonOpen.TabIndex = 6;
			this.buttonOpen.Text = "Open Picture";
			this.buttonOpen.Click += new System.EventHandler(this.ButtonOpenClick);
			// 
			// pictureBoxIcon48
			// 
			this.pictureBoxIcon48.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon48.Image")));
			this.pictureBoxIcon48.Location = new System.Drawing.Point(72, 128);
			this.pictureBoxIcon48.Name = "pictureBoxIcon48";
			this.pictureBoxIcon48.Size = new System.Drawing.Size(48, 48);
			this.pictureBoxIcon48.TabIndex = 12;
			this.pictureBoxIcon48.TabStop = false;
			this.pictureBoxIcon48.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// menuItemUpdate
			// 
			this.menuItemUpdate.Index = 1;
			this.menuItemUpdate.Text = "&Update";
			this.menuItemUpdate.Click += new System.EventHandler(this.doUpdate);
			// 
			// pictureBoxIcon32
			// 
			this.pictureBoxIcon32.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon32.Image")));
			this.pictureBoxIcon32.Location = new System.Drawing.Point(72, 80);
			this.pictureBoxIcon32.Name = "pictureBoxIcon32";
			this.pictureBoxIcon32.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxIcon32.TabIndex = 6;
			this.pictureBoxIcon32.TabStop = false;
			this.pictureBoxIcon32.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// buttonClose
			// 
			this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonClose.Location = new System.Drawing.Point(344, 320);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 8;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.ButtonCloseClick);
			// 
			// labelTransparent
			// 
			this.labelTransparent.Location = new System.Drawing.Point(296, 232);
			this.labelTransparent.Name = "labelTransparent";
			this.labelTransparent.Size = new System.Drawing.Size(120, 48);
			this.labelTransparent.TabIndex = 12;
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.radioButtonFitt);
			this.groupBox.Controls.Add(this.radioButtonCut);
			this.groupBox.Controls.Add(this.radioButtonCompress);
			this.groupBox.Location = new System.Drawing.Point(8, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(272, 312);
			this.groupBox.TabIndex = 4;
			this.groupBox.TabStop = false;
			this.groupBox.Text = "Picture Settings";
			// 
			// radioButtonCut
			// 
			this.radioButtonCut.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonCut.Location = new System.Drawing.Point(112, 280);
			this.radioButtonCut.Name = "radioButtonCut";
			this.radioButtonCut.Size = new System.Drawing.Size(80, 24);
			this.radioButtonCut.TabIndex = 3;
			this.radioButtonCut.TabStop = true;
			this.radioButtonCut.Text = "Cut Edges";
			this.radioButtonCut.CheckedChanged += new System.EventHandler(this.RadioButtonCutCheckedChanged);
			// 
			// checkBox48
			// 
			this.checkBox48.Location = new System.Drawing.Point(8, 128);
			this.checkBox48.Name = "checkBox48";
			this.checkBox48.Size = new System.Drawing.Size(64, 24);
			this.checkBox48.TabIndex = 11;
			this.checkBox48.Text = "48 X 48";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(424, 350);
			this.Controls.Add(this.labelTransparent);
			this.Controls.Add(this.checkBoxTransparent);
			this.Controls.Add(this.linkLabelHomePage);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonOpen);
			this.Controls.Add(this.pictureBoxBitmap);
			this.Controls.Add(this.groupBox);
			this.Controls.Add(this.groupBox2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Easy Picture2Icon 3.0";
			this.groupBox2.ResumeLayout(false);
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Renders the icon previews from bit. One 48x48 copy is made first, so the yellow marking
		/// touches at most 2304 pixels, and the 32 and 16 previews are scaled from that marked copy
		/// rather than from bit.
		/// </summary>
		private void MakeFakeIcons(Bitmap bit)
		{
			Bitmap iconBm = new Bitmap(bit, 48, 48);

			if(checkBoxTransparent.Checked)
			{
				for (int i = 0; i < iconBm.Height; i++)
				{
					for (int j = 0; j < iconBm.Width; j++)
					{
						// This is an exact match that includes alpha, so a colour one step off in
						// any channel is not marked; the source picture itself is never changed.
						if (iconBm.GetPixel(j , i).ToArgb() == transparentColor.ToArgb())
						{
							iconBm.SetPixel(j, i, Color.Yellow);
						}
					}
				}
			}

			// The old images are fetched before the new ones are assigned and are disposed only
			// afterwards, so no box ever holds a disposed image.
			Image old48 = pictureBoxIcon48.Image;
			Image old32 = pictureBoxIcon32.Image;
			Image old16 = pictureBoxIcon16.Image;
			pictureBoxIcon48.Image = new Bitmap(iconBm, 48, 48);
			pictureBoxIcon32.Image = new Bitmap(iconBm, 32, 32);
			pictureBoxIcon16.Image = new Bitmap(iconBm, 16, 16);
			old48.Dispose();
			old32.Dispose();
			old16.Dispose();
			iconBm.Dispose();
		}

		/// <summary>
		/// Reloads the file and shrinks it to the box only if either side is larger, without
		/// keeping the aspect ratio. A 480x240 picture becomes 240x240 stretched, while a 200x100
		/// one is kept as it is and comBm is orgBm itself.
		/// </summary>
		private void Compress()
		{	
			// To compress
			orgBm = new Bitmap(orgFileName);

			// Shrink picture
			if((orgBm.Width > pictureBoxBitmap.Width)||(orgBm.Height > pictureBoxBitmap.Height))
			{
				comBm = new Bitmap(orgBm, pictureBoxBitmap.Width, pictureBoxBitmap.Height);
				orgBm.Dispose();
			}
			else
			{
				comBm = orgBm;
			}

			// Show picture
			this.pictureBoxBitmap.Image = comBm; 

			// Fake Icons
			MakeFakeIcons(comBm);
		}

	
		private void CutEdges()
		{
			// cutBm is scaled to the box size only once after CutBadFormat has cropped it.
			if((cutBm.Width != pictureBoxBitmap.Width)||(cutBm.Height != pictureBoxBitmap.Height))
			{
				Bitmap cropped = cutBm;
				cutBm = new Bitmap(cropped, pictureBoxBitmap.Width, pictureBoxBitmap.Height);
				cropped.Dispose();
			}

			// Show picture
			this.pictureBoxBitmap.Image = cutBm; 

			// Fake Icons
			MakeFakeIcons(cutBm);
		}

		/// <summary>
		/// Letterboxes the picture: the longer side is scaled to the box and the shorter side is
		/// centred on a canvas filled with the box background colour, which saving later treats as
		/// transparent. Square pictures need no padding, so Compress does the work and fitBm shares
		/// comBm.
		/// </summary>
		private void Fitt()
		{
			orgBm = new Bitmap(orgFileName);
			if(fitBm != null)
			{
				fitBm.Dispose();
			}
			fitBm = new Bitmap (pictureBoxBitmap.Width, pictureBoxBitmap.Height);

			// Nothting to do
			if(orgBm.Width == orgBm.Height)
			{
				orgBm.Dispose();
				fitBm.Dispose();
				Compress();
				fitBm = comBm;
				return;
			}

			int h, w;
			float faktor;
			if(orgBm.Width > orgBm.Height)
			{
				// Example: 480x240 in a 240x240 box gives faktor 0.5, w 240 and h 120, and the
				// picture is drawn at y = (240 - 120) / 2 = 60.
				faktor =  (float)pictureBoxBitmap.Width / orgBm.Width;
				w = (int)(orgBm.Width * faktor);
				h = (int)(orgBm.Height * faktor);

				Bitmap resBm1 = new Bitmap(orgBm, w, h);

				Graphics g = Graphics.FromImage(fitBm);
				SolidBrush brush = new SolidBrush(pictureBoxBitmap.BackColor);
				RectangleF rect = new RectangleF(0, 0, w, w);	
				g.FillRectangle(brush, rect);
				
				g.DrawImage(resBm1, 0, (pictureBoxBitmap.Height - h) / 2);
				g.Dispose();
				brush.Dispose();
				resBm1.Dispose();
			}
			else
			{
				// The portrait case mirrors the one above: 240x480 gives w 120 and h 240, drawn at
				// x = (240 - 120) / 2 = 60.
				faktor =  (float)pictureBoxBitmap.Height / orgBm.Height;
				w = (int)(orgBm.Width * faktor);
				h = (int)(orgBm.Height * faktor);

				Bitmap resBm2 = new Bitmap(orgBm, w, h);

				Graphics g = Graphics.FromImage(fitBm);
				SolidBrush brush = new SolidBrush(pictureBoxBitmap.BackColor);
				RectangleF rect = new RectangleF(0, 0, h, h);	
				g.FillRectangle(brush, rect);

				g.DrawImage(resBm2, (pictureBoxBitmap.Width - w) /2, 0);
				g.Dispose();
				brush.Dispose();
				resBm2.Dispose();


			}
			orgBm.Dispose();

			// Show picture
			this.pictureBoxBitmap.Image = fitBm; 

			// Fake Icons
			MakeFakeIcons(fitBm);
		}

		/// <summary>
		/// CheckedChanged also fires when a button is unchecked, so switching modes runs the
		/// builders of both the old and the new mode.
		/// </summary>
		private void RadioButtonCompressCheckedChanged(object sender, System.EventArgs e)
		{
			Compress();
		}

		private void RadioButtonCutCheckedChanged(object sender, System.EventArgs e)
		{
			CutEdges();
		}

		private void RadioButtonFittCheckedChanged(object sender, System.EventArgs e)
		{
			Fitt();
		}

		private void ButtonCloseClick(object sender, System.EventArgs e)
		{
			orgBm.Dispose();
			comBm.Dispose();
			cutBm.Dispose();
			fitBm.Dispose();

			this.Close();
		}

		private void ButtonOpenClick(object sender, System.EventArgs e)
		{
			this.openFileDialog.Filter = "Jpeg files (*.jpg)|*.jpg|"
                + "Gif files (*.gif)|*.gif|"
                + "Bitmap files (*.bmp)|*.bmp|"
                + "Png files (*.png)|*.png|"
				+ "All files (*.*)|*.*";

            this.openFileDialog.FilterIndex = 1;
			

			DialogResult res = openFileDialog.ShowDialog();

			if(res == DialogResult.OK)
			{
				try
				{
					// Only a file that loads as a picture replaces the current one.
					new Bitmap(openFileDialog.FileName).Dispose();
					this.orgFileName = openFileDialog.FileName;
				}
				catch(Exception)
				{
					MessageBox.Show("Cannot open this file as a picture.");
				}
			}
			
			// This runs even when the dialog is cancelled or the file is no picture, and then
			// rebuilds from the previous file.
			CutBadFormat();

			// The current mode is rebuilt from the file; CutEdges relies on the fresh crop
			// CutBadFormat made just above and scales it if its size differs from the box.
			if(this.radioButtonCompress.Checked)
			{
				Compress();
			}
			else if(this.radioButtonCut.Checked)
			{
				CutEdges();
			}
			else
			{
				Fitt();
			}
		}

		/// <summary>
		/// Saves the bitmap of the checked mode as an icon. Each checked size is scaled from it,
		/// converted to 24-bit RGB and written under a fixed name in the program's directory.
		/// CreateIcons then gets that directory and the chosen output name, and the temporary files
		/// are deleted afterwards.
		/// </summary>
		private void ButtonSaveClick(object sender, System.EventArgs e)
		{
			// if nothing is checked
			if(!checkBox16.Checked && 
				!checkBox32.Checked &&
				!checkBox48.Checked)
			{
				MessageBox.Show("You must pick at least one icon size!", "Pick icon size", 
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);

				return;
			}

			this.saveFileDialog.Filter = "Icon files (*.ico)|*.ico|All files (*.*)|*.*";
            this.saveFileDialog.FilterIndex = 1;
			

			DialogResult diares = saveFileDialog.ShowDialog();

			//ok
			if(diares != DialogResult.OK)
			{
				return;
			}
			
			// get directory of BMP to Icon
			Assembly assem = Assembly.GetExecutingAssembly();
			// Directory of the running module, given a trailing separator so that plain string
			// concatenation forms the file paths.
			string path = assem.GetModules()[0].FullyQualifiedName;
			path = Path.GetDirectoryName(path);
			if(!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				path += Path.DirectorySeparatorChar;
			}

			iconFileName = saveFileDialog.FileName;

			// decide what to save
			Bitmap bitIcon = comBm;
			if(this.radioButtonCut.Checked)
			{
				bitIcon = cutBm;
			}
			else if(this.radioButtonFitt.Checked)
			{
				bitIcon = fitBm;
			}
			
			// Icon 16
			if(checkBox16.Checked)
			{
				Bitmap bit16 = new Bitmap(bitIcon, 16, 16);
				// Cloning the whole area with Format24bppRgb converts the pixel format, dropping
				// the alpha channel before the file is written.
				Bitmap right16 = bit16.Clone(new RectangleF(0, 0, 16, 16), PixelFormat.Format24bppRgb);
			
				right16.Save(path + "one.bmp", ImageFormat.Bmp);
				right16.Dispose();
				bit16.Dispose();
			}

			// Icon 32
			if(checkBox32.Checked)
			{
				Bitmap bit32 = new Bitmap(bitIcon, 32, 32);
				Bitmap right32 = bit32.Clone(new RectangleF(0, 0, 32, 32), PixelFormat.Format24bppRgb);
  
				right32.Save(path + "two.bmp", ImageFormat.Bmp);
				right32.Dispose();
				bit32.Dispose();
			}



			// Icon 48
			if(checkBox48.Checked)
			{
				Bitmap bit48 = new Bitmap(bitIcon, 48, 48);
				Bitmap right48 = bit48.Clone(new RectangleF(0, 0, 48, 48), PixelFormat.Format24bppRgb);
 
				right48.Save(path + "three.bmp", ImageFormat.Bmp);
				right48.Dispose();
				bit48.Dispose();
			}


			// Stays -2 when an exception is thrown before CreateIcons returns, so -2 in the error
			// message means the native call never returned.
			int errorcode = -2;

			// Create icon
			try 
			{	
				
				// In Fit mode the padding drawn by Fitt has the box background colour, so that
				// colour becomes transparentColor and transparency is requested even with the
				// check box cleared. The field keeps this value afterwards.
				if(radioButtonFitt.Checked)
				{
					this.transparentColor = pictureBoxBitmap.BackColor;
				}
				// -1 for every channel is passed when no transparent colour applies.
				if(checkBoxTransparent.Checked || radioButtonFitt.Checked)
				{
					errorcode = CreateIcons(iconFileName, path, transparentColor.R, transparentColor.G, transparentColor.B);
				
				}
				else
				{
					errorcode = CreateIcons(iconFileName, path, -1, -1, -1);
				}

				// Delete unused files
				File.Delete(path+ "one.bmp");
				// File.Delete does not throw for a path that does not exist, so these deletes need
				// no check for sizes that were not checked.
				File.Delete(path + "two.bmp");
				File.Delete(path + "three.bmp");

				// 0 counts as success; any other value is shown to the user.
				if(errorcode == 0)
				{
					MessageBox.Show("The icon is saved.", "File Saved",
						MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				}
				else
				{
					MessageBox.Show("Error code = " + errorcode + " Icon could not be created.", "Error",
						MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				}

			}
			catch(Exception ex)
			{
				MessageBox.Show("Error code = " + errorcode + " Icon could not be created. Could not find resource." + ex.ToString(), "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}			
		}

		/// <summary>
		/// Crops the largest centred square from the file into cutBm; a 200x300 portrait gives (0,
		/// 50, 200, 200). The crop keeps the file's own size and pixel format, and CutEdges scales
		/// it to the box later.
		/// </summary>
		private void CutBadFormat()
		{
			// for browse to icon
			Bitmap cutted = new Bitmap(orgFileName);

			// cut bad picture formats
			int height = cutted.Height;
			int width = cutted.Width;

			int side,offset;
			Rectangle rect;

			if(width > height)
			{		
				side = height;
				// offset centres the square crop. For example, 300x200 gives the rectangle
				// (50, 0, 200, 200).
				offset = (width - height) /2;

				rect = new Rectangle(offset, 0, side, side);
			}
			else if(height > width)
			{
				side = width;
				offset = (height - width) / 2;

				rect = new Rectangle(0, offset, side, side);
			}
			else
			{		
				side=height;
				offset=0;

				rect = new Rectangle(0, 0, side, side);
			}

			cutBm =cutted.Clone(rect, cutted.PixelFormat);
			cutted.Dispose();
		}


		private void ButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.product-home.example");
			}
			catch
			{
				MessageBox.Show("Cannot show website try later.");
			}
		}

		private void LinkLabelHomePageLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.product-home.example");
			}
			catch
			{
				MessageBox.Show("Cannot show website try later.");
			}
		}

		private void showAbout(object sender, System.EventArgs e)
		{
			AboutBox abox = new AboutBox();
			abox.ShowDialog();
		}

		private void doUpdate(object sender, System.EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.product-home.example");
			}
			catch
			{
				MessageBox.Show("Cannot show website try later.");
			}
		}

		private void doLicense(object sender, System.EventArgs e)
		{
			// Shown when license.txt is missing or cannot be read.
			string license = "Pleace visit www.product-home.example for license information.";
			try
			{
				Assembly assem = Assembly.GetExecutingAssembly();
				string path = assem.GetModules()[0].FullyQualifiedName;
				path = Path.GetDirectoryName(path);
				if(!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					path += Path.DirectorySeparatorChar;
				}
			

				// The file is read whole from the program's directory and decoded as ASCII, so
				// bytes above 127 come out as '?'.
				FileStream fsourceOne = File.OpenRead(path + "license.txt");
				int length = (int)fsourceOne.Length;
				byte [] text = new byte [length];
				fsourceOne.Read(text, 0, length);
				fsourceOne.Close();
				license = System.Text.Encoding.ASCII.GetString(text);
			}
			catch(Exception)
			{
				// Without the file the default text above is shown.
			}

			LicenseForm licform = new LicenseForm(license);
			DialogResult dr = licform.ShowDialog();
			// Answering No to the licence form closes the main window.
			if(dr == DialogResult.No)
			{
				this.Close();
			}
		}

		
		/// <summary>
		/// Also called directly with null arguments from PictureBoxMouseDown. The label shows the
		/// chosen colour as its background and as RGB text, and the previews are redrawn for the
		/// current mode so the yellow marking follows the new colour.
		/// </summary>
		private void TransparentChanged(object sender, System.EventArgs e)
		{
			if(this.checkBoxTransparent.Checked)
			{
				this.labelTransparent.BackColor = transparentColor;
				this.labelTransparent.Text = "Transparent color is: RGB(" + transparentColor.R + "," + transparentColor.G + "," + transparentColor.B + ")";
			}
			else
			{
				this.labelTransparent.BackColor = Color.Transparent;
				this.labelTransparent.Text = "";
			}

			if(this.radioButtonCompress.Checked)
			{
				MakeFakeIcons(comBm);
			}
			else if(this.radioButtonCut.Checked)
			{
				MakeFakeIcons(cutBm);
			}
			else
			{
				MakeFakeIcons(fitBm);
			}
		}

		/// <summary>
		/// Picks transparentColor from whichever picture box was clicked, but only while
		/// transparency is on. The click position is in the box's coordinates and is used directly
		/// on the image's pixels. This works because the default PictureBox SizeMode, left
		/// unchanged in the designer, draws the image unscaled from the top-left corner.
		/// </summary>
		private void PictureBoxMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!checkBoxTransparent.Checked)
			{
				return;
			}

			Bitmap MouseDownPicture;

			// Make pict
			if(pictureBoxBitmap.Equals(sender))
			{
				MouseDownPicture = new Bitmap(pictureBoxBitmap.Image);
			}
			else if(pictureBoxIcon16.Equals(sender))
			{
				MouseDownPicture = new Bitmap(pictureBoxIcon16.Image);
			}
			else if(pictureBoxIcon32.Equals(sender))
			{
				MouseDownPicture = new Bitmap(pictureBoxIcon32.Image);
			}
			else if(pictureBoxIcon48.Equals(sender))
			{
				MouseDownPicture = new Bitmap(pictureBoxIcon48.Image);
			}
			else
			{
				return;
			}

			// In Compress mode a small picture fills only part of the 240x240 box, so clicks
			// beyond the image are ignored rather than passed to GetPixel, which would throw.
			if(e.X < 0 || e.Y < 0 || e.X >= MouseDownPicture.Width || e.Y >= MouseDownPicture.Height)
			{
				return;
			}
			
			// get pixel
			transparentColor = MouseDownPicture.GetPixel(e.X, e.Y);

			// make change
			TransparentChanged(null, null);

			// make one
			if(radioButtonCompress.Checked)
			{
				MakeFakeIcons(comBm);
			}
			else if(radioButtonCut.Checked)
			{
				MakeFakeIcons(cutBm);
			}
			else
			{
				MakeFakeIcons(fitBm);
			}

		}

		// Import of dll function for BMP to icon stuff
		[DllImport("BMPtoICON.dll", EntryPoint="CreateIcons", CallingConvention=CallingConvention.StdCall)]
		private static extern int CreateIcons(string fileName, string workingDir, int R, int G, int B);
	}
}
