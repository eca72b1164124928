// Stand-in support for the remote services (PlayFab, IronSource, Unity IAP): their answers arrive on a later frame, as a server's would.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class ServiceLoop
{
    static readonly List<(int Frame, Action Answer)> queue = new List<(int, Action)>();

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Register()
    {
        EngineHooks.LateTick += Run;
        EngineHooks.Reset += queue.Clear;
    }

    internal static void Later(Action answer)
    {
        queue.Add((Time.frameCount, answer));
    }

    static void Run()
    {
        int frame = Time.frameCount;
        List<(int Frame, Action Answer)> due = queue.FindAll(e => e.Frame < frame);
        queue.RemoveAll(e => e.Frame < frame);
        foreach ((int _, Action answer) in due)
        {
            try
            {
                answer();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
