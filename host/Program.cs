// The start: does the engine's part of running the game on the stand-in (see README).
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
