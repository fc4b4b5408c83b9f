// Stand-in for the phone: the console that the README's start command runs.
using System;

namespace StandIn
{
    public static class Program
    {
        public static void Main()
        {
            new Phone(Console.In, Console.Out, Console.IsInputRedirected).Run();
        }
    }
}
