/*
 * Shows a small borderless, always-on-top widget with the download and upload speed of the first
 * network adapter. It draws bars, outlined text, a scrolling history graph and a live tray icon.
 * The constructor loads a skin folder, reads the registry for window position and licence or trial
 * state, starts monitoring and then starts the 50 ms counter timer. Each counter tick smooths the
 * raw speeds into bar lengths and calls Refresh, so the Paint handler runs once per tick; it also
 * samples history on a six-repaint cycle and steps Opacity toward targetOpacity. A separate 250 ms
 * timer, marshalled to the UI thread, updates the window and tray text, adds to the running totals
 * and repaints the tray icon. Menu captions live in the parallel list ContexMenuStrings and are
 * copied back into the menu each time it pops up.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using Microsoft.Win32;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace galrovo
{

	public partial class FormMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer TimerCounter;
		private System.Windows.Forms.Timer timer1;
		private System.Timers.Timer timer2;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem miClose;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.MenuItem miMinimize;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.MenuItem miMore;
		private System.Windows.Forms.MenuItem miOptions;
		private System.Windows.Forms.PictureBox pbStat;
		private System.Windows.Forms.PictureBox pbOptions;

		// vars
		static string date = "23.11.2004";
		/// <summary>
		/// Checked at the start of every counter tick; once true, that tick calls Close.
		/// </summary>
		public static bool bClose = false;

		/// <summary>
		/// Skin folder "ui/default" under the startup path, ending in a separator so file names can
		/// be appended with a plain +.
		/// </summary>
		public static string imgPath = Path.Combine(Path.Combine(Application.StartupPath,"ui"),"default") + Path.DirectorySeparatorChar;
		/// <summary>
		/// Opened writable by getRegestry; holds the saved locX/locY, the serial "sn" and the trial
		/// stamp "nm_ts_fs". rgTsfsFF is the sibling widget's key and can stay null.
		/// </summary>
		public static RegistryKey rgTsfs = null;
		public static RegistryKey rgTsfsFF = null;

		/// <summary>
		/// All readings come from adapter, which the constructor sets to adapters[0].
		/// </summary>
		public static Echevil.NetworkMonitor monitor = null;
		public static Echevil.NetworkAdapter adapter = null;
		public static Echevil.NetworkAdapter[] adapters = null;
		public static bool bReflections = false;

		/// <summary>
		/// When bAutoSpeed is true, bars scale against autoLineSpeed. It only ever rises to the
		/// highest raw speed seen and starts at 1, so the first divide is by a positive number.
		/// Otherwise they scale against the fixed lineSpeed.
		/// </summary>
		public static bool bAutoSpeed = true;
		public static int lineSpeed = 1000;
		public static int autoLineSpeed = 1;

		private System.Windows.Forms.MenuItem miStatistic;
		private System.Windows.Forms.MenuItem miBuy;
		public System.Windows.Forms.ContextMenu origContex;
		private System.Windows.Forms.MenuItem miAuth;
		private System.Windows.Forms.MenuItem miTitleDisplay;
		private System.Windows.Forms.MenuItem miTitleBars;
		private System.Windows.Forms.MenuItem miTitleArea;
		private System.Windows.Forms.PictureBox pbClose;
		private System.Windows.Forms.ImageList imageListToolbar;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem miForum;
		private System.Windows.Forms.MenuItem miWeb;
		private Utility.AdvMenu.AdvMenu advMenu;
		/// <summary>
		/// Parallel to contextMenu1.MenuItems by index. An entry is a string for an item with at
		/// most one child, or an ArrayList of [parent caption, child captions...] for an item with
		/// more than one.
		/// </summary>
		public System.Collections.ArrayList ContexMenuStrings;

		/// <summary>
		/// Four-character build number; compared with the prefix of the stored trial stamp and sent
		/// by traceStartup.
		/// </summary>
		public string build = "0009";
		private System.ComponentModel.IContainer components;

		public string ver = "1.0";
		public bool activated;

		/// <summary>
		/// Shown in red while not activated; getRegestry replaces it with the real count of
		/// remaining days.
		/// </summary>
		public string expires = "9 days remaining";
		public bool expired = false;

		/// <summary>
		/// Named mutex held by the first instance for the life of the process.
		/// </summary>
		static System.Threading.Mutex s_Mutex;
		
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		static extern bool DestroyIcon(IntPtr hIcon);

		public options opt;
		public statistic stat;
		public serial seri;
		Image img = null;
		Image imgB;
		Image imgO = null;
		Image imgReflect = null;

		Image icoImg = null;
		Image icoImgFilled = null;
		double upVal = 0.0;
		double dnVal = 0.0;
		Random upRnd = new Random();
		Random dnRnd = new Random();
		/// <summary>
		/// Target opacity. The paint handler moves Opacity toward it by 0.1 per repaint. Example:
		/// 0.6 to 1 takes four repaints. The form starts almost invisible (Opacity 0.01), so it
		/// fades in on its first repaints.
		/// </summary>
		double targetOpacity = 0;

		string time = "";
		Image imgI = null;
		Graphics g1;
		Bitmap bmp;
		Icon ic;

		TextureBrush brushIconDnUp = null;

		bool ft = false;
		/// <summary>
		/// Bar lengths in pixels, 1.5 px per percent of the current scale, so a full-scale speed
		/// gives 150 px.
		/// </summary>
		public int valUp;
		public int valDn;
		/// <summary>
		/// Running totals in kilobits: every 250 ms tick adds a quarter of the current rate.
		/// </summary>
		public static double valUpSum;
		public static double valDnSum;
		public string sValUp;
		public string sValDn;
		/// <summary>
		/// At most 67 samples each; the graph draws 2 px per sample, so a full history spans 134 px
		/// of the 135 px graph.
		/// </summary>
		ArrayList historyDn = null;
		ArrayList historyUp = null;
		/// <summary>
		/// Starts at 0, so the first three repaints do no sampling; afterwards it cycles 4..9.
		/// </summary>
		int paintPhase;

		// brush
		SolidBrush brushTextDn;
		SolidBrush brushTextUp;
		SolidBrush brushGraphDn;
		SolidBrush brushGraphUp;
		SolidBrush brushR;
		TextureBrush brushDnUp = null;
		TextureBrush brushDnUp_bot = null;

		// font
		Font font;
		Graphics g;

		Point mouse_offset;
		/// <summary>
		/// Processes named "ff05". ffLoc is that widget's saved position. iDock records the last
		/// snap side: 2 when this widget sits to its left, 1 when to its right.
		/// </summary>
		Process[] prcFF;
		Point ffLoc;
		int iDock = 0;
		int iDockOld = 0;
		int ffSizeX;
		int ffSizeY;
		int SizeX;
		int SizeY;

		/// <summary>
		/// Toggled from the menu and the tray; "minimized" only fades the form to opacity 0, it
		/// stays open.
		/// </summary>
		bool bMinimize = false;
		public bool bMore = false;

		Image imgTitleArea;
		Image imgTitleBars;
		/// <summary>
		/// True puts the bars in the top strip and the graph at the bottom; false swaps them.
		/// </summary>
		bool bTitleDspBars = true;

		Image imgOptStat;
		Image imgOptStat_over;
		Image imgOptStat_down;
		
		Image imgOptBut;
		Image imgOptBut_over;
		Image imgOptBut_down;

		Image imgClose;
		Image imgClose_over;
		Image imgClose_down;

		public FormMain()
		{
			InitializeComponent();
			// timer2 is already running; with the handle in place SynchronizingObject hands every
			// tick to the UI thread, so ticks never run on pool threads beside this constructor.
			CreateHandle();

			advMenu = new Utility.AdvMenu.AdvMenu();
			// Must run before the menu snapshot below: for a valid serial it disposes menu items 8
			// to 10, so the snapshot lists only what remains. For an expired trial it already
			// hides the form and shows the serial dialog.
			getRegestry();
			ContexMenuStrings = createContexMenuStrings(contextMenu1);
			// Must precede chkTitleDsp, which copies images of the prepared list into slots 20 and
			// 21.
			createImagelist();

			// images
			imgTitleBars = Image.FromFile(imgPath + "title_bars.png");
			imgTitleArea = Image.FromFile(imgPath + "title_area.png");
			imgOptStat = Image.FromFile(imgPath + "but_stat.png");
			imgOptStat_over = Image.FromFile(imgPath + "but_stat_over.png");
			imgOptStat_down = Image.FromFile(imgPath + "but_stat_down.png");
			imgOptBut = Image.FromFile(imgPath + "but_options.png");
			imgOptBut_over = Image.FromFile(imgPath + "but_options_over.png");
			imgOptBut_down = Image.FromFile(imgPath + "but_options_down.png");
			imgClose = Image.FromFile(imgPath + "but_close.png");
			imgClose_over = Image.FromFile(imgPath + "but_close_over.png");
			imgClose_down = Image.FromFile(imgPath + "but_close_down.png");
			icoImg = Image.FromFile(imgPath + "icon.png");
			imgB = Image.FromFile(imgPath + "graph_bkg.png");
			imgReflect = Image.FromFile(imgPath + "reflect.png");

			// brush
			brushTextDn = new SolidBrush(Color.FromArgb(100,180,255));
			brushTextUp = new SolidBrush(Color.FromArgb(255,160,80));
			brushGraphDn = new SolidBrush(Color.FromArgb(100,180,255));
			brushGraphUp = new SolidBrush(Color.FromArgb(255,160,80));
			brushR = new SolidBrush(Color.FromArgb(255,80,80));
			brushDnUp = new TextureBrush(Image.FromFile(imgPath + "bar.png"));
			brushDnUp_bot = new TextureBrush(Image.FromFile(imgPath + "bar_bot.png"));
			brushIconDnUp = new TextureBrush(Image.FromFile(imgPath + "bar_icon.png"));

			// font
			font = new Font("Tahoma",7);

			historyDn = new ArrayList();
			historyUp = new ArrayList();

			// network
			monitor = new Echevil.NetworkMonitor();
			adapters = monitor.Adapters;
			// With no adapters this indexing throws and the constructor fails.
			adapter = adapters[0];
			monitor.StartMonitoring(adapter);

			opt = new options();
			stat = new statistic();

			// This widget's width, used by the docking test while dragging.
			SizeX = this.Width;

			// The sibling widget "ff05" saves its position under its own key. It is not measured,
			// so it is taken to be as wide as this widget.
			prcFF = Process.GetProcessesByName("ff05");
			ffSizeX = SizeX;
			// ffLoc is read only when the sibling process runs; if its key or values are missing,
			// the exception is swallowed and ffLoc stays at (0,0).
			if(prcFF.Length>0)
			{
				try
				{
					ffLoc = new Point(Convert.ToInt32(rgTsfsFF.GetValue("locX").ToString()),Convert.ToInt32(rgTsfsFF.GetValue("locY").ToString()));
				}
				catch
				{
				}
			}

			// Sets the background and bar layout, then the window shape, then starts the fade-in
			// and the ticks that drive painting. traceStartup's HTTP call runs synchronously here,
			// before the form is first shown.
			chkTitleDsp(true);
			drawReg(bMore);
			targetOpacity = 1;
			TimerCounter.Start();
			traceStartup();
		}

		/// <summary>
		/// Adds exactly one entry per top-level item, so strings[i] always lines up with
		/// MenuItems[i]. Example: the title-display item with two children becomes the list [its
		/// caption, first child caption, second child caption].
		/// </summary>
		public ArrayList createContexMenuStrings(ContextMenu ctxMnu)
		{
			ArrayList strings = new ArrayList();

			for(int i=0;i<ctxMnu.MenuItems.Count;i++) 
			{
				if(ctxMnu.MenuItems[i].MenuItems.Count>1)
				{
					strings.Add(new ArrayList());
					((ArrayList)strings[i]).Add(ctxMnu.MenuItems[i].Text);
					for(int j=0;j<ctxMnu.MenuItems[i].MenuItems.Count;j++)
					{
						((ArrayList)strings[i]).Add(ctxMnu.MenuItems[i].MenuItems[j].Text);
					}
				}
				else
				{
					strings.Add(ctxMnu.MenuItems[i].Text);
				}
			}
			return strings;
		}

		/// <summary>
		/// Runs on every popup. Captions changed in ContexMenuStrings, such as "12less" or
		/// "10maximize", appear the next time the menu opens.
		/// </summary>
		public void createMenu()
		{
			// translate
			for(int i=0;i<contextMenu1.MenuItems.Count;i++) 
			{
				if(contextMenu1.MenuItems[i].MenuItems.Count > 1)
				{
					contextMenu1.MenuItems[i].Text = ((ArrayList)ContexMenuStrings[i])[0].ToString();
					for(int j=0;j<contextMenu1.MenuItems[i].MenuItems.Count;j++)
					{
						// j+1 skips index 0 of the nested list, which holds the parent caption.
						contextMenu1.MenuItems[i].MenuItems[j].Text = ((ArrayList)ContexMenuStrings[i])[j+1].ToString();
					}
				}
				else
				{
					contextMenu1.MenuItems[i].Text = ContexMenuStrings[i].ToString();
				}
			}

            // create menu

			advMenu.MenuImages = imageListToolbar;

			// Hands the menu, the image list and advMenuClick to AdvMenu; clicks from then on
			// arrive through advMenuClick.
			advMenu.UpdateMenu(contextMenu1,new Utility.AdvMenu.AdvMenuClickEvent(advMenuClick));
			advMenu.BarColor = Color.FromArgb(110,110,130);
			advMenu.BackColor = Color.FromArgb(81,81,99);
			advMenu.FrameColor = Color.FromArgb(255,255,255);
			advMenu.SelectionColor = Color.FromArgb(110,110,130);


		}

		/// <summary>
		/// Each 25x20 image in the list is read out, painted over and written back. It is filled
		/// with the menu bar colour, overlaid with the background and then with one slice of the
		/// toolbar strip.
		/// </summary>
		public void createImagelist()
		{
			Image imgSrc = Image.FromFile(imgPath + "toolbar_light.png");
			Image imgBkg = Image.FromFile(imgPath + "toolbar_light_bkg.png");

			imageListToolbar.ColorDepth = ColorDepth.Depth32Bit;

			for(int i=0;i<imageListToolbar.Images.Count;i++)
			{
				Image img = imageListToolbar.Images[i];
				Graphics g = Graphics.FromImage(img);
				g.CompositingMode = CompositingMode.SourceOver;
				g.CompositingQuality = CompositingQuality.HighSpeed;
				g.Clear(System.Drawing.Color.FromArgb(110,110,130));
				g.DrawImageUnscaled(imgBkg,0,0);
				// The source rectangle starts at i*25 and is drawn unscaled into a 25 px tile, so
				// only the 25 columns from i*25 land. Example: i = 2 takes columns 50 to 74 of the
				// strip.
				g.DrawImage(imgSrc,0,0,new Rectangle(i*25,0,25+i*25,20),GraphicsUnit.Pixel);
				g.Flush();
				imageListToolbar.Images[i] = img;
				g.Dispose();
                img.Dispose();

			}
			imgSrc.Dispose();
			imgBkg.Dispose();
		}

		public void getRegestry()
		{
			// OpenSubKey returns null for a missing key, so without this key the chain throws out
			// of the constructor.
			rgTsfs = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("io").OpenSubKey("nm05",true);

			try
			{
				// The catch only covers a missing parent key. A missing "ff05" leaves rgTsfsFF
				// null, and its later reads are wrapped in try blocks.
				rgTsfsFF = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("io").OpenSubKey("ff05",true);
				Console.WriteLine("ff found");
			}
			catch
			{
			}

			seri = new serial();

			if(seri.chkSerial(rgTsfs.GetValue("sn").ToString()))
			{
				// Disposed from the highest index down, so removing one item does not shift the
				// indices of the others still to go.
				contextMenu1.MenuItems[10].Dispose();
				contextMenu1.MenuItems[9].Dispose();
				contextMenu1.MenuItems[8].Dispose();
				activated = true;
			}
			else
			{

				bool bt = true;
				string rgVal;
				// create registry entries for timestamp
				try
				{
					rgVal = rgTsfs.GetValue("nm_ts_fs").ToString();
					// The stamp reads "bbbb:ticks". A stamp from an older build, or one that is
					// missing or malformed, sets bt false so it gets rewritten; each newer build
					// therefore starts a fresh count.
					if(Convert.ToInt16(rgVal.Substring(0,4)) < Convert.ToInt16(build))
					{
						bt = false;
					}
				}
				catch
				{
					bt = false;
				}

				// first start

				if(bt == false)
				{
					rgTsfs.SetValue("nm_ts_fs",build + ":" + System.DateTime.Now.Ticks);
					Console.WriteLine("write: " + rgTsfs.GetValue("nm_ts_fs"));
					rgTsfs.Flush();				
				}


				// read timestamp
				rgVal = rgTsfs.GetValue("nm_ts_fs").ToString();
				Convert.ToInt32(rgVal.Substring(0,4));
				// The ticks start after the four build digits and the colon, at index 5.
				string ar = rgVal.Substring(5,rgVal.Length-5);
				Int64 ai = Convert.ToInt64(ar);
				Int64 dif = System.DateTime.Now.Ticks - ai;
				

				// The day is the elapsed whole days plus one. Example: 3 days elapsed gives day 4
				// and "4 days remaining".
				int day = new TimeSpan(dif).Days + 1;
				Console.WriteLine("day: " + day);
				// From day 9 on the trial is over: the form is hidden, its target opacity is set
				// to 0 and the serial dialog is shown.
				if(day > 8)
				{
					expired = true;

					targetOpacity = 0;
					this.Hide();
					seri.Show();
				}
				else
				{
					expires = System.Convert.ToString(8-day) + " days remaining";
				}

			}
		}

		/// <summary>
		/// Sends a GET with the build, processor count and identifier, and OS version, then reads
		/// the reply as ASCII text. Any failure, including a non-numeric reply, is swallowed.
		/// </summary>
		private void traceStartup()
		{
			// write version to server
			try
			{
				HttpWebRequest myHttpWebRequest1;
				HttpWebResponse myHttpWebResponse1;
				StreamReader rstrm;

				myHttpWebRequest1=(HttpWebRequest)WebRequest.Create("http://www.welronex.example/nm05_startup.php?build="+build+"&cpu="+Environment.GetEnvironmentVariable("NUMBER_OF_PROCESSORS")+Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER")+"&win="+Environment.OSVersion);
				myHttpWebResponse1=(HttpWebResponse)myHttpWebRequest1.GetResponse();

				rstrm = new StreamReader(myHttpWebResponse1.GetResponseStream(),Encoding.ASCII);
				
				string strSite = rstrm.ReadToEnd();
				rstrm.Close();
				myHttpWebResponse1.Close();

				Console.WriteLine("compare: " + Convert.ToInt32(strSite) + " " + Convert.ToInt32(build));
				Console.WriteLine(strSite);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormMain));
            this.TimerCounter = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Timers.Timer();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.miTitleDisplay = new System.Windows.Forms.MenuItem();
            this.miTitleBars = new System.Windows.Forms.MenuItem();
            this.miTitleArea = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.miOptions = new System.Windows.Forms.MenuItem();
            this.miStatistic = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.miMore = new System.Windows.Forms.MenuItem();
            this.miMinimize = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.miBuy = new System.Windows.Forms.MenuItem();
            this.miAuth = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.miForum = new System.Windows.Forms.MenuItem();
            this.miWeb = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pbStat = new System.Windows.Forms.PictureBox();
            this.pbOptions = new System.Windows.Forms.PictureBox();
            this.pbClose = new System.Windows.Forms.PictureBox();
            this.imageListToolbar = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.timer2)).BeginInit();
            this.SuspendLayout();
            // 
            // TimerCounter
            // 
            this.TimerCounter.Interval = 50;
            this.TimerCounter.Tick += new System.EventHandler(this.TimerCounter_Tick);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 5000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Enabled = true;
            this.timer2.Interval = 250;
            this.timer2.SynchronizingObject = this;
            this.timer2.Elapsed += new System.Timers.ElapsedEventHandler(this.timer2_Elapsed);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miTitleDisplay,
            this.menuItem7,
            this.miOptions,
            this.miStatistic,
            this.menuItem5,
            this.miMore,
            this.miMinimize,
            this.menuItem6,
            this.miBuy,
            this.miAuth,
            this.menuItem8,
            this.miForum,
            this.miWeb,
            this.menuItem9,
            this.miClose});
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // miTitleDisplay
            // 
            this.miTitleDisplay.Index = 0;
            this.miTitleDisplay.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miTitleBars,
            this.miTitleArea});
            this.miTitleDisplay.Text = "03title display";
            // 
            // miTitleBars
            // 
            this.miTitleBars.Index = 0;
            this.miTitleBars.Text = "20bars";
            this.miTitleBars.Click += new System.EventHandler(this.miTitleBars_Click);
            // 
            // miTitleArea
            // 
            this.miTitleArea.Index = 1;
            this.miTitleArea.Text = "21area";
            this.miTitleArea.Click += new System.EventHandler(this.miTitleArea_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 1;
            this.menuItem7.Text = "-";
            // 
            // miOptions
            // 
            this.miOptions.Index = 2;
            this.miOptions.Text = "01options";
            this.miOptions.Click += new System.EventHandler(this.miOptions_Click);
            // 
            // miStatistic
            // 
            this.miStatistic.Index = 3;
            this.miStatistic.Text = "08statistic";
            this.miStatistic.Click += new System.EventHandler(this.miStatistic_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 4;
            this.menuItem5.Text = "-";
            // 
            // miMore
            // 
            this.miMore.Index = 5;
            this.miMore.Text = "13more";
            this.miMore.Click += new System.EventHandler(this.miMore_Click);
            // 
            // miMinimize
            // 
            this.miMinimize.Index = 6;
            this.miMinimize.Text = "11minimize";
            this.miMinimize.Click += new System.EventHandler(this.miMinimize_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 7;
            this.menuItem6.Text = "-";
            // 
            // miBuy
            // 
            this.miBuy.Enabled = false;
            this.miBuy.Index = 8;
            this.miBuy.Text = "14buy";
            this.miBuy.Click += new System.EventHandler(this.miBuy_Click);
            // 
            // miAuth
            // 
            this.miAuth.Enabled = false;
            this.miAuth.Index = 9;
            this.miAuth.Text = "15enter serial";
            this.miAuth.Click += new System.EventHandler(this.miAuth_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 10;
            this.menuItem8.Text = "-";
            // 
            // miForum
            // 
            this.miForum.Index = 11;
            this.miForum.Text = "00forum (report bugs, post ideas, ...)";
            this.miForum.Click += new System.EventHandler(this.miForum_Click);
            // 
            // miWeb
            // 
            this.miWeb.Index = 12;
            this.miWeb.Text = "09website";
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 13;
            this.menuItem9.Text = "-";
            // 
            // miClose
            // 
            this.miClose.Index = 14;
            this.miClose.Text = "02close";
            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            this.notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);
            // 
            // pbStat
            // 
            this.pbStat.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pbStat.BackgroundImage")));
            this.pbStat.Location = new System.Drawing.Point(9, 33);
            this.pbStat.Name = "pbStat";
            this.pbStat.Size = new System.Drawing.Size(70, 20);
            this.pbStat.TabIndex = 3;
            this.pbStat.TabStop = false;
            this.pbStat.Click += new System.EventHandler(this.pbStat_Click);
            this.pbStat.MouseEnter += new System.EventHandler(this.pbStat_MouseEnter);
            this.pbStat.MouseLeave += new System.EventHandler(this.pbStat_MouseLeave);
            this.pbStat.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbStat_MouseDown);
            // 
            // pbOptions
            // 
            this.pbOptions.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pbOptions.BackgroundImage")));
            this.pbOptions.Location = new System.Drawing.Point(137, 33);
            this.pbOptions.Name = "pbOptions";
            this.pbOptions.Size = new System.Drawing.Size(70, 20);
            this.pbOptions.TabIndex = 4;
            this.pbOptions.TabStop = false;
            this.pbOptions.Click += new System.EventHandler(this.pbOptions_Click);
            this.pbOptions.MouseEnter += new System.EventHandler(this.pbOptions_MouseEnter);
            this.pbOptions.MouseLeave += new System.EventHandler(this.pbOptions_MouseLeave);
            this.pbOptions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbOptions_MouseDown);
            // 
            // pbClose
            // 
            this.pbClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pbClose.BackgroundImage")));
            this.pbClose.Location = new System.Drawing.Point(157, 88);
            this.pbClose.Name = "pbClose";
            this.pbClose.Size = new System.Drawing.Size(50, 20);
            this.pbClose.TabIndex = 5;
            this.pbClose.TabStop = false;
            this.pbClose.Click += new System.EventHandler(this.pbClose_Click);
            this.pbClose.MouseEnter += new System.EventHandler(this.pbClose_MouseEnter);
            this.pbClose.MouseLeave += new System.EventHandler(this.pbClose_MouseLeave);
            this.pbClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbClose_MouseDown);
            // 
            // imageListToolbar
            // 
            this.imageListToolbar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListToolbar.ImageSize = new System.Drawing.Size(25, 20);
            this.imageListToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolbar.ImageStream")));
            this.imageListToolbar.TransparentColor = System.Drawing.Color.Empty;
            // 
            // FormMain
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(220, 110);
            this.ContextMenu = this.contextMenu1;
            this.Controls.Add(this.pbClose);
            this.Controls.Add(this.pbOptions);
            this.Controls.Add(this.pbStat);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMain";
            this.Opacity = 0.01;
            this.ShowInTaskbar = false;
            this.Text = "down-, uploadspeed - welvevex";
            this.TopMost = true;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormMain_MouseDown);
            this.Click += new System.EventHandler(this.FormMain_Click);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.DoubleClick += new System.EventHandler(this.FormMain_DoubleClick);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormMain_MouseUp);
            this.Activated += new System.EventHandler(this.FormMain_Activated);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormMain_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormMain_MouseMove);
            this.Leave += new System.EventHandler(this.FormMain_Leave);
            this.Enter += new System.EventHandler(this.FormMain_Enter);
            this.Deactivate += new System.EventHandler(this.FormMain_Deactivate);
            ((System.ComponentModel.ISupportInitialize)(this.timer2)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Asks for initial ownership. A second process cannot get it, so its WaitOne(0) fails
			// and it only shows the message.
			s_Mutex = new System.Threading.Mutex(true, "galrovo");
			Application.EnableVisualStyles();
			
			if (s_Mutex.WaitOne(0, false))
			{
				Application.Run(new FormMain());
			}else{
				MessageBox.Show("Another instance running. \nclick on trayicon if application is not visible.");
			}
		}

		/// <summary>
		/// Restores the position saved while dragging; missing or bad values keep the default
		/// location.
		/// </summary>
		private void FormMain_Load(object sender, System.EventArgs e)
		{
			// set location
			try
			{
				Point pt = new Point(0,0);
				pt.X = Convert.ToInt32(rgTsfs.GetValue("locX").ToString());
				pt.Y = Convert.ToInt32(rgTsfs.GetValue("locY").ToString());
				this.Location = pt;
			}
			catch
			{
			}
		}

		private void ListAdapters_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Runs every 50 ms. Its Refresh call repaints synchronously, so the paint-driven fade and
		/// history sampling advance once per tick.
		/// </summary>
		private void TimerCounter_Tick(object sender, System.EventArgs e)
		{
			if(bClose)
			{
				Close();
			}

			if(adapter!=null)
			{
				double dv = adapter.DownloadSpeedKbps;
				double uv = adapter.UploadSpeedKbps;

				// Each tick closes 1/15 of the gap to the raw speed. Example: from 0 toward 150,
				// dnVal becomes 10, then about 19.3, and so on.
				int i = 15;
				if(dnVal < dv)
				{
					dnVal += (dv - dnVal) / i;
				}
				if(dnVal > dv)
				{
					dnVal -= (dnVal - dv) / i;
				}
				if(upVal < uv)
				{
					upVal += (uv - upVal) / i;
				}
				if(upVal > uv)
				{
					upVal -= (upVal - uv) / i;
				}
			
				if(bAutoSpeed)
				{
				
					if(autoLineSpeed < Convert.ToInt32(dv))
					{
						autoLineSpeed = Convert.ToInt32(dv);
					}

					if(autoLineSpeed < Convert.ToInt32(uv))
					{
						autoLineSpeed = Convert.ToInt32(uv);
					}

					// Percent of scale times 1.5. Example: a peak of 200 seen so far and a
					// smoothed 100 give 100/200*100*1.5 = 75 px.
					valDn = Convert.ToInt32(dnVal/autoLineSpeed*100*1.5);
					valUp = Convert.ToInt32(upVal/autoLineSpeed*100*1.5);
			
				}
				else
				{
					// Example: lineSpeed 1000 and a smoothed 500 give 75 px.
					valDn = Convert.ToInt32(dnVal/lineSpeed*100*1.5);
					valUp = Convert.ToInt32(upVal/lineSpeed*100*1.5);
				}


				this.Refresh();
			}
		}

		private void LabelUploadValue_Click(object sender, System.EventArgs e)
		{

		}

		private void FormMain_Leave(object sender, System.EventArgs e)
		{
			// Losing focus dims the widget to 0.6; the paint handler does the stepping.
			targetOpacity = 0.6f;
		}

		private void FormMain_Enter(object sender, System.EventArgs e)
		{
			targetOpacity = 1;
		}

		private void FormMain_Activated(object sender, System.EventArgs e)
		{
			targetOpacity = 1;
		}

		private void FormMain_Deactivate(object sender, System.EventArgs e)
		{
			// The check keeps a minimized widget, fading toward 0, from being raised back to 0.6.
			if(Opacity>0.6)
			{
				targetOpacity = 0.6f;
			}
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Hour, minute and second without zero padding, e.g. 9:5:3.
			time = DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;
		}

		/// <summary>
		/// Runs every 250 ms on the UI thread through SynchronizingObject.
		/// </summary>
		private void timer2_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				this.Text = "d:" + string.Format("{0:n}",adapter.DownloadSpeedKbps) + " | u:" + string.Format("{0:n}",adapter.UploadSpeedKbps);
			}
			catch
			{
			}

			try
			{
				notifyIcon1.Text = "d:" + string.Format("{0:n}",adapter.DownloadSpeedKbps) + " | u:" + string.Format("{0:n}",adapter.UploadSpeedKbps);
			}
			catch
			{
			}



			// A quarter of the kilobit rate per quarter-second tick, so the totals grow by the
			// kilobits moved in that time.
			valDnSum += adapter.DownloadSpeedKbps/4;
			valUpSum += adapter.UploadSpeedKbps/4;

			// The 16x16 icon gets a download bar on its left half and an upload bar on its right
			// half, each valDn or valUp times 0.1 px high. Example: valDn 150 fills 15 of the 16
			// rows.
			Bitmap bmp = new Bitmap(16,16);
			g1 = Graphics.FromImage(bmp);
			g1.DrawImageUnscaled(icoImg,0,0);

			g1.FillRectangle(brushIconDnUp,0,16-Convert.ToInt32(valDn*0.1f),8,Convert.ToInt32(valDn*0.1f));
			g1.FillRectangle(brushIconDnUp,8,16-Convert.ToInt32(valUp*0.1f),8,Convert.ToInt32(valUp*0.1f));


			// The handle made by GetHicon is released with DestroyIcon once it has been set on the
			// tray icon.
			IntPtr Hicon = bmp.GetHicon();
			Icon newIcon = System.Drawing.Icon.FromHandle(Hicon);
			notifyIcon1.Icon = newIcon;
			DestroyIcon(Hicon);
			g1.Dispose();
			bmp.Dispose();

		}

		private void FormMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.CompositingMode = CompositingMode.SourceOver;
			e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
			e.Graphics.InterpolationMode = InterpolationMode.Bilinear;
			e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
			e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
			e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

			// The text shows raw speeds while the bars use the smoothed values, so the numbers
			// react before the bars catch up.
			sValDn = string.Format("{0:n} Kb/s",adapter.DownloadSpeedKbps);
			sValUp = string.Format("{0:n} Kb/s",adapter.UploadSpeedKbps);

			if(bTitleDspBars)
			{
				e.Graphics.FillRectangle(brushDnUp,19,3,valDn,8);
				e.Graphics.FillRectangle(brushDnUp,19,13,valUp,8);
			}
			else
			{
				e.Graphics.FillRectangle(brushDnUp_bot,11,85,valDn,8);
				e.Graphics.FillRectangle(brushDnUp_bot,11,95,valUp,8);
			}

			drawTextOut(e.Graphics,sValDn,font,brushTextDn,new Point(160,2));
			drawTextOut(e.Graphics,sValUp,font,brushTextUp,new Point(160,12));
			if(!activated)
			{
				drawTextOut(e.Graphics,expires,font,brushR,new Point(175,56));

			}
			e.Graphics.Flush();

			drawTextOut(e.Graphics,string.Format("downloaded: {0:n} Mb",valDnSum/1000),font,brushTextDn,new Point(10,57));
			drawTextOut(e.Graphics,string.Format("uploaded:      {0:n} Mb",valUpSum/1000),font,brushTextUp,new Point(10,70));

			// add values

			paintPhase++;
			// paintPhase cycles through 4 to 9, so the download sample, the upload sample and the
			// graph redraw each happen once every six repaints, on different repaints.
			if(paintPhase==10)
			{
				paintPhase=4;
			}
			// The history gets its first entry before the first graph redraw, so av/ac below
			// always divides by at least one.
			if(paintPhase==4)
			{
				historyDn.Add(valDn);
				if(historyDn.Count>67)
				{
					historyDn.RemoveAt(0);
				}
			}

			if(paintPhase==5)
			{
				historyUp.Add(valUp);
				if(historyUp.Count>67)
				{
					historyUp.RemoveAt(0);
				}
			}

			// The graph is rebuilt only when it can be seen: in the expanded view, or in area mode
			// where it replaces the top bars.
			if(bMore==true||!bTitleDspBars)
			{
				if(imgB!=null)
				{
					if(paintPhase==6)
					{
						if(img!=null)
						{
							img.Dispose();
						}
						// Starts from a fresh copy of the background each redraw; the previous
						// graph image is disposed first.
						img = (Image)imgB.Clone();

						if(img!=null)
						{
							g = Graphics.FromImage(img);

							int av =0;
							int ac =0;

							Pen p = new Pen(brushGraphDn,2);
							Pen ap = new Pen(brushGraphDn,1);

							for(int i=0;i<historyDn.Count;i++)
							{
								try
								{
									// Each sample is a 2 px line rising from y = 20 by value/8.
									// Example: 80 gives a 10 px line.
									g.DrawLine(p,i*2,20,i*2,20-Convert.ToInt32(historyDn[i])/8);
									av+=20-Convert.ToInt32(historyDn[i])/8;
									ac++;
								}
								catch
								{
								}
							}

							// A horizontal line at the mean top y of all samples marks the
							// average.
							g.DrawLine(ap,0,av/ac,135,av/ac);

							av =0;
							ac =0;

							p.Dispose();
							ap.Dispose();
							p = new Pen(brushGraphUp,2);
							ap = new Pen(brushGraphUp,1);

							for(int i=0; i<historyUp.Count; i++)
							{
								try
								{
									g.DrawLine(p,i*2,20,i*2,20-Convert.ToInt32(historyUp[i])/8);
									av+=20-Convert.ToInt32(historyUp[i])/8;
									ac++;
								}
								catch
								{
								}

							}

							g.DrawLine(ap,0,av/ac,135,av/ac);

							p.Dispose();
							ap.Dispose();

							g.Flush();
							g.Dispose();
						}
					}
				}
			}

			// The reflection overlay is drawn only when bReflections is set.
			if(imgReflect!=null && bReflections)
			{
				e.Graphics.DrawImage(imgReflect,0,0,280,109);
			}

			// The cached graph is drawn on every repaint but rebuilt only on phase 6.
			if(img!=null)
			{
				if(bTitleDspBars)
				{
					e.Graphics.DrawImage(img,10,85,135,20);
				}
				else
				{
					e.Graphics.DrawImage(img,19,3,135,20);
				}
			}

			e.Graphics.Flush();
			e.Dispose();

			if(expired)
			{
				targetOpacity = 0;
			}
			
			// Steps 0.1 per repaint. Rounding both values to one decimal lets the equality test
			// settle on the target instead of stepping past it.
			if(targetOpacity != Opacity)
			{
				if(targetOpacity < Opacity)
				{
					Opacity-=0.1f;
				}
				else if(targetOpacity > Opacity)
				{
					Opacity+=0.1f;
				}
				
				Opacity = Math.Round(Opacity,1);
				targetOpacity = Math.Round(targetOpacity,1);

			}
		}

		/// <summary>
		/// Draws the text in black at four diagonal 1 px offsets and then in colour on top, giving
		/// a dark outline that reads over any background.
		/// </summary>
		public void drawTextOut(Graphics e,string val,Font font,Brush brush,Point point)
		{
			SolidBrush aBrush = new SolidBrush(Color.FromArgb(0,0,0));

			e.DrawString(val,font,aBrush,new Point(point.X-1,point.Y-1));
			e.DrawString(val,font,aBrush,new Point(point.X+1,point.Y+1));
			e.DrawString(val,font,aBrush,new Point(point.X-1,point.Y+1));
			e.DrawString(val,font,aBrush,new Point(point.X+1,point.Y-1));

			e.DrawString(val,font,brush,point);

			e.Flush();
			aBrush.Dispose();
		}

		/// <summary>
		/// Returns the first image decoder whose MIME type matches exactly, or null when none does.
		/// </summary>
		private System.Drawing.Imaging.ImageCodecInfo GetEncoder(string mimeType)
		{
			System.Drawing.Imaging.ImageCodecInfo[] codecs;
			codecs = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
			for(int i=0; i<codecs.Length;i++)
			{
				if(codecs[i].MimeType == mimeType)
				{
					return codecs[i];
				}			
			}
			return null;
		}

		/// <summary>
		/// Dragging with the left button moves the form so the grab point stays under the cursor.
		/// The position is written to the registry on every move.
		/// </summary>
		private void FormMain_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				Point mp = Control.MousePosition;
				mp.Offset(mouse_offset.X,mouse_offset.Y);

				
				// Within 8 px of the left or top edge it snaps to 0. Near the bottom it snaps so
				// the top sits 26 px above the screen height. Example: height 768 means any Y
				// above 734 becomes 742.
				if(mp.X < 8)
				{
					mp = new Point(0,mp.Y);
				}
				if(mp.Y < 8)
				{
					mp = new Point(mp.X,0);
				}
				
				if(mp.Y > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 26 - 8)
				{
					mp = new Point(mp.X,System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 26);
				}

				if(prcFF.Length>0)
				{
					// Docks to the sibling widget when vertically within 6 px of its Y. Example:
					// with ffLoc.X 500 and SizeX 220, a left edge near 280 snaps to 280 so the two
					// sit flush.
					if(mp.Y > ffLoc.Y - 6 && mp.Y < ffLoc.Y + 6)
					{
						if(mp.X + SizeX > ffLoc.X - 6 && mp.X + SizeX < ffLoc.X + 6)
						{
							mp = new Point(ffLoc.X - SizeX,ffLoc.Y);
							iDock = 2;
						}

						// The sibling's right edge is ffLoc.X plus ffSizeX, its assumed width.
						if(mp.X > ffLoc.X + ffSizeX - 6 && mp.X < ffLoc.X + ffSizeX + 6)
						{
							mp = new Point(ffLoc.X + ffSizeX,ffLoc.Y);
							iDock = 1;
						}
					}
				}
				
				
				this.Location = mp;

				rgTsfs.SetValue("locX",this.Location.X);
				rgTsfs.SetValue("locY",this.Location.Y);
			}
		}

		private void FormMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// FormMain_MouseMove keeps the point where the widget was grabbed under the cursor.
			mouse_offset = new Point(-e.X,-e.Y);
		}

		private void FormMain_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void miClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Same toggle as the tray double-click; keep both in step. The new caption goes into slot
		/// 6 and shows on the next popup.
		/// </summary>
		private void miMinimize_Click(object sender, System.EventArgs e)
		{
			if(!expired)
			{
				if(bMinimize)
				{
					bMinimize = false;
				}
				else
				{
					bMinimize = true;
				}
			
				if(bMinimize==true)
				{
					ContexMenuStrings[6] = "10maximize";
					targetOpacity = 0;
				}
				else
				{
					ContexMenuStrings[6] = "11minimize";
					targetOpacity = 1;
				}
			}
		}

		private void miMore_Click(object sender, System.EventArgs e)
		{

			if(bMore)
			{
				bMore = false;
			}
			else
			{
				bMore = true;
			}

			drawReg(bMore);
		}

		/// <summary>
		/// Shapes the window. Two half-circle arcs form the rounded ends of the top strip, about
		/// 217 by 26 px; the expanded view adds a 202x82 rectangle below it. Any exception leaves
		/// the previous region in place.
		/// </summary>
		private void drawReg(bool more)
		{
			try
			{
				GraphicsPath p = new GraphicsPath();
				if(more)
				{
					// Slot 5 of the menu captions flips between less and more to match.
					ContexMenuStrings[5] = "12less";
					p.AddArc(-1,-1,26,26,-90,-180);
					p.AddArc(190,-1,27,26,90,-180);
					p.AddRectangle(new Rectangle(7,25,202,82));
				}
				else
				{
					ContexMenuStrings[5] = "13more";
					p.AddArc(-1,-1,26,26,-90,-180);
					p.AddArc(190,-1,27,26,90,-180);
				}
				// libgdiplus leaves an open figure out of a region, so the strip is closed here.
				p.CloseFigure();

				this.Region = new Region(p);
			}
			catch
			{
			}
		}

		private void FormMain_DoubleClick(object sender, System.EventArgs e)
		{
			if(bMore)
			{
				bMore = false;
			}
			else
			{
				bMore = true;
			}
			drawReg(bMore);
		}

		/// <summary>
		/// Blocked once the trial has expired. The dialog starts transparent and fades in through
		/// its own targetOpacity.
		/// </summary>
		public void showOptions()
		{
			if(!expired)
			{
				if(opt!=null)
				{
					opt.Opacity = 0;
					opt.targetOpacity = 1;
					opt.Show();
				}
			}
		}

		public void showStatistic()
		{ 
			if(!expired)
			{
				if(stat!=null)
				{
					stat.Opacity = 0;
					stat.targetOpacity = 1;
					stat.Show();
				}
			}
		}

		private void pbStat_Click(object sender, System.EventArgs e)
		{
			showStatistic();
		}

		private void pbOptions_Click(object sender, System.EventArgs e)
		{
			showOptions();
		}

		private void miOptions_Click(object sender, System.EventArgs e)
		{
			showOptions();
		}

		private void miStatistic_Click(object sender, System.EventArgs e)
		{
			showStatistic();
		}

		/// <summary>
		/// Dispatches on the AdvMenu item's text, whose case labels carry no numeric prefix. "less"
		/// and "more" both toggle, as do "minimize" and "maximize".
		/// </summary>
		public void advMenuClick(object obj,EventArgs e)
		{
			Console.WriteLine(((Utility.AdvMenu.AdvMenu)obj).Text);
			switch(((Utility.AdvMenu.AdvMenu)obj).Text)
			{
				case "close":
					pbClose_Click(obj,e);
					break;
				case "options":
					pbOptions_Click(obj,e);
					break;
				case "statistic":
					miStatistic_Click(obj,e);
					break;
				case "less":
					miMore_Click(obj,e);
					break;
				case "more":
					miMore_Click(obj,e);
					break;
				case "minimize":
					miMinimize_Click(obj,e);
					break;
				case "maximize":
					miMinimize_Click(obj,e);
					break;
				case "buy":
					miBuy_Click(obj,e);
					break;
				case "enter serial":
					miAuth_Click(obj,e);
					break;
				case "area":
					miTitleArea_Click(obj,e);
					break;
				case "bars":
					miTitleBars_Click(obj,e);
					break;
				case "website":
					// The web address is opened through the shell, so the default browser handles
					// it.
					System.Diagnostics.Process p = new System.Diagnostics.Process();
					p.StartInfo.FileName = "http://www.welronex.example/index.php?link=nm05";
					p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
					p.StartInfo.UseShellExecute = true;
					p.Start();
					break;
				case "forum (report bugs, post ideas, ...)":
					System.Diagnostics.Process p1 = new System.Diagnostics.Process();
					p1.StartInfo.FileName = "http://www.welronex.example/index.php?link=forum";
					p1.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
					p1.StartInfo.UseShellExecute = true;
					p1.Start();
					break;
			}
		}

		private void FormMain_Click(object sender, System.EventArgs e)
		{
			// Converts the pointer's screen position to form coordinates and logs it to the
			// console.
			int x = Control.MousePosition.X - this.Location.X;
			int y = Control.MousePosition.Y - this.Location.Y;
			Console.WriteLine("x:" + x + "y:" + y);
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
		}

		private void miBuy_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.FileName = "http://www.welronex.example/index.php?link=shop";
			p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
			p.StartInfo.UseShellExecute = true;
			p.Start();
		}

		private void miAuth_Click(object sender, System.EventArgs e)
		{
			seri.Show();
		}

		/// <summary>
		/// Swaps the background image and the layout flag, and rewrites slots 20 and 21 of the
		/// toolbar image list. The list therefore needs at least 22 images.
		/// </summary>
		public void chkTitleDsp(bool val)
		{
			if(val)
			{
				this.BackgroundImage = imgTitleBars;
				bTitleDspBars = true;
				imageListToolbar.Images[20] = (Image)imageListToolbar.Images[6].Clone();
				imageListToolbar.Images[21] = (Image)imageListToolbar.Images[5].Clone();
			}
			else
			{
				this.BackgroundImage = imgTitleArea;
				bTitleDspBars = false;
				imageListToolbar.Images[20] = (Image)imageListToolbar.Images[4].Clone();
				imageListToolbar.Images[21] = (Image)imageListToolbar.Images[7].Clone();
			}
		}

		private void miTitleArea_Click(object sender, System.EventArgs e)
		{
			chkTitleDsp(false);
		}

		private void miTitleBars_Click(object sender, System.EventArgs e)
		{
			chkTitleDsp(true);
		}

		/// <summary>
		/// Three-state button images. MouseUp is not handled, so the pressed image stays until the
		/// pointer leaves.
		/// </summary>
		private void pbOptions_MouseLeave(object sender, System.EventArgs e)
		{
			pbOptions.BackgroundImage = imgOptBut;
		}

		private void pbOptions_MouseEnter(object sender, System.EventArgs e)
		{
			pbOptions.BackgroundImage = imgOptBut_over;
		}

		private void pbOptions_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pbOptions.BackgroundImage = imgOptBut_down;
		}

		private void pbStat_MouseLeave(object sender, System.EventArgs e)
		{
			pbStat.BackgroundImage = imgOptStat;
		}

		private void pbStat_MouseEnter(object sender, System.EventArgs e)
		{
			pbStat.BackgroundImage = imgOptStat_over;
		}

		private void pbStat_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pbStat.BackgroundImage = imgOptStat_down;
		}

		private void pbClose_MouseEnter(object sender, System.EventArgs e)
		{
			pbClose.BackgroundImage = imgClose_over;
		}

		private void pbClose_MouseLeave(object sender, System.EventArgs e)
		{
			pbClose.BackgroundImage = imgClose;
		}

		private void pbClose_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pbClose.BackgroundImage = imgClose_down;
		}

		private void pbClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void notifyIcon1_DoubleClick(object sender, System.EventArgs e)
		{
			if(!expired)
			{
				if(bMinimize)
				{
					bMinimize = false;
				}
				else
				{
					bMinimize = true;
				}
			
				if(bMinimize==true)
				{
					ContexMenuStrings[6] = "10maximize";
					targetOpacity = 0;
				}
				else
				{
					ContexMenuStrings[6] = "11minimize";
					targetOpacity = 1;
				}
			}
		}

		private void notifyIcon1_Click(object sender, System.EventArgs e)
		{
			// The menu is placed relative to the form by subtracting its location from the
			// pointer's screen position, then shifted 10 px left and 250 px up.
			contextMenu1.Show(this,new Point(System.Windows.Forms.Control.MousePosition.X-this.Location.X-10,System.Windows.Forms.Control.MousePosition.Y-this.Location.Y-250));
		}

		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			// Copies the stored captions back in before the menu appears.
			createMenu();
		}

		private void miForum_Click(object sender, System.EventArgs e)
		{
		}


	}
}
