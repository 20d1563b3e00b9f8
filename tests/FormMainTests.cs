/*
 * Tests FormMain and its options, serial and statistic dialogs, reaching private fields and
 * handlers through reflection. Start builds each widget after seeding the trial timestamp and
 * resetting the static settings. The test constructor snapshots three registry values, and Dispose
 * puts them back after each test.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using galrovo;
using Xunit;

// One class, so the tests that share FormMain's statics and the registry run one at a time.
// The registry key comes from stubs/install.sh, which the test command runs first; each test puts
// back the values it changes, so the user's own trial and position stay as they were.
public class FormMainTests : IDisposable
{
	static readonly string[] names = { "nm_ts_fs", "locX", "locY" };
	/// <summary>
	/// Opened writable. OpenSubKey returns null when the key is absent, and every test then fails
	/// in the constructor.
	/// </summary>
	RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\io\nm05", true);
	/// <summary>
	/// A null entry means the value was absent before the test.
	/// </summary>
	object[] saved = new object[names.Length];

	/// <summary>
	/// A static constructor runs once before the first instance, so imgPath is set before any
	/// FormMain is built.
	/// </summary>
	static FormMainTests()
	{
		// The widget's art lies beside the test assembly, not beside the test host.
		FormMain.imgPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ui/default/");
	}

	/// <summary>
	/// xUnit makes a new instance for each test, so the snapshot is retaken before every test and
	/// Dispose runs after it.
	/// </summary>
	public FormMainTests()
	{
		for(int i=0;i<names.Length;i++)
		{
			saved[i] = key.GetValue(names[i]);
		}
	}

	public void Dispose()
	{
		for(int i=0;i<names.Length;i++)
		{
			// Passing false means a missing value does not throw. Deleting first and then
			// re-setting only the saved values leaves a value that was absent before the test
			// absent again.
			key.DeleteValue(names[i], false);
			if(saved[i] != null)
			{
				key.SetValue(names[i], saved[i]);
			}
		}
		key.Flush();
	}

	static object Get(object o, string name)
	{
		// Only private instance fields are found. A wrong name makes GetField return null, and the
		// next call throws NullReferenceException.
		return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	static void Set(object o, string name, object value)
	{
		o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
	}

	static void Call(object o, string name, params object[] args)
	{
		// Invoke wraps anything the handler throws in TargetInvocationException.
		o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
	}

	/// <summary>
	/// Starts the widget as if its build first ran the given number of days ago (-1: never).
	/// </summary>
	FormMain Start(int daysAgo, string build = "0009")
	{
		// Deleted first, so that -1 leaves no timestamp. The stored form is the build, a colon,
		// then the ticks of a moment daysAgo days back.
		key.DeleteValue("nm_ts_fs", false);
		if(daysAgo >= 0)
		{
			key.SetValue("nm_ts_fs", build + ":" + DateTime.Now.AddDays(-daysAgo).Ticks);
		}
		// These statics outlive each widget and each test, so every test starts from the same
		// values. The options tests expect lineSpeed 1000 to survive a refused entry.
		FormMain.bClose = false;
		FormMain.bAutoSpeed = true;
		FormMain.lineSpeed = 1000;
		FormMain.autoLineSpeed = 1;
		return new FormMain();
	}

	[Fact]
	public void ConstructorStartsEveryPart()
	{
		using(FormMain form = Start(-1))
		{
			// With no timestamp stored, the full seven days are expected.
			Assert.Equal("7 days remaining", form.expires);
			Assert.False(form.expired);
			// The two-digit prefix 13 picks the menu icon, and the rest is the label.
			Assert.Equal("13more", form.ContexMenuStrings[5]);
			Assert.True(((Timer)Get(form, "TimerCounter")).Enabled);
			Assert.Same(FormMain.adapters[0], FormMain.adapter);
			Assert.NotNull(form.opt);
			Assert.NotNull(form.stat);
			// timer2 ticks on a pool thread; each tick must be handed to the widget's thread.
			bool handedOn = false;
			// InvokeRequired is true on another thread only once the form's handle exists on the
			// test thread, which handing timer ticks across needs.
			System.Threading.Thread timerThread = new System.Threading.Thread(() => handedOn = form.InvokeRequired);
			timerThread.Start();
			timerThread.Join();
			Assert.True(handedOn);
		}
	}

	[Fact]
	public void TrialCountsWholeDaysAndExpiresOnDayNine()
	{
		using(FormMain form = Start(3))
		{
			// Started three days ago: 7 - 3 gives 4 days.
			Assert.Equal("4 days remaining", form.expires);
		}
		// A timestamp of an older build starts a new period.
		using(FormMain form = Start(20, "0008"))
		{
			Assert.Equal("7 days remaining", form.expires);
		}
		using(FormMain form = Start(33))
		{
			Assert.True(form.expired);
			Assert.True(form.seri.Visible);
			form.seri.Close();
			// Closing the serial dialog raises its Closed handler, which sets bClose.
			Assert.True(FormMain.bClose);
		}
	}

	[Fact]
	public void SerialCheckRefusesEverySerial()
	{
		using(serial seri = new serial())
		{
			Assert.False(seri.chkSerial(""));
			Assert.False(seri.chkSerial("ABCD-EFGH-1234-5678"));
		}
	}

	[Fact]
	public void BarLengthFollowsLineSpeedOrHighestSpeedSeen()
	{
		using(FormMain form = Start(-1))
		{
			// Stopping zeroes the adapter's speeds and halts the monitor's timer, so the speeds
			// are set after this and nothing overwrites them.
			FormMain.monitor.StopMonitoring();
			FormMain.adapter.DownloadSpeedKbps = 500;
			Set(form, "dnVal", 500.0);
			FormMain.bAutoSpeed = false;
			Call(form, "TimerCounter_Tick", form, EventArgs.Empty);
			// The two results imply a full bar of 150: 500 out of a line speed of 1000 gives 75,
			// and when 500 is also the highest speed seen it fills the bar.
			Assert.Equal(75, form.valDn);

			FormMain.bAutoSpeed = true;
			Call(form, "TimerCounter_Tick", form, EventArgs.Empty);
			Assert.Equal(500, FormMain.autoLineSpeed);
			Assert.Equal(150, form.valDn);
		}
	}

	[Fact]
	public void DragSnapsToTheScreenEdgeAndIsRestored()
	{
		using(FormMain form = Start(-1))
		{
			Point mouse = Control.MousePosition;
			Call(form, "FormMain_MouseDown", form, new MouseEventArgs(MouseButtons.Left, 1, mouse.X - 5, mouse.Y - 5, 0));
			Call(form, "FormMain_MouseMove", form, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
			Assert.Equal(new Point(0, 0), form.Location);
		}
		using(FormMain form = Start(-1))
		{
			Call(form, "FormMain_Load", form, EventArgs.Empty);
			Assert.Equal(new Point(0, 0), form.Location);
		}
		// Beside a sibling widget 300 wide, the widget's right edge docks to the sibling's left side.
		using(FormMain form = Start(-1))
		{
			// The current process stands in as a running sibling, placed at (500, 300) and 300
			// wide.
			Set(form, "prcFF", new System.Diagnostics.Process[] { System.Diagnostics.Process.GetCurrentProcess() });
			Set(form, "ffLoc", new Point(500, 300));
			Set(form, "ffSizeX", 300);
			Point mouse = Control.MousePosition;
			Call(form, "FormMain_MouseDown", form, new MouseEventArgs(MouseButtons.Left, 1, mouse.X - (500 - form.Width + 3), mouse.Y - 302, 0));
			Call(form, "FormMain_MouseMove", form, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
			// Dropped 3 pixels right and 2 down from the docked spot, the widget is expected to
			// snap to x = 500 - Width, y = 300.
			Assert.Equal(new Point(500 - form.Width, 300), form.Location);
		}
	}

	[Fact]
	public void MenuClickOnMoreTogglesOnceAndRelabels()
	{
		using(FormMain form = Start(-1))
		{
			form.createMenu();
			form.ContextMenu.MenuItems[5].PerformClick();
			Assert.True(form.bMore);
			Assert.Equal("12less", form.ContexMenuStrings[5]);

			// Rebuilding the menu after the click must keep the relabelled item.
			form.createMenu();
			Assert.Equal("12less", form.ContextMenu.MenuItems[5].Text);
			Assert.False(form.ContextMenu.MenuItems[8].Enabled);
		}
	}

	[Fact]
	public void OptionsReachTheWidgetsSettings()
	{
		using(FormMain form = Start(-1))
		{
			((ListBox)Get(form.opt, "lbAdapters")).SelectedIndex = 0;
			((CheckBox)Get(form.opt, "chkAuto")).Checked = false;
			((CheckBox)Get(form.opt, "chkReflections")).Checked = true;
			TextBox speed = (TextBox)Get(form.opt, "tbLineSpeed");
			speed.Text = "2000";
			Call(form.opt, "butSet_Click", form.opt, EventArgs.Empty);

			Assert.Same(FormMain.adapters[0], FormMain.adapter);
			Assert.False(FormMain.bAutoSpeed);
			Assert.True(FormMain.bReflections);
			Assert.Equal(2000, FormMain.lineSpeed);
			// Start does not reset bReflections, so it is put back here for later tests.
			FormMain.bReflections = false;
		}
	}

	[Fact]
	public void OptionsRefuseALineSpeedThatIsNotPositive()
	{
		using(FormMain form = Start(-1))
		{
			TextBox speed = (TextBox)Get(form.opt, "tbLineSpeed");
			// "-5" parses but is not positive; "fast" throws inside the conversion. Both must
			// leave 1000 in place.
			foreach(string bad in new string[] { "-5", "fast" })
			{
				speed.Text = bad;
				Call(form.opt, "butSet_Click", form.opt, EventArgs.Empty);
				Assert.Equal(1000, FormMain.lineSpeed);
				Assert.Equal("1000", speed.Text);
				Assert.NotEqual("", ((Label)Get(form.opt, "lblMsg")).Text);
			}
		}
	}

	[Fact]
	public void StatisticShowsTheAccumulatedTotals()
	{
		using(FormMain form = Start(-1))
		{
			FormMain.monitor.StopMonitoring();
			FormMain.valDnSum = 0;
			FormMain.valUpSum = 0;
			FormMain.adapter.DownloadSpeedKbps = 8000;
			FormMain.adapter.UploadSpeedKbps = 4000;
			// The statistic divides each sum by 1000, so 2.00 Mb means one call adds 2000 for a
			// speed of 8000, and likewise 1000 for 4000. The {0:n} format follows the current
			// culture's decimal separator.
			Call(form, "timer2_Elapsed", form, null);
			Call(form.stat, "timer1_Tick", form.stat, EventArgs.Empty);

			Assert.Equal("downloaded: 2.00 Mb", ((Label)Get(form.stat, "lblDn")).Text);
			Assert.Equal("uploaded: 1.00 Mb", ((Label)Get(form.stat, "lblUp")).Text);
		}
	}
}
