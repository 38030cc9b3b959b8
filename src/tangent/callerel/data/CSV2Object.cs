/*
 * Turns CSV text into an object of type T by building a LitJson tree, writing it out as JSON text
 * and handing that text to JsonFx for deserialization. The first line supplies the column names,
 * and each value is stored as a JSON string under its column name, with empty values left out.
 * When T is an array, each non-blank later line becomes one element, wrapped with "count" and
 * "contents". Otherwise only the second line is read. The root and each array element carry the
 * type's full name under "___i".
 */
using LitJson;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System;

namespace tangent.callerel.data {
public class CSV2Object {
    public static T CreateObject<T>(string strCSV) {
        return GetInstance<T>(strCSV);
    }

    private static T GetInstance<T>(string strCSV) {
        string strJsonString = GetJson<T>(strCSV).ToJson();
        return JsonFx.Json.JsonReader.Deserialize<T>(strJsonString);
    }

    private static string[] Lines(string strCSV) {
        var contents = new List<string>();

        var reader = new StringReader(strCSV);

        // Peek returns -1 at the end of the text, so a trailing newline adds no empty last line;
        // blank lines in the middle are kept here and skipped by the array branch.
        while (reader.Peek() >= 0) {
            var line = reader.ReadLine();

            contents.Add(line);
        }

        return contents.ToArray();
    }
    
    private static string[] SplitWithDoubleQuote(string str, char ch) {
        // Splits on the separator only where an even number of quotes follows it, so separators
        // inside quoted fields stay: a,"b,c",d gives a, "b,c" and d, with the quotes kept.
        return Regex.Split(str, string.Format("{0}(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))", ch));
    }

    private static JsonData GetJson<T>(string strCSV) {
        JsonData outputJson = new JsonData();

        string[] strLines = Lines(strCSV);

        // With only a header line, or no lines, nothing is added and the empty tree is returned.
        if (strLines.Length > 1) {
            string[] strKeys = SplitWithDoubleQuote(strLines[0], ',');

            Type type_T = typeof(T);

            outputJson["___i"] = type_T.FullName;

            if (type_T.IsArray) {
                int nInputDataCount = 0;

                JsonData arrayJson = new JsonData();

                for (int i = 1; i < strLines.Length; i++) {
                    if (string.IsNullOrEmpty(strLines[i].Trim())) {
                        continue;
                    }

                    ++nInputDataCount;

                    string[] strValues = SplitWithDoubleQuote(strLines[i], ',');

                    JsonData arrayElementJson = new JsonData();

                    Type tArrayElementType = type_T.GetElementType();

                    if (type_T.IsArray) {
                        arrayElementJson["___i"] = tArrayElementType.FullName;
                    }

                    // Each row must have at least as many fields as the header, since values are
                    // read by header position.
                    for (int j = 0; j < strKeys.Length; j++) {
                        string strValue = strValues[j];
                        if (string.IsNullOrEmpty(strValue)) {
                            continue;
                        }

                        arrayElementJson[strKeys[j]] = strValue;
                    }

                    arrayJson.Add(arrayElementJson);
                }

                outputJson["count"] = nInputDataCount;
                outputJson["contents"] = arrayJson;
            } else {
                string[] strValues = SplitWithDoubleQuote(strLines[1], ',');

                for (int i = 0; i < strKeys.Length; i++) {
                    string strValue = strValues[i];
                    if (string.IsNullOrEmpty(strValue)) {
                        continue;
                    }

                    outputJson[strKeys[i]] = strValue;
                }
            }
        }

        return outputJson;
    }
}
}
