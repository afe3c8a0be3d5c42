// Stand-in for the Small Basic runtime library: the graphics window and its shapes, on Windows Forms.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.SmallBasic.Library
{
	public static class GraphicsWindow
	{
		// The background that the Draw and Fill calls paint on is the window's BackgroundImage;
		// shapes are child controls over it.
		internal static readonly Form Window = new KeyWindow();

		static readonly string[] colorNames = Enum.GetNames(typeof(KnownColor)).Where(name => !Color.FromName(name).IsSystemColor && Color.FromName(name).A == 255).ToArray();

		public static event SmallBasicCallback KeyDown;

		public static Primitive LastKey { get; private set; }

		public static Primitive BrushColor { get; set; }

		public static Primitive Title
		{
			set { Window.Text = value.ToString(); }
		}

		public static Primitive Width
		{
			set { Resize(value.Whole, Window.ClientSize.Height); }
		}

		public static Primitive Height
		{
			get { return Window.ClientSize.Height; }
			set { Resize(Window.ClientSize.Width, value.Whole); }
		}

		static void Resize(int width, int height)
		{
			Window.ClientSize = new Size(width, height);
			Window.BackgroundImage = new Bitmap(width, height);
			Draw(canvas => canvas.Clear(Color.White));
		}

		internal static Color Brush
		{
			get { return ColorTranslator.FromHtml(BrushColor.ToString()); }
		}

		static void Draw(Action<Graphics> paint)
		{
			using (var canvas = Graphics.FromImage(Window.BackgroundImage))
			{
				paint(canvas);
			}
			Window.Invalidate();
		}

		public static void DrawRectangle(Primitive x, Primitive y, Primitive width, Primitive height)
		{
			Draw(canvas => canvas.DrawRectangle(Pens.Black, x.Whole, y.Whole, width.Whole, height.Whole));
		}

		public static void FillRectangle(Primitive x, Primitive y, Primitive width, Primitive height)
		{
			Draw(canvas => canvas.FillRectangle(new SolidBrush(Brush), x.Whole, y.Whole, width.Whole, height.Whole));
		}

		// The colour of the background at (x, y) as "#RRGGBB"; shapes are not part of it.
		public static Primitive GetPixel(Primitive x, Primitive y)
		{
			var color = ((Bitmap)Window.BackgroundImage).GetPixel(x.Whole, y.Whole);
			return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
		}

		public static Primitive GetRandomColor()
		{
			return colorNames[Math.Random.Next(colorNames.Length)];
		}

		public static void ShowMessage(Primitive text, Primitive title)
		{
			MessageBox.Show(Window, text.ToString(), title.ToString());
		}

		internal static void Press(Keys key)
		{
			LastKey = key.ToString();
			if (KeyDown != null)
			{
				KeyDown();
			}
		}

		sealed class KeyWindow : Form
		{
			// Every key, arrows included, goes to the program rather than to the form's own handling.
			protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
			{
				Press(keyData & Keys.KeyCode);
				return true;
			}
		}
	}

	public static class Shapes
	{
		static int count;

		public static Primitive AddRectangle(Primitive width, Primitive height)
		{
			count = count + 1;
			var shape = new Panel { Name = "Rectangle" + count, BackColor = GraphicsWindow.Brush, Size = new Size(width.Whole, height.Whole) };
			GraphicsWindow.Window.Controls.Add(shape);
			return shape.Name;
		}

		public static void Move(Primitive shapeName, Primitive x, Primitive y)
		{
			GraphicsWindow.Window.Controls[shapeName.ToString()].Location = new Point(x.Whole, y.Whole);
		}

		public static void Remove(Primitive shapeName)
		{
			GraphicsWindow.Window.Controls[shapeName.ToString()].Dispose();
		}
	}
}
