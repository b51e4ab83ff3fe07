// Stand-in for the receipt printer: a slip is appended to printer.txt in the working folder and
// written to the console.
using System;
using System.Collections.Generic;
using System.IO;

public static class Printer
{
    public const string FileName = "printer.txt";

    public static void Print(IEnumerable<string> lines)
    {
        string slip = string.Join(Environment.NewLine, lines) + Environment.NewLine + "----" + Environment.NewLine;
        File.AppendAllText(FileName, slip);
        Console.Write(slip);
    }
}
