// The start: does the host's part. It builds the first scene ("Accesso") from the scene table and
// runs the frame loop on the commands typed on standard input (`help` lists them).
// `--ios` starts the iOS build of the app.
using System;
using System.Linq;
using UnityEngine;
using UnityStandIn;

public static class Start
{
    public static void Main(string[] args)
    {
        if (args.Contains("--ios")) Device.Platform = RuntimePlatform.IPhonePlayer;
        Scenes.Register();
        Engine.Start("Accesso");
        Engine.Run(Commands.Settle);
        Console.WriteLine("scene: " + Engine.SceneName + " (type help for the commands)");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = Commands.Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
    }
}
