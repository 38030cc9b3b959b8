using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

public class CSV2ClassBase
{
	public void Load(Dictionary<string, string> param)
	{
		foreach(string key in param.Keys)
		{
			SetField(key, param[key]);
		}
	}

	void SetField(string key, string value)
	{
        // Columns map to properties by exact name, public or not; columns with no matching
        // property are ignored.
        var p = GetType().GetProperty( key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        bool isEmpty = string.IsNullOrEmpty(value);
        if(p == null)
        {
            return;
        }
        // Empty cells become 0 or an empty string; other cells use Parse, which throws on bad text
        // and follows the current culture. Properties of other types are left unset.
        if(p.PropertyType == typeof(int))
        {
            p.SetValue(this, isEmpty ? 0 : int.Parse(value), null);
            return;
        }
        if(p.PropertyType == typeof(string))
        {					
            p.SetValue(this, isEmpty ? string.Empty : value, null);
            return;
        }
        if(p.PropertyType == typeof(double))
        {
            p.SetValue(this, isEmpty ? 0.0 : double.Parse(value), null);
            return;
        }
        if(p.PropertyType == typeof(float))
        {
            p.SetValue(this, isEmpty ? 0f : float.Parse(value), null);
            return;
        }
        if(p.PropertyType == typeof(long))
        {
            p.SetValue(this, isEmpty ? 0L : long.Parse(value), null);
            return;
        }        
        
	}
}
