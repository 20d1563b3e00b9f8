// Stand-in for the outside Utility.AdvMenu component, which no package registry serves.
// It draws a menu owner-drawn in its four colours: an icon bar on the left whose icon is picked by
// the two-digit prefix of the item's text, and the text without that prefix. A click sets Text to
// the item's text without its prefix and calls the handler with this AdvMenu as the sender.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Utility.AdvMenu
{
	public delegate void AdvMenuClickEvent(object sender, EventArgs e);

	public class AdvMenu
	{
		public ImageList MenuImages;
		public Color BarColor = SystemColors.Control;
		public Color BackColor = SystemColors.Menu;
		public Color FrameColor = SystemColors.MenuText;
		public Color SelectionColor = SystemColors.Highlight;
		public string Text = "";

		AdvMenuClickEvent handler;
		Font font = SystemInformation.MenuFont;

		/// <summary>
		/// Puts owner-drawn copies of the menu's items (same texts, enabled state and children) in
		/// place of its items, so that a click is dispatched by this menu alone and only once.
		/// </summary>
		public void UpdateMenu(Menu menu, AdvMenuClickEvent handler)
		{
			this.handler = handler;
			MenuItem[] items = new MenuItem[menu.MenuItems.Count];
			for(int i=0;i<items.Length;i++)
			{
				items[i] = copy(menu.MenuItems[i]);
			}
			menu.MenuItems.Clear();
			menu.MenuItems.AddRange(items);
		}

		MenuItem copy(MenuItem item)
		{
			MenuItem c = new MenuItem(item.Text);
			c.Enabled = item.Enabled;
			c.OwnerDraw = true;
			c.MeasureItem += new MeasureItemEventHandler(measureItem);
			c.DrawItem += new DrawItemEventHandler(drawItem);
			if(item.MenuItems.Count == 0)
			{
				c.Click += new EventHandler(click);
			}
			foreach(MenuItem child in item.MenuItems)
			{
				c.MenuItems.Add(copy(child));
			}
			return c;
		}

		static string strip(string text)
		{
			if(text.Length > 2 && Char.IsDigit(text[0]) && Char.IsDigit(text[1]))
			{
				return text.Substring(2);
			}
			return text;
		}

		void click(object sender, EventArgs e)
		{
			Text = strip(((MenuItem)sender).Text);
			handler(this, e);
		}

		void measureItem(object sender, MeasureItemEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			if(item.Text == "-")
			{
				e.ItemHeight = 5;
				return;
			}
			e.ItemHeight = 22;
			e.ItemWidth = 45 + (int)e.Graphics.MeasureString(strip(item.Text), font).Width;
		}

		void drawItem(object sender, DrawItemEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			Rectangle r = e.Bounds;
			e.Graphics.FillRectangle(new SolidBrush(BackColor), r);
			e.Graphics.FillRectangle(new SolidBrush(BarColor), r.X, r.Y, 29, r.Height);
			if(item.Text == "-")
			{
				e.Graphics.DrawLine(new Pen(BarColor), r.X + 33, r.Y + 2, r.Right, r.Y + 2);
				return;
			}
			if(item.Enabled && (e.State & DrawItemState.Selected) != 0)
			{
				e.Graphics.FillRectangle(new SolidBrush(SelectionColor), r);
				e.Graphics.DrawRectangle(new Pen(FrameColor), r.X, r.Y, r.Width - 1, r.Height - 1);
			}
			if(MenuImages != null && strip(item.Text) != item.Text)
			{
				int i = Convert.ToInt32(item.Text.Substring(0,2));
				if(i < MenuImages.Images.Count)
				{
					e.Graphics.DrawImage(MenuImages.Images[i], r.X + 2, r.Y + (r.Height - 20) / 2);
				}
			}
			Brush brush = item.Enabled ? new SolidBrush(FrameColor) : SystemBrushes.GrayText;
			e.Graphics.DrawString(strip(item.Text), font, brush, r.X + 35, r.Y + (r.Height - font.Height) / 2);
		}
	}
}
