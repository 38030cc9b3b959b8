/*
 * Parses CSV text into a list of T. The first line gives column names, and each later line becomes
 * a dictionary from those names to cell text, which T.Load maps onto members. Commas inside double
 * quotes do not split a cell, and the quote marks stay in the text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public class CSV2Class<T> where T : CSV2ClassBase, new()
{
    static string SPLIT_RE = @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";     // 정규식

    protected List<T> masters;
    public List<T> All { get { return masters; } }
    
    public void Load(string strCSV)
    {
        // The newline added after trimming leaves an empty last line, which ParseLine skips
        // because it splits into one element.
        var lines  = (strCSV.Trim().Replace("\r", string.Empty)+"\n").Split(new char[]{'\n'}).ToList();
        var headerList = Regex.Split(lines[0], SPLIT_RE).ToList();

        lines.RemoveAt(0);

        for(int i = 0; i < headerList.Count; i++)
        {
            // Empty headers and a header named "end", in any case, are removed, and i-- rechecks
            // the entry that shifts into place.
            if(string.IsNullOrEmpty(headerList[i]) || string.Compare(headerList[i].ToLower(), "end") == 0)
            {
                headerList.RemoveAt(i);
                i--;
            }
        }
        masters = new List<T>();
        foreach(string line in lines)
        {
            ParseLine(line, headerList);
        }
    }

    void ParseLine( string line , List<string> headerElements )
    {
        var strArray  = Regex.Split( line , SPLIT_RE );

        string[] trimmed = new string[headerElements.Count];
        // A line with no unquoted comma, such as a blank line, produces no record.
        if(0x01 == strArray.Length) return;
        
        for( int i = 0 ; i < headerElements.Count && i < strArray.Length ; i++ )
        {
            // Only the first headerElements.Count fields are kept; extra columns are ignored and
            // missing ones stay empty.
            trimmed[i] = strArray[i];//時間がかかってしまったけど、欲しい所を抜き出して格納
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        for(int i = 0; i < headerElements.Count; i++)
        {
            // Duplicate header names make Dictionary.Add throw ArgumentException.
            param.Add(headerElements[i], trimmed[i]);
        }
        T newData = new T();
        newData.Load(param);
        if(null != newData)
        {
            masters.Add(newData);
        }
    }
}
