/*
 * Shows license text passed in by the caller inside a fixed dialog with no control box. The dialog
 * also has buttons and a link that open the program's website. CheckIfRegistrated reads a
 * timestamp stored as two 32-bit string halves under HKLM\SOFTWARE and joins them into a Windows
 * FILETIME. It then works out how many whole days have passed since that time and records the
 * count in daysLeft when it is under 30. The caller reads the outcome through DialogResult.
 */
namespace DefaultNamespace
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class LicenseForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button evaluateButton;
		private System.Windows.Forms.Button registerCloseButton;
		private System.Windows.Forms.TextBox userNumberTextBox;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.RichTextBox richTextBox;
		private System.Windows.Forms.LinkLabel linkLabelDonation;
		private System.Windows.Forms.Button buyButton;
		private System.Windows.Forms.TextBox serialNumberTextBox;
		private System.Windows.Forms.Button homePageButton;
		private System.Windows.Forms.GroupBox groupBox;
		private bool payTime = true;
		/// <summary>
		/// -1 means no day count. CheckIfRegistrated stores 0 to 29 here when the stored time is
		/// less than 30 days old.
		/// </summary>
		private int daysLeft = -1;
  
		public LicenseForm(string licenseTxt)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			richTextBox.Text = licenseTxt;
			// Preset before the form is shown. Only Button4Click replaces it, with No.
			this.DialogResult= DialogResult.OK;
		}

		private void InitializeComponent() 
		{
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.homePageButton = new System.Windows.Forms.Button();
			this.serialNumberTextBox = new System.Windows.Forms.TextBox();
			this.buyButton = new System.Windows.Forms.Button();
			this.linkLabelDonation = new System.Windows.Forms.LinkLabel();
			this.richTextBox = new System.Windows.Forms.RichTextBox();
			this.label = new System.Windows.Forms.Label();
			this.userNumberTextBox = new System.Windows.Forms.TextBox();
			this.registerCloseButton = new System.Windows.Forms.Button();
			this.evaluateButton = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.linkLabelDonation);
			this.groupBox.Controls.Add(this.richTextBox);
			this.groupBox.Controls.Add(this.homePageButton);
			this.groupBox.Controls.Add(this.buyButton);
			this.groupBox.Controls.Add(this.userNumberTextBox);
			this.groupBox.Controls.Add(this.serialNumberTextBox);
			this.groupBox.Controls.Add(this.label);
			this.groupBox.Controls.Add(this.label2);
			this.groupBox.Location = new System.Drawing.Point(0, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(192, 328);
			this.groupBox.TabIndex = 9;
			this.groupBox.TabStop = false;
			this.groupBox.Text = "License";
			// 
			// homePageButton
			// 
			this.homePageButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.homePageButton.Location = new System.Drawing.Point(8, 232);
			this.homePageButton.Name = "homePageButton";
			this.homePageButton.TabIndex = 1;
			this.homePageButton.Text = "Home Page";
			this.homePageButton.Click += new System.EventHandler(this.HomePageButtonClick);
			// 
			// serialNumberTextBox
			// 
			this.serialNumberTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.serialNumberTextBox.Location = new System.Drawing.Point(96, 296);
			this.serialNumberTextBox.Name = "serialNumberTextBox";
			this.serialNumberTextBox.Size = new System.Drawing.Size(88, 20);
			this.serialNumberTextBox.TabIndex = 4;
			this.serialNumberTextBox.Text = "";
			this.serialNumberTextBox.Visible = false;
			// 
			// buyButton
			// 
			this.buyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buyButton.Location = new System.Drawing.Point(104, 232);
			this.buyButton.Name = "buyButton";
			this.buyButton.TabIndex = 0;
			this.buyButton.Text = "Buy License";
			this.buyButton.Visible = false;
			this.buyButton.Click += new System.EventHandler(this.BuyButtonClick);
			// 
			// linkLabelDonation
			// 
			this.linkLabelDonation.Location = new System.Drawing.Point(16, 272);
			this.linkLabelDonation.Name = "linkLabelDonation";
			this.linkLabelDonation.Size = new System.Drawing.Size(160, 48);
			this.linkLabelDonation.TabIndex = 7;
			this.linkLabelDonation.TabStop = true;
			this.linkLabelDonation.Text = "Easy Picture2Icon is freeware, but donations are gratefully accepted. ";
			this.linkLabelDonation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelDonationLinkClicked);
			// 
			// richTextBox
			// 
			this.richTextBox.Location = new System.Drawing.Point(8, 16);
			this.richTextBox.Name = "richTextBox";
			this.richTextBox.Size = new System.Drawing.Size(176, 208);
			this.richTextBox.TabIndex = 2;
			this.richTextBox.Text = "richTextBox";
			// 
			// label
			// 
			this.label.Location = new System.Drawing.Point(8, 272);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(80, 16);
			this.label.TabIndex = 5;
			this.label.Text = "User number:";
			this.label.Visible = false;
			// 
			// userNumberTextBox
			// 
			this.userNumberTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.userNumberTextBox.Location = new System.Drawing.Point(96, 264);
			this.userNumberTextBox.Name = "userNumberTextBox";
			this.userNumberTextBox.Size = new System.Drawing.Size(88, 20);
			this.userNumberTextBox.TabIndex = 3;
			this.userNumberTextBox.Text = "";
			this.userNumberTextBox.Visible = false;
			// 
			// registerCloseButton
			// 
			this.registerCloseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.registerCloseButton.Location = new System.Drawing.Point(112, 336);
			this.registerCloseButton.Name = "registerCloseButton";
			this.registerCloseButton.TabIndex = 7;
			this.registerCloseButton.Text = "Close";
			this.registerCloseButton.Click += new System.EventHandler(this.RegisterCloseButtonClick);
			// 
			// evaluateButton
			// 
			this.evaluateButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.evaluateButton.Location = new System.Drawing.Point(8, 336);
			this.evaluateButton.Name = "evaluateButton";
			this.evaluateButton.TabIndex = 8;
			this.evaluateButton.Text = "Evaluate";
			this.evaluateButton.Visible = false;
			this.evaluateButton.Click += new System.EventHandler(this.Button4Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 296);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "Serial number:";
			this.label2.Visible = false;
			// 
			// LicenseForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(194, 367);
			this.ControlBox = false;
			this.Controls.Add(this.evaluateButton);
			this.Controls.Add(this.registerCloseButton);
			this.Controls.Add(this.groupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "License";
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Checks if the software ever has been registrated.
		/// </summary>
		/// <returns> True/False </returns>
		public bool CheckIfRegistrated()
		{
			bool registrated = false;
			string reg,reg2;
			reg = null;
			reg2 = null;
			Microsoft.Win32.RegistryKey HKLM;
			Microsoft.Win32.RegistryKey HKLM_SOFTWARE;
			Microsoft.Win32.RegistryKey HKLM_MYPRODUCT;
  
			try
			{
				HKLM=Microsoft.Win32.Registry.LocalMachine;
				//Open the subkey as read-only.
				HKLM_SOFTWARE=HKLM.OpenSubKey("SOFTWARE");
				// OpenSubKey returns null for a missing key, so the next call throws and the catch
				// runs. A value that is not a string fails the cast the same way.
				HKLM_MYPRODUCT=HKLM_SOFTWARE.OpenSubKey("RalderelSoftware");
				reg=(string)HKLM_MYPRODUCT.GetValue("registrated");
				reg2=(string)HKLM_MYPRODUCT.GetValue("registrated2");
			}

			catch (Exception e)
			{
				e.GetType();
				daysLeft = -1;
			}

			//Registration part1
			long reg_long = Convert.ToInt32(reg);
			// After a failure reg and reg2 stay null, which Convert.ToInt32 turns into 0.
			reg_long = reg_long << 32;
			//Registration  part2
			long reg_long2 = Convert.ToInt32(reg2);
			//Regisration of both parts make a time
			long time_filetime = reg_long;
			// Part 2 fills the low 32 bits. For example, parts 1 and 5 give 0x0000000100000005.
			time_filetime = time_filetime | reg_long2;
     
			//Make it into DateTime format
			DateTime time_dt = DateTime.FromFileTime(time_filetime);

			//Calcilate the time now
			DateTime time_now = DateTime.Now;
			//Diffrence between last registration and now
			long tiks = time_now.Ticks-time_dt.Ticks;
      
			//Default
			daysLeft = -1;

			// A stored time later than now gives negative ticks and leaves daysLeft at -1.
			if(tiks >=0)
			{
				//Convert this was tiks to days
				long sekunder = tiks/10000000;
				// Ticks are 100 ns, so dividing by 10,000,000, then 3600, then 24 yields whole
				// days. For example, 25,920,000,000,000 ticks gives 2,592,000, then 720, then 30,
				// which is not under 30.
				long minuter = sekunder/3600;
				long timmar = minuter/24;

				if(timmar<30)
				{
					daysLeft = (int)timmar;	
					registrated = false;//for noEvelution
				}
			}
			return registrated;
		}
  
		private int DaysLeftOfEvulation()
		{
			int rightDays;
			rightDays = -1;
    
			return rightDays;
		}
  
		private void HomePageButtonClick(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.iconsoft.example");
		}
  
		private void BuyButtonClick(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.iconsoft.example");
		}
  
		private void RegisterCloseButtonClick(object sender, System.EventArgs e)
		{
			Close();
		}
  
		/// <summary>
		/// Wired to the Evaluate button, which starts hidden. It reports No to the code that shows
		/// the dialog.
		/// </summary>
		private void Button4Click(object sender, System.EventArgs e)
		{
			if(!payTime)
			{
				Close();
			}
			DialogResult = DialogResult.No;
			Close();
		}
  
		private void LinkLabelDonationLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.iconsoft.example");
		}
	}
}
