using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new process of the game would: the engine afresh, the game's static state (singletons, static
/// events) back to its initial values, and its saved values in a new empty folder (Engine.Reset again is a restart).
/// </summary>
public abstract class Fresh
{
    static Dictionary<FieldInfo, object> s_initial;

    protected Fresh()
    {
        Environment.SetEnvironmentVariable("TANGENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "tangent-tests", Guid.NewGuid().ToString("N")));
        Engine.Reset();
        if (s_initial == null)
        {
            s_initial = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(SharedData).Assembly.GetTypes())
                if (!type.ContainsGenericParameters)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral) s_initial[f] = f.GetValue(null);
        }
        foreach (KeyValuePair<FieldInfo, object> initial in s_initial)
        {
            object value = initial.Value;
            if (value is ICollection && !(value is Array))
            {
                if (initial.Key.IsInitOnly) { (value as IList)?.Clear(); (value as IDictionary)?.Clear(); continue; }
                value = ((ICollection)value).Count > 0 ? Activator.CreateInstance(value.GetType(), value) : Activator.CreateInstance(value.GetType());
            }
            if (!initial.Key.IsInitOnly) initial.Key.SetValue(null, value);
        }
    }
}
