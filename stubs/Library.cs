// Stand-in for the Small Basic runtime library: the callback type, Timer, Math, TextWindow, Program
// and the start and end of a program.
using System;
using System.Windows.Forms;

namespace Microsoft.SmallBasic.Library
{
	public delegate void SmallBasicCallback();

	// Ticks on the graphics window's thread.
	public static class Timer
	{
		internal static readonly System.Windows.Forms.Timer Clock = new System.Windows.Forms.Timer();

		public static event SmallBasicCallback Tick;

		static Timer()
		{
			Clock.Tick += (sender, e) => Raise();
		}

		// Setting the interval starts the timer; 0 runs it as fast as it goes.
		public static Primitive Interval
		{
			set
			{
				Clock.Interval = System.Math.Max(1, value.Whole);
				Clock.Start();
			}
		}

		internal static void Raise()
		{
			if (Tick != null)
			{
				Tick();
			}
		}

		public static void Pause()
		{
			Clock.Stop();
		}

		public static void Resume()
		{
			Clock.Start();
		}
	}

	public static class Math
	{
		internal static readonly Random Random = new Random();

		public static Primitive GetRandomNumber(Primitive maxNumber)
		{
			return Random.Next(1, maxNumber.Whole + 1);
		}
	}

	public static class TextWindow
	{
		// The text window is never shown here, so there is nothing to wait for.
		public static void PauseIfVisible()
		{
		}
	}

	public static class Program
	{
		public static void End()
		{
			Environment.Exit(0);
		}
	}
}

namespace Microsoft.SmallBasic.Library.Internal
{
	public static class SmallBasicApplication
	{
		public static void BeginProgram()
		{
		}

		// Runs the graphics window until it is closed.
		public static void EndProgram()
		{
			Application.Run(GraphicsWindow.Window);
		}
	}
}
