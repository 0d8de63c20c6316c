// The start: builds the scene and runs the commands read from standard input until quit.
using System;

public static class Program
{
    public static void Main()
    {
        Host host = new Host();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line.Trim());
            Console.Write(host.Do(line));
        }
    }
}
