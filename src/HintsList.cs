/*
 * ScriptableObject asset holding named hint strings. MatchHints compiles the pattern as a regular
 * expression and returns, in array order, the hint of each entry whose name contains a match; the
 * list is empty when none match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class HintsList : ScriptableObject
{
    [System.Serializable]
    public class Hint
    {
        public string name;
        public string hint;
    }

    public Hint[] hints;

    public List<string> MatchHints(string pattern)
    {
        List<string> l = new List<string>();
        // An invalid pattern makes the Regex constructor throw ArgumentException.
        Regex r = new Regex(pattern);
        foreach (Hint h in hints)
        {
            if(r.Match(h.name).Success)
            {
                l.Add(h.hint);
            }
        }

        return l;
    }
}
