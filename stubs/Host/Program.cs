// The phone stand-in's console (see README): prints the shown page after starting and after each
// command read from standard input.
using System;
using System.Text;

namespace Host
{
    static class Program
    {
        static int Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            try
            {
                using (var phone = new Phone())
                {
                    Console.WriteLine(phone.Screen());
                    string command;
                    while (!phone.Closed && (command = Console.ReadLine()) != null && command.Trim() != "quit")
                    {
                        Console.WriteLine(phone.Do(command));
                    }
                    if (phone.Closed)
                    {
                        Console.WriteLine("the app closed");
                    }
                }
                return 0;
            }
            catch (Exception error)
            {
                Console.Error.WriteLine($"the app stopped: {error.Message}");
                return 1;
            }
        }
    }
}
