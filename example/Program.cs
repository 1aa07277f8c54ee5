using System;

/// <summary>
/// The start: builds the scene, then reads typed commands (wait, click, drag, scroll, key escape,
/// show, pause, resume, quit) from standard input until quit or its end.
/// </summary>
public static class Program {
    public static void Main() {
        var device = new Device();
        device.Start();
        string line;
        while ((line = Console.ReadLine()) != null && device.Run(line)) {
        }
        device.Quit();
    }
}
