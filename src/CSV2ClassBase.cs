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
        // Columns map to properties or fields by exact name, public or not; columns with no
        // matching member are ignored.
        var p = GetType().GetProperty( key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        var f = GetType().GetField( key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        bool isEmpty = string.IsNullOrEmpty(value);
        if(p == null && f == null)
        {
            return;
        }
        System.Type type = p != null ? p.PropertyType : f.FieldType;
        System.Action<object> set = (v) => { if(p != null) p.SetValue(this, v, null); else f.SetValue(this, v); };
        // Empty cells become 0 or an empty string; other cells use Parse, which throws on bad text;
        // decimals are read with a dot whatever the device's culture. Members of other types are
        // left unset.
        if(type == typeof(int))
        {
            set(isEmpty ? 0 : int.Parse(value));
            return;
        }
        if(type == typeof(string))
        {					
            set(isEmpty ? string.Empty : value);
            return;
        }
        if(type == typeof(double))
        {
            set(isEmpty ? 0.0 : double.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            return;
        }
        if(type == typeof(float))
        {
            set(isEmpty ? 0f : float.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            return;
        }
        if(type == typeof(long))
        {
            set(isEmpty ? 0L : long.Parse(value));
            return;
        }        
        
	}
}
