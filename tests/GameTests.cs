using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SmallBasic.Library;
using Xunit;
using Timer = Microsoft.SmallBasic.Library.Timer;

// Each job is played through _SmallBasicProgram as _Main starts it; ticks and keys go through the
// stand-in code that the timer and the window use, and results are read where a player sees them.
public class GameTests
{
	const int Bok = 30;
	const string White = "#FFFFFF";

	// A game of its own application domain, so that _Main starts from fresh static fields.
	static void Play(CrossAppDomainDelegate game)
	{
		var domain = AppDomain.CreateDomain("gra", null, AppDomain.CurrentDomain.SetupInformation);
		try
		{
			domain.DoCallBack(game);
		}
		finally
		{
			AppDomain.Unload(domain);
		}
	}

	// Runs _Main; once its window waits for input, the timer is paused and the steps run on the
	// window's thread, so that only their own ticks move the block.
	static void Game(Action steps)
	{
		Exception failure = null;
		EventHandler idle = null;
		idle = (sender, e) =>
		{
			Application.Idle -= idle;
			try
			{
				Timer.Pause();
				steps();
			}
			catch (Exception exception)
			{
				failure = exception;
			}
			GraphicsWindow.Window.Close();
		};
		Application.Idle += idle;
		_SmallBasicProgram._Main();
		if (failure != null)
		{
			throw new Exception(failure.ToString());
		}
	}

	static Control Block()
	{
		return GraphicsWindow.Window.Controls.Cast<Control>().Single();
	}

	static string Color()
	{
		var color = Block().BackColor;
		return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
	}

	static string Title()
	{
		return GraphicsWindow.Window.Text;
	}

	// The colour in the middle of a cell; column and row count from 1.
	static string Cell(int column, int row)
	{
		return GraphicsWindow.GetPixel((column - 1) * Bok + 15, (row - 1) * Bok + 15).ToString();
	}

