using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DefaultNamespace;

namespace IconMaker.Tests
{
	/// <summary>
	/// Drives the program's forms from a test: reads their private members, and answers the
	/// modal windows that a handler opens from a timer that ticks inside the modal loop.
	/// </summary>
	static class FormDriver
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		public static T Get<T>(object form, string field)
		{
			return (T)form.GetType().GetField(field, Private).GetValue(form);
		}

		public static void Call(object form, string method, object sender = null, EventArgs e = null)
		{
			form.GetType().GetMethod(method, Private).Invoke(form, new object[] { sender, e ?? EventArgs.Empty });
		}

		/// <summary>Builds the main window as Main does, from the output folder, answering No to the update question.</summary>
		public static MainForm StartMainForm(List<string> seen = null)
		{
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			// Mono's file dialogs start in the desktop folder and cannot save or open while it is missing.
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
			MainForm form = null;
			Answering(window => false, () => form = new MainForm(), seen);
			return form;
		}

		/// <summary>
		/// Runs action; each window it opens, other than the main window, the splash and the update
		/// question, is handed to answer until answer returns true. Every window's type name and
		/// caption go into seen. A window still open after ten seconds is closed, so no test waits.
		/// </summary>
		public static void Answering(Func<Form, bool> answer, Action action, List<string> seen = null)
		{
			var answered = new HashSet<Form>();
			int ticks = 0;
			var timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				ticks++;
				foreach(Form window in Application.OpenForms.Cast<Form>().ToList())
				{
					if(seen != null && !seen.Contains(window.GetType().Name + ": " + window.Text))
					{
						seen.Add(window.GetType().Name + ": " + window.Text);
					}
					if(window is MainForm || window is Splash)
					{
						continue;
					}
					if(ticks > 100)
					{
						window.Close();
					}
					else if(answered.Contains(window))
					{
						continue;
					}
					else if(window.Text == "Program update")
					{
						Click(window, "No");
					}
					else if(answer(window))
					{
						answered.Add(window);
					}
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
		}

		/// <summary>Clicks the button with this text anywhere in the window.</summary>
		public static bool Click(Control window, string text)
		{
			foreach(Control control in window.Controls)
			{
				if(control is Button && control.Text == text)
				{
					((Button)control).PerformClick();
					return true;
				}
				if(Click(control, text))
				{
					return true;
				}
			}
			return false;
		}
	}
}
