// Stand-in for the host that Unity would be: reads one command a line and prints the answers.
//   dotnet run --project examples/Play [-- Game N | -- Slots]
using System;

namespace Play
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var session = new Session(args);
            Console.Write(session.Look());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                var output = session.Execute(line);
                if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
            }
        }
    }
}