	static void Press(Keys key, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			GraphicsWindow.Press(key);
		}
	}

	// Ticks until the block lands, which shows as a new score in the title.
	static void Drop()
	{
		string title = Title();
		for (int i = 0; i < 25 && Title() == title; i++)
		{
			Timer.Raise();
		}
		Assert.NotEqual(title, Title());
	}

	[Fact]
	public void StartShowsEmptyBoardAndFirstBlock()
	{
		Play(() => Game(() =>
		{
			Assert.Equal(new Size(300, 600), GraphicsWindow.Window.ClientSize);
			for (int column = 1; column <= 10; column++)
			{
				for (int row = 1; row <= 20; row++)
				{
					Assert.Equal(White, Cell(column, row));
					Assert.Equal("#000000", GraphicsWindow.GetPixel((column - 1) * Bok, (row - 1) * Bok + 15).ToString());
				}
			}
			Assert.Equal(Point.Empty, Block().Location);
			Assert.Contains(Block().Width, new[] { Bok, 2 * Bok, 3 * Bok });
			Assert.Contains(Block().Height, new[] { Bok, 2 * Bok, 3 * Bok });
			Assert.NotEqual(White, Color());
			Assert.Equal("1", Title());
		}));
	}

	[Fact]
	public void BlockFallsOneCellATickAndLandsOnFloorThenOnStack()
	{
		Play(() => Game(() =>
		{
			string first = Color();
			int height = Block().Height / Bok;
			Drop();
			Assert.Equal("2", Title());
			Assert.Equal(first, Cell(1, 20));
			Assert.Equal(first, Cell(1, 21 - height));
			Assert.Equal(White, Cell(1, 20 - height));
			Assert.Equal(Point.Empty, Block().Location);
			string second = Color();
			int stack = height + Block().Height / Bok;
			for (int top = 0; top < (20 - stack) * Bok; top += Bok)
			{
				Timer.Raise();
				Assert.Equal(top, Block().Top);
			}
			Timer.Raise();
			Assert.Equal("3", Title());
			Assert.Equal(second, Cell(1, 20 - height));
			Assert.Equal(second, Cell(1, 21 - stack));
			Assert.Equal(White, Cell(1, 20 - stack));
		}));
	}

	[Fact]
	public void LeftAndRightMoveTheBlockInsideTheBoard()
	{
		Play(() => Game(() =>
		{
			Press(Keys.Left);
			Assert.Equal(0, Block().Left);
			Press(Keys.Right);
			Assert.Equal(Bok, Block().Left);
			Press(Keys.Right, 12);
			Assert.Equal(300 - Block().Width, Block().Left);
			Press(Keys.Left);
			Assert.Equal(300 - Bok - Block().Width, Block().Left);
		}));
	}

	[Fact]
	public void UpTurnsTheBlockWithoutMovingItOn()
	{
		Play(() => Game(() =>
		{
			var size = Block().Size;
			Press(Keys.Up);
			Assert.Equal(new Size(size.Height, size.Width), Block().Size);
			Press(Keys.Up, 19);
			string color = Color();
			int height = size.Height / Bok;
			Drop();
			Assert.Equal(color, Cell(1, 20));
			Assert.Equal(color, Cell(1, 21 - height));
			Assert.Equal(White, Cell(1, 20 - height));
			color = Color();
			Drop();
			Assert.Equal(color, Cell(1, 20 - height));
		}));
		// A block that would stick out past the right edge or the floor once turned stays as it is.
		Play(() => Game(() =>
		{
			while (Block().Width == Block().Height)
			{
				Press(Keys.Right, 12);
				Drop();
			}
			if (Block().Width > Block().Height)
			{
				Press(Keys.Up);
			}
			var size = Block().Size;
			Press(Keys.Right, 12);
			Press(Keys.Up);
			Assert.Equal(size, Block().Size);
			Assert.Equal(300, Block().Right);
			Press(Keys.Left, 12);
			Press(Keys.Up);
			size = Block().Size;
			string color = Color();
			while (Block().Bottom != 570)
			{
				Timer.Raise();
			}
			Press(Keys.Up);
			Assert.Equal(size, Block().Size);
			Drop();
			Assert.Equal(color, Cell(1, 20));
			Assert.Equal(color, Cell(size.Width / Bok, 21 - size.Height / Bok));
		}));
	}

	[Fact]
	public void DownDropsAtTopSpeedUntilTheBlockLands()
	{
		Play(() => Game(() =>
		{
			Press(Keys.Down);
			Assert.Equal(1, Timer.Clock.Interval);
			Drop();
			Assert.Equal(300, Timer.Clock.Interval);
			Assert.True(Timer.Clock.Enabled);
		}));
	}

	[Fact]
	public void FullRowIsRemovedAndRowsAboveMoveDown()
	{
		Play(() => Game(() =>
		{
			// Blocks go onto the floor from the left until the bottom row is full; one that fits
			// neither way into the gap goes where it lands lowest. tops holds each column's stack
			// height in cells, as granica does in pixels.
			var tops = new int[10];
			int filled = 0, width, height;
			while (true)
			{
				if (Block().Width > (10 - filled) * Bok && Block().Height <= (10 - filled) * Bok)
				{
					Press(Keys.Up);
				}
				width = Block().Width / Bok;
				height = Block().Height / Bok;
				int column = width <= 10 - filled ? filled : Enumerable.Range(0, filled - width + 1).OrderBy(c => tops.Skip(c).Take(width).Max()).First();
				int top = tops.Skip(column).Take(width).Max() + height;
				for (int c = column; c < column + width; c++)
				{
					tops[c] = top;
				}
				Press(Keys.Right, column);
				if (column == filled && (filled += width) == 10)
				{
					break;
				}
				Drop();
			}
			// The board as it will be with the last block painted in, less its full rows.
			string color = Color();
			var kept = Enumerable.Range(1, 20).Select(row => string.Join(" ", Enumerable.Range(1, 10).Select(c => c > 10 - width && row > 20 - height ? color : Cell(c, row)))).Where(row => row.Contains(White)).ToList();
			var expected = Enumerable.Repeat(string.Join(" ", Enumerable.Repeat(White, 10)), 20 - kept.Count).Concat(kept);
			Drop();
			Assert.Equal(expected, Enumerable.Range(1, 20).Select(row => string.Join(" ", Enumerable.Range(1, 10).Select(c => Cell(c, row)))));
			for (int row = 1; row <= 20; row++)
			{
				Assert.Equal("#000000", GraphicsWindow.GetPixel(0, (row - 1) * Bok + 15).ToString());
			}
			// The next block lands on the lowered stack.
			int landing = 20 - kept.Count + 20 - tops.Take(Block().Width / Bok).Max();
			height = Block().Height / Bok;
			color = Color();
			Drop();
			Assert.Equal(color, Cell(1, landing));
			Assert.Equal(White, Cell(1, landing - height));
		}));
	}

	static string Xdotool(string arguments)
	{
		using (var xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
		{
			string output = xdotool.StandardOutput.ReadToEnd().Trim();
			xdotool.WaitForExit();
			return output.Split('\n')[0];
		}
	}

	// Waits up to ten seconds for a window whose name matches, and gives it the keyboard.
	static string Focus(string name)
	{
		for (int i = 0; i < 100; i++)
		{
			string window = Xdotool("search --name " + name);
			if (window != "")
			{
				Xdotool("windowfocus " + window);
				return window;
			}
			Thread.Sleep(100);
		}
		throw new TimeoutException(name);
	}

	// Starts the built program as a player would, on the test's display.
	static void Run(Action<Process> play)
	{
		string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Program.exe");
		using (var game = Process.Start(new ProcessStartInfo("mono", exe) { UseShellExecute = false }))
		{
			try
			{
				Focus("^1$");
				play(game);
			}
			finally
			{
				if (!game.HasExited)
				{
					game.Kill();
				}
			}
		}
	}

	[Fact]
	public void BlockLandingInTopRowEndsTheGame()
	{
		Run(game =>
		{
			string message = "";
			for (int i = 0; i < 200 && message == ""; i++)
			{
				Xdotool("key Down");
				Thread.Sleep(100);
				message = Xdotool("search --name ^Przegrales$");
			}
			Assert.False(game.HasExited);
			Focus("^Przegrales$");
			Xdotool("key Return");
			Assert.True(game.WaitForExit(10000));
		});
	}

	[Fact]
	public void EscapeEndsTheProgram()
	{
		Run(game =>
		{
			Xdotool("key Escape");
			Assert.True(game.WaitForExit(10000));
		});
	}
}
