// Starts the game's console host: commands from standard input, one a line.
using System;

public static class Program {
	public static void Main() {
		Host host = new Host(Console.Out);
		host.start();
		host.run(Console.In);
	}
}
