/*
 * Tests how an opened picture becomes the shown image and icon previews under Compress, Cut and
 * Fit, and how a transparent colour is picked. The constructor gives each test a fresh main window
 * and temp folder, and Dispose removes both. Test pictures use only two colours, so sampling one
 * pixel tells which source region landed there.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DefaultNamespace;
using Xunit;
using static IconMaker.Tests.FormDriver;

namespace IconMaker.Tests
{
	public class PictureTests : IDisposable
	{
		static readonly Color Outer = Color.FromArgb(0, 0, 255);
		static readonly Color Inner = Color.FromArgb(0, 255, 0);
		readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		readonly MainForm form;

		public PictureTests()
		{
			Directory.CreateDirectory(folder);
			form = StartMainForm();
		}

		public void Dispose()
		{
			form.Dispose();
			Directory.Delete(folder, true);
		}

		/// <summary>A width x height PNG in the Outer colour with the inner rectangle in Inner.</summary>
		string Picture(int width, int height, Rectangle inner)
		{
			string file = Path.Combine(folder, width + "x" + height + ".png");
			using(var bitmap = new Bitmap(width, height))
			using(Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Outer);
				g.FillRectangle(new SolidBrush(Inner), inner);
				bitmap.Save(file, ImageFormat.Png);
			}
			return file;
		}

		void Open(string file)
		{
			Get<OpenFileDialog>(form, "openFileDialog").FileName = file;
			// Setting FileName beforehand picks the file. The answer clicks Open, or Cancel when
			// file is null, and falls back to OK for any message box that follows.
			Answering(window => Click(window, file == null ? "Cancel" : "Open") || Click(window, "OK"), () => Call(form, "ButtonOpenClick"));
		}

		Bitmap Shown
		{
			get { return (Bitmap)Get<PictureBox>(form, "pictureBoxBitmap").Image; }
		}

		static void AssertColor(Color expected, Image image, int x, int y)
		{
			Assert.Equal(expected.ToArgb(), ((Bitmap)image).GetPixel(x, y).ToArgb());
		}

		[Fact]
		public void OpenShowsTheNewPictureAndCancelOrAFileThatIsNoPictureRebuildsFromThePreviousOne()
		{
			Open(Picture(64, 64, new Rectangle(0, 0, 64, 32)));
			Assert.Equal(new Size(64, 64), Shown.Size);
			AssertColor(Inner, Shown, 10, 10);
			// Inner covers only the top half, so at row 40 the 48-pixel preview is still blue.
			AssertColor(Outer, Get<PictureBox>(form, "pictureBoxIcon48").Image, 24, 40);

			Open(null);
			Assert.Equal(new Size(64, 64), Shown.Size);
			AssertColor(Inner, Shown, 10, 10);

			string text = Path.Combine(folder, "notes.txt");
			File.WriteAllText(text, "no picture");
			Open(text);
			Assert.Equal(new Size(64, 64), Shown.Size);
			AssertColor(Inner, Shown, 10, 10);
		}

		[Fact]
		public void CompressSqueezesAPictureLargerOnEitherSideAndKeepsASmallerOne()
		{
			Open(Picture(300, 200, new Rectangle(0, 0, 150, 200)));
			// Compress maps 300x200 to 240x240, so the inner left half ends at 150/300*240 = 120.
			// That makes x 100 green and x 140 blue.
			Assert.Equal(new Size(240, 240), Shown.Size);
			AssertColor(Inner, Shown, 100, 120);
			AssertColor(Outer, Shown, 140, 120);

			Open(Picture(100, 50, new Rectangle(0, 0, 100, 50)));
			// Neither side of 100x50 exceeds 240, so the picture is expected to keep its size.
			Assert.Equal(new Size(100, 50), Shown.Size);
		}

		[Fact]
		public void CutEdgesShowsTheCentredSquareScaledToTheBox()
		{
			// The centred 200x200 square of a 300-wide picture spans x 50 to 250, which is exactly
			// the inner rectangle. After cutting, both edges of the box are green.
			Open(Picture(300, 200, new Rectangle(50, 0, 200, 200)));
			Get<RadioButton>(form, "radioButtonCut").Checked = true;
			Assert.Equal(new Size(240, 240), Shown.Size);
			AssertColor(Inner, Shown, 2, 120);
			AssertColor(Inner, Shown, 237, 120);
		}

		[Fact]
		public void FitScalesTheLongerSideAndPadsWithTheBoxColour()
		{
			Open(Picture(480, 240, new Rectangle(0, 0, 480, 240)));
			// Scaling 480x240 by 240/480 gives 240x120, padded with 60 rows above and below. Row
			// 10 is padding and row 120 is picture, and the stored fitBm is checked as well.
			Get<RadioButton>(form, "radioButtonFitt").Checked = true;
			Assert.Equal(new Size(240, 240), Shown.Size);
			AssertColor(Get<PictureBox>(form, "pictureBoxBitmap").BackColor, Shown, 120, 10);
			AssertColor(Inner, Shown, 120, 120);
			AssertColor(Inner, Get<Bitmap>(form, "fitBm"), 120, 120);
		}

		[Fact]
		public void FitWithASmallSquarePictureShowsAndSavesItAsCompressDoes()
		{
			Get<RadioButton>(form, "radioButtonFitt").Checked = true;
			// The default 48x48 picture needs no scaling, so Fit keeps its size.
			Assert.Equal(new Size(48, 48), Shown.Size);
			AssertColor(Color.White, Shown, 24, 24);
			AssertColor(Color.White, Get<Bitmap>(form, "fitBm"), 24, 24);
		}

		[Fact]
		public void ClickWithTransparentColourPicksThePixelAndMarksThePreviewsYellow()
		{
			Open(Picture(64, 64, new Rectangle(0, 0, 64, 32)));
			Get<CheckBox>(form, "checkBoxTransparent").Checked = true;
			// A left click at (10,10) lands in the green top half.
			Call(form, "PictureBoxMouseDown", Get<PictureBox>(form, "pictureBoxBitmap"), new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
			Assert.Equal("Transparent color is: RGB(0,255,0)", Get<Label>(form, "labelTransparent").Text);
			// Row 5 of the preview shows the picked green as yellow, while row 40 stays blue.
			AssertColor(Color.Yellow, Get<PictureBox>(form, "pictureBoxIcon48").Image, 24, 5);
			AssertColor(Outer, Get<PictureBox>(form, "pictureBoxIcon48").Image, 24, 40);
		}

		[Fact]
		public void TrialCheckWithoutItsRegistryKeyAnswersFalse()
		{
			using(var license = new LicenseForm(""))
			{
				Assert.False(license.CheckIfRegistrated());
			}
		}
	}
}
