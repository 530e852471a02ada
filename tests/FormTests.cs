using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace LiveBB.Tests
{
	/// <summary>
	/// Builds the widget's forms on the display that test.sh provides, with the images copied into
	/// the working directory.
	/// </summary>
	public class FormTests : WorkingDirectoryTest
	{
		public FormTests() {
			Directory.CreateDirectory("Images");
			foreach (string image in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images")))
				File.Copy(image, Path.Combine("Images", Path.GetFileName(image)));
		}

		/// <summary>
		/// Runs the message loop, and so the forms' timers and Invoke calls, until done holds.
		/// </summary>
		private static void Pump(Func<bool> done, int milliseconds = 10000) {
			Stopwatch watch = Stopwatch.StartNew();
			while (!done()) {
				Assert.True(watch.ElapsedMilliseconds < milliseconds, "timed out");
				Application.DoEvents();
			}
		}

		private static object Member(MainForm form, string name) {
			return typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>
		/// A MainForm whose first refresh, with no personal data, has been shown; SetControls then
		/// shows what LiveData holds, as after a fetch.
		/// </summary>
		private static MainForm NewMainForm() {
			UserConfig.Nickname = "";
			MainForm form = new MainForm();
			Pump(() => form.Controls["labelLiveName"].Text == Texts.ErrorMissingData);
			return form;
		}

		private static void SetControls(MainForm form) {
			typeof(MainForm).GetMethod("setControls", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
		}

		[Fact]
		public void AFetchWithALongTrayTextShowsItCutTo63Characters() {
			BaseConfig.Title = "Community Bulletin Board Online";
			using (MainForm form = NewMainForm()) {
				UserConfig.Nickname = "alice";
				LiveData.ResetData();
				LiveData.CountPosts = "125";
				LiveData.CountThreads = "14";
				SetControls(form);
				Assert.Equal("Community Bulletin Board Online: alice", form.Controls["labelLiveName"].Text);
				string tip = ((NotifyIcon)Member(form, "notifyIcon1")).Text;
				Assert.Equal(("Community Bulletin Board Online: alice" + Environment.NewLine + "125 Posts | 14 Threads | 0 PM").Substring(0, 63), tip);
			}
		}

		[Fact]
		public void NewMessagesAfterTheCountWentToZeroRaiseANotice() {
			using (MainForm form = NewMainForm()) {
				UserConfig.Nickname = "alice";
				LiveData.ResetData();
				LiveData.CountPMS = 2;
				SetControls(form);
				object first = Member(form, "taskbarNotifier");
				Assert.NotNull(first);
				LiveData.CountPMS = 0;
				SetControls(form);
				LiveData.CountPMS = 1;
				SetControls(form);
				Assert.NotSame(first, Member(form, "taskbarNotifier"));
			}
		}

		[Fact]
		public void TheNoticeShowsAgainAfterItSlidOut() {
			using (TaskbarNotifier notifier = new TaskbarNotifier()) {
				notifier.Show(400, 10, 400);
				Pump(() => notifier.TaskbarState == TaskbarNotifier.TaskbarStates.hidden);
				// The second slide takes its 400 ms too, not a step for each pixel left of the height.
				notifier.Show(400, 10, 400);
				Pump(() => notifier.TaskbarState == TaskbarNotifier.TaskbarStates.visible, 3000);
			}
		}
	}
}
