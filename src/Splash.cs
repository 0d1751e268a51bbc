/*
 * A borderless splash window, centred and kept off the taskbar, that closes itself when its timer
 * first ticks after the given delay.
 */
namespace DefaultNamespace
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class Splash : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer timer;

		public Splash(int millis)
		{
			InitializeComponent();
			// Timer rejects intervals below 1 with ArgumentOutOfRangeException.
			timer.Interval = millis;
			timer.Start();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Splash));
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.timer.Enabled = true;
			this.timer.Tick += new System.EventHandler(this.timeIsout);
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(450, 296);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Splash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

		}

		private void timeIsout(object sender, System.EventArgs e)
		{
			timer.Stop();
			timer.Enabled = false;
			this.Close();
		}
	}
}
