using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Plays typed commands through the example's host, as a person would, and fails on any script exception.
public class Play
{
    public readonly List<string> output = new List<string>();
    readonly Commands commands;

    public Play(params string[] lines)
    {
        // Every Play starts from a reset host with the scenes registered again.
        Host.Reset();
        Scenes.Register();
        commands = new Commands(output.Add);
        Do(lines);
    }

    public Play Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            commands.Run(line);
            // Checked after every line, so a failure points at the last command run.
            Assert.DoesNotContain(output, l => l.StartsWith("  error"));
        }
        return this;
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }
}
