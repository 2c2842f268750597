// Child process of BreakpadClientTests: initalises a crash-dump client on a folder, prints each dump id
// it is called back with, then crashes as asked (args: crash|thread|finalise FOLDER).
using System;
using BreakpadClientSharp;

static class Program
{
	static void Main (string [] args)
	{
		var client = new BreakpadClient ();
		client.Initalise (args [1], id => Console.WriteLine (id));
		if (args [0] == "finalise")
			client.Finalise ();
		if (args [0] == "crash")
			client.Triggerfailure ();
		else
			client.Triggerthreadfailure ();
	}
}
