/*
 * Tests icon saving through the main window's save handler and through the private static
 * CreateIcons method, which is reached by reflection. Saved files are checked either by reading
 * the ICO directory with IconSizes or by loading them as icons. The message box captions that
 * Answering collects tell a successful save from an error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DefaultNamespace;
using Xunit;
using static IconMaker.Tests.FormDriver;

namespace IconMaker.Tests
{
	public class SaveIconTests
	{
		static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			// The trailing separator lets callers append a file name directly.
			return folder + Path.DirectorySeparatorChar;
		}

		/// <summary>The width of each image in an .ico file, in order.</summary>
		static int[] IconSizes(string file)
		{
			byte[] ico = File.ReadAllBytes(file);
			// In the ICO header, bytes 2-3 hold type 1 and bytes 4-5 the image count. Each 16-byte
			// directory entry from offset 6 starts with the width, so the second width sits at 22.
			Assert.Equal(1, BitConverter.ToUInt16(ico, 2));
			return Enumerable.Range(0, BitConverter.ToUInt16(ico, 4)).Select(i => (int)ico[6 + 16 * i]).ToArray();
		}

		static int CreateIcons(string file, string folder, int r, int g, int b)
		{
			MethodInfo create = typeof(MainForm).GetMethod("CreateIcons", BindingFlags.NonPublic | BindingFlags.Static);
			// The tests expect 0 on success and a negative result when the folder holds no
			// bitmaps.
			return (int)create.Invoke(null, new object[] { file, folder, r, g, b });
		}

		[Fact]
		public void SaveIconWritesExactlyTheCheckedSizesAndLeavesNoBmp()
		{
			string icon = NewFolder() + "saved.ico";
			var seen = new List<string>();
			using(MainForm form = StartMainForm())
			{
				Get<CheckBox>(form, "checkBox32").Checked = false;
				Get<SaveFileDialog>(form, "saveFileDialog").FileName = icon;
				// The answer clicks Save in the dialog, then OK on the message box that follows.
				Answering(window => Click(window, "Save") || Click(window, "OK"), () => Call(form, "ButtonSaveClick"), seen);
			}
			Assert.Contains("MessageBoxForm: File Saved", seen);
			Assert.Equal(new[] { 16, 48 }, IconSizes(icon));
			Directory.Delete(Path.GetDirectoryName(icon), true);
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			foreach(string name in new[] { "one.bmp", "two.bmp", "three.bmp" })
			{
				Assert.False(File.Exists(Path.Combine(folder, name)));
				// The wildcard search also covers the parent folder, catching working bitmaps left
				// there under any prefixed name.
				Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar)), "*" + name));
			}
		}

		[Fact]
		public void SaveIconThatCannotBeWrittenShowsAnErrorInsteadOfSaved()
		{
			string folder = NewFolder();
			var seen = new List<string>();
			using(MainForm form = StartMainForm())
			{
				// The subfolder does not exist, so writing the icon must fail.
				Get<SaveFileDialog>(form, "saveFileDialog").FileName = folder + "missing" + Path.DirectorySeparatorChar + "saved.ico";
				Answering(window => Click(window, "Save") || Click(window, "OK"), () => Call(form, "ButtonSaveClick"), seen);
			}
			Assert.Contains("MessageBoxForm: Error", seen);
			Assert.DoesNotContain("MessageBoxForm: File Saved", seen);
			// A non-recursive Delete throws on a non-empty folder, so this also asserts that
			// nothing was written.
			Directory.Delete(folder);
		}

		[Fact]
		public void SaveIconWithNoSizeCheckedOnlyAsksForASize()
		{
			var seen = new List<string>();
			using(MainForm form = StartMainForm())
			{
				foreach(int size in new[] { 16, 32, 48 })
				{
					Get<CheckBox>(form, "checkBox" + size).Checked = false;
				}
				Answering(window => Click(window, "OK"), () => Call(form, "ButtonSaveClick"), seen);
			}
			// With MainForm entries filtered out, only the size prompt remains, so no save dialog
			// was opened.
			Assert.Equal(new[] { "MessageBoxForm: Pick icon size" }, seen.Where(window => !window.StartsWith("MainForm")));
		}

		[Fact]
		public void CreateIconsMasksExactlyThePickedColour()
		{
			string folder = NewFolder();
			using(var bmp = new Bitmap(16, 16, PixelFormat.Format24bppRgb))
			{
				for(int x = 0; x < 16; x++)
				{
					for(int y = 0; y < 16; y++)
					{
						bmp.SetPixel(x, y, x < 8 ? Color.FromArgb(255, 0, 0) : Color.FromArgb(0, 0, 255));
					}
				}
				bmp.Save(folder + "one.bmp", ImageFormat.Bmp);
			}
			// The default picture is a 24-bit BMP.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "picture.bmp"), folder + "three.bmp");

			Assert.Equal(0, CreateIcons(folder + "red.ico", folder, 255, 0, 0));
			Assert.Equal(new[] { 16, 48 }, IconSizes(folder + "red.ico"));
			using(var red = new Icon(folder + "red.ico", 16, 16))
			using(Bitmap image = red.ToBitmap())
			{
				// Red is picked, so x 2 in the red left half is fully transparent, while blue at x
				// 12 is kept.
				Assert.Equal(0, image.GetPixel(2, 5).A);
				Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), image.GetPixel(12, 5).ToArgb());
			}

			// Passing -1 for every channel picks no colour, so red stays opaque.
			Assert.Equal(0, CreateIcons(folder + "none.ico", folder, -1, -1, -1));
			using(var none = new Icon(folder + "none.ico", 16, 16))
			using(Bitmap image = none.ToBitmap())
			{
				Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), image.GetPixel(2, 5).ToArgb());
			}

			string empty = NewFolder();
			Assert.True(CreateIcons(folder + "empty.ico", empty, -1, -1, -1) < 0);
			Directory.Delete(folder, true);
			Directory.Delete(empty);
		}
	}
}
