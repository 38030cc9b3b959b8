using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine afresh, with its saved values in a new empty folder (Engine.Reset again is a restart).</summary>
public abstract class Fresh
{
    protected Fresh()
    {
        Environment.SetEnvironmentVariable("TANGENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "tangent-tests", Guid.NewGuid().ToString("N")));
        Engine.Reset();
    }
}
