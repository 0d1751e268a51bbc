/*
 * Checks the main window's start-up and its Help and File menu items. Each test builds the form
 * through FormDriver, then clicks a menu item while Answering's timer deals with any window that
 * opens, and reads private controls by field name.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DefaultNamespace;
using Xunit;
using static IconMaker.Tests.FormDriver;

namespace IconMaker.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void StartShowsSplashThenDefaultPictureWithPreviewsAndAllSizesChecked()
		{
			var seen = new List<string>();
			using(MainForm form = StartMainForm(seen))
			{
				// The timer that StartMainForm runs during the constructor records the splash.
				Assert.Contains("Splash: ", seen);
				var picture = (Bitmap)Get<PictureBox>(form, "pictureBoxBitmap").Image;
				Assert.Equal(new Size(48, 48), picture.Size);
				Assert.Equal(Color.White.ToArgb(), picture.GetPixel(24, 24).ToArgb());
				Assert.True(Get<RadioButton>(form, "radioButtonCompress").Checked);
				foreach(int size in new[] { 16, 32, 48 })
				{
					Assert.Equal(new Size(size, size), Get<PictureBox>(form, "pictureBoxIcon" + size).Image.Size);
					Assert.True(Get<CheckBox>(form, "checkBox" + size).Checked);
				}
			}
		}

		[Fact]
		public void HelpAboutOpensTheAboutBoxAndCloseClosesIt()
		{
			using(MainForm form = StartMainForm())
			{
				AboutBox about = null;
				// The answer returns true only after an AboutBox's Close button was clicked, so
				// other windows are left alone and about keeps the box.
				Answering(window => (about = window as AboutBox) != null && Click(window, "Close"),
					() => Get<MenuItem>(form, "menuItemAbout").PerformClick());
				Assert.NotNull(about);
				Assert.NotNull(Get<PictureBox>(about, "pictureBox").Image);
				Assert.False(about.Visible);
			}
		}

		[Fact]
		public void HelpLicenseShowsLicenseTxtAndCloseReturnsToTheMainWindow()
		{
			using(MainForm form = StartMainForm())
			{
				// Shown first, so the final Visible check proves that closing the licence window
				// left the main window up.
				form.Show();
				string shown = null;
				Answering(window => window is LicenseForm && (shown = Get<RichTextBox>(window, "richTextBox").Text) != null && Click(window, "Close"),
					() => Get<MenuItem>(form, "menuItemLicense").PerformClick());
				Assert.Equal(File.ReadAllText("license.txt").Trim(), shown.Trim());
				Assert.True(form.Visible);
			}
		}

		[Fact]
		public void FileExitClosesTheMainWindow()
		{
			// There is no using block, because Exit is expected to dispose the form itself.
			MainForm form = StartMainForm();
			form.Show();
			Get<MenuItem>(form, "menuItemExit").PerformClick();
			Assert.True(form.IsDisposed);
		}
	}
}
