/*
 * Converts between JSON text and nested Hashtable, list and scalar values. dump recursively writes
 * objects, arrays, strings, booleans and numbers, while parse feeds a LitJson JsonReader into
 * load, which rebuilds Hashtables and UnityScript arrays.
 */
using System;
using System.Collections;
using LitJson;
using UnityScript;
using System.Collections.Generic;

[Serializable]
public class Json {
  public Json (){}
  public static string dump (object obj) {
    return dump(obj, false);
  }
  /// <summary>
  /// When nl is true, a newline goes before each opening and closing brace or bracket, and the flag
  /// is passed to nested values but never to keys.
  /// </summary>
  public static string dump (object obj, bool nl) {
    string json = "";
    bool first = true;
    
    // Branch order matters: Hashtable and string are also IEnumerable, and bool is a ValueType, so
    // testing them later would send them down the array or number path.
    if (obj is Hashtable) {
      Hashtable hash = obj as Hashtable;

      if(nl) json += "\n";
      json += "{";
      foreach (object keyObj in hash.Keys) {
        string key = keyObj as string;
        if(!first) json += ", ";
        first = false;
        
        // A non-string key, such as an integer, throws here instead of being written.
        if(key == null) throw(new Exception("JSON keys must be of String type."));
        json += dump(key, false) + ":" + dump(hash[key], nl);
      }

      if(nl) json += "\n";
      json += "}";
    } else if (obj is bool) {
      if((bool)obj) json += "true"; else json += "false";
    } else if (obj is string) {
      json += "\"";
      foreach (char c in (string)obj) {
        if(c == '\\')
          json += "\\" + "\\";
        else if(c == '"')
          json += "\\" + "\"";
        else if(c == '\b')
          json += "\\" + "b";
        else if(c == '\f')
          json += "\\" + "f";
        else if(c == '\n')
          json += "\\" + "n";
        else if(c == '\r')
          json += "\\" + "r";
        else if(c == '\t')
          json += "\\" + "t";
        else
          json += c;
      }
      json += "\"";
    } else if (obj is ValueType) {
      // Numbers take a decimal point whatever the device's locale.
      json += Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture);
    } else if (obj is IEnumerable) {
      if(nl) json += "\n";
      json += "[";
      foreach (object item in (IEnumerable)obj) {
        if(!first) json += ", ";
        first = false;
        json += dump(item, nl);
      }

      if(nl) json += "\n";
      json += "]";
    } else if (obj == null) {
      json += "null";
    } else {
      throw(new Exception("JSON can't serialize objects of type " + obj.GetType() + "."));
    }
    
    return json;
  }

  public static object parse (string data) {
    JsonReader reader = new JsonReader(data);
    return load(reader);
  }
  
  private static object load (JsonReader reader) {
    object result = null;
    
    // Skips leading None tokens so that a fresh reader rests on its first real token.
    while (reader.Token == JsonToken.None && reader.Read()){}
    
    switch(reader.Token){
      case JsonToken.ObjectStart:
        Hashtable hash = new Hashtable();
        while(reader.Read() && reader.Token == JsonToken.PropertyName){
          object key = reader.Value;
          // Moves onto the value, which is read from this token if it is a scalar; a nested object
          // or array is consumed up to its end token by the recursive load.
          reader.Read();
          hash[key] = load(reader);
        }
        
        // The loop stops at the first token that is not a property name, and that token must close
        // the object.
        if(reader.Token != JsonToken.ObjectEnd) throw(new Exception("Invalid JSON string."));
        result = hash;
        break;
        
      case JsonToken.ArrayStart:
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        while(reader.Read() && reader.Token != JsonToken.ArrayEnd)
          array.Add(load(reader));
        result = array;
        break;
        
      default:
        result = reader.Value;
        break;
    }
    
    return result;
  }
}
