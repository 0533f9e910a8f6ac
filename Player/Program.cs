using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Does Unity's part on the phone: registers the scenes, loads the first one, runs frames and plays
/// the steps given on the command line, e.g. "tap FoodMode tap Cookie wait 5".
/// </summary>
public static class Program
{
    /// <summary>A step naming an object that is not there ends the run, as an unknown step does.</summary>
    public static int Main(string[] args)
    {
        try
        {
            return Run(args);
        }
        catch (ArgumentException e)
        {
            Console.WriteLine(e.Message);
            return 2;
        }
    }

    static int Run(string[] args)
    {
        Scenes.RegisterAll();
        Engine.LoadScene("Initialization");
        Engine.Seconds(3f);
        for (int i = 0; i < args.Length; i++)
        {
            string step = args[i];
            string arg = i + 1 < args.Length ? args[i + 1] : null;
            switch (step)
            {
                case "tap": Touches.Tap(arg); i++; break;
                case "swipe": Touches.Swipe(arg, float.Parse(args[i + 2]), float.Parse(args[i + 3])); i += 3; break;
                case "wait": Engine.Seconds(float.Parse(arg)); i++; break;
                case "frames": Engine.Frames(int.Parse(arg)); i++; break;
                case "load": Application.LoadLevel(arg); Engine.Frames(2); i++; break;
                case "escape": Engine.PressEscape(); Engine.Frame(); break;
                case "alert": EtceteraAndroidManager.clickAlertButton(arg); Engine.Frames(2); i++; break;
                case "gui": Engine.ClickGUI(arg); Engine.Frame(); i++; break;
                case "rate": EtceteraBinding.rate(); Engine.Frames(2); break;
                case "hear": MicRecorder.hear(float.Parse(arg)); Engine.Seconds(float.Parse(arg)); i++; break;
                case "show": Show.Print(arg); i++; break;
                default: Console.WriteLine("unknown step: " + step); return 2;
            }
        }
        Engine.Frame();
        Engine.Quit();
        Console.WriteLine("save file: " + Path.Combine(Application.persistentDataPath, "savedata.xml"));
        return 0;
    }
}
