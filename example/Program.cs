// The example: builds the scene and runs the frame loop in real time, reading commands from standard input:
//   click <path> <Script>   press the button at path (e.g. click Camera/Anchor/TeenPattiPanel/NetErrorMsgPopup/OkTexture NetErrorMsgCtrl)
//   back                    press the back key
//   quit                    stop
// Start the server stand-in first and point the client at it: http_proxy=http://127.0.0.1:8080
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var commands = new ConcurrentQueue<string>();
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Enqueue(line); }) { IsBackground = true }.Start();
        Scene.Build();
        bool quit = false;
        // Commands run between frames, on the loop's own thread.
        Host.Run(() =>
        {
            while (!quit && commands.TryDequeue(out var line)) quit = Command(line.Trim());
            return quit;
        });
    }

    static bool Command(string line)
    {
        try
        {
            if (line == "quit") return true;
            if (line == "back") Host.PressBack();
            else if (line.StartsWith("click "))
            {
                int last = line.LastIndexOf(' ');
                Scene.Click(line.Substring(6, last - 6).Trim(), line.Substring(last + 1));
            }
            else if (line.Length > 0) Console.WriteLine("commands: click <path> <Script> | back | quit");
        }
        catch (Exception e) { Console.WriteLine("command failed: " + e.Message); }
        return false;
    }
}
