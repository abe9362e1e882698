/*
 * Holds value conversion tables: a list of original-to-target pairs plus an else value and
 * options. A table can be built from a JSON object, a JSON array or a semicolon-separated line.
 * The constructors pass named options through setProperty and items through Add. ToString writes
 * the same line format that the string constructor reads, with items URL-encoded. GetTargetValue
 * looks a value up in the list and falls back to ElseValue, an empty string or the value itself.
 * ReplaceTable gives the pairs as strings, longest original first.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.Utils.JSON;

namespace Quaretix.InShop.DataExchange
{
  public class ValueConversionItem
  {
    public string OriginalValue { get; set; }
    public object TargetValue { get; set; }
    /// <summary>
    /// A null target gives an empty string; any other value goes through
    /// XmlFormatter.FormatWithNull.
    /// </summary>
    public string StrTargetValue { get {
        if (TargetValue == null)
          return string.Empty;
        else
        return XmlFormatter.FormatWithNull(TargetValue); }
    }
  }

  public class ConversionTable: List<ValueConversionItem>
  {
    public enum ConversionTableType { FULLREPLACE, PARTIALREPLACE, IFCONTAINSTHEN };
    
    /// <summary>
    /// When no ElseValue is set, true makes GetTargetValue return an empty string for unmatched
    /// values instead of the value itself.
    /// </summary>
    public bool IgnoreMissing { get; set; } = false;

    public ConversionTableType TableType { get; set; } = ConversionTableType.FULLREPLACE;
    public bool CaseSensitive { get; set; }

    private List<KeyValuePair<string,string>> _replaceTable;
    public List<KeyValuePair<string, string>> ReplaceTable {
      get
      {
        if (_replaceTable == null)
        {
          _replaceTable = new List<KeyValuePair<string, string>>();
          foreach (ValueConversionItem item in this)
          {
            _replaceTable.Add(new  KeyValuePair<string,string>(item.OriginalValue,item.StrTargetValue));
          }
          // Built once and cached, sorted by original length descending with null keys counting as
          // 0; for example, a, abc, ab becomes abc, ab, a. Items added after the first read don't
          // appear in it.
          _replaceTable.Sort((item1, item2) => -(item1.Key?.Length ?? 0).CompareTo(item2.Key?.Length ?? 0));
        }
        return _replaceTable;
      }
    }

    public string ElseValue { get; set; }

    public ConversionTable(JSONObject json)
    {
      foreach (string jsonKey in json.Keys)
      {
        // Skips the top-level items key here because setProperty would read it as a pipe-separated
        // string. It is parsed as JSON objects further down.
        if (jsonKey == "items")
        {
          //bylo by jednodussi na samem konci udelat volani json.GetJSONObjects
          //ale json muze obsahovat vlastni klic 'items' a propertu ElseValue a TableType
          //total pres GetJSONObjects by pak vracel i tuto property
          continue;
        }
        else
        {
          // Every other top-level key, such as ignoremissing, casesensitive, type or else, goes
          // through setProperty, which ignores unknown keys.
          string jsonValue = Convert.ToString(json[jsonKey]);
          setProperty(jsonKey, jsonValue);
        }
      }

      JSONObject[] items = json.GetJSONObjectsArray("items");

      foreach (JSONObject item in items)
      {
        // A one-key item is a pair such as {"red": 1}, unless the key is _else or _type, in which
        // case it sets the matching table option.
        if(item.Keys.Count==1)
        {
          string jsonKey = item.Keys[0];
          object jsonValue = item[jsonKey];
          if (jsonKey == "_else")
            ElseValue = jsonValue != null ? jsonValue.ToString() : string.Empty;
          else if (jsonKey == "_type")
          {
            if (jsonValue != null)
              TableType = toTableType(jsonValue.ToString());
          }
          else
          {
            ValueConversionItem cfgItem = new ValueConversionItem() { OriginalValue = jsonKey, TargetValue = jsonValue };
            Add(cfgItem);
          }
        }
        else
        {
          // Multi-key items need both original and target. Otherwise they may only carry _else or
          // _type, tested in that order with else, so an item with both sets only ElseValue.
          if (item.Contains("original") && item.Contains("target"))
          {
            string originalValue = item["original"] as string;
            object targetValue = item["target"];
            ValueConversionItem valueItem = new ValueConversionItem() { OriginalValue = originalValue, TargetValue = targetValue };
            Add(valueItem);
          }
          else
          {
            if (item.Contains("_else"))
            {
              object objElseValue = item["_else"];
              if (objElseValue != null)
                ElseValue = objElseValue.ToString();
              else
                ElseValue = string.Empty;
            }
            else
            if (item.Contains("_type"))
            {
              object tableType = item["_type"];
              if (tableType != null)
                TableType = toTableType(tableType.ToString());
            }
          }
        }
      }

      // Applied after the items, so a top-level _else or else overrides one given inside items,
      // and _else is preferred over else. A null value gives an empty ElseValue.
      if (json.Contains("_else",true))
      {
        object objelseValue = json["_else"];
        if (objelseValue != null)
          ElseValue = objelseValue.ToString();
        else
          ElseValue = string.Empty;
      }
      else if (json.Contains("else", true))
      {
        object objelseValue = json["else"];
        if (objelseValue != null)
          ElseValue = objelseValue.ToString();
        else
          ElseValue = string.Empty;
      }

      // Likewise, a top-level _type, or tabletype when _type is absent, overrides any _type from
      // the items.
      if (json.Contains("_type"))
      {
        object objTableType = json["_type"];
        if (objTableType != null)
          TableType = toTableType(objTableType.ToString());
      }
      else
      if (json.Contains("tabletype"))
      {
        object objTableType = json["tabletype"];
        if (objTableType != null)
          TableType = toTableType(objTableType.ToString());
      }
    }

    /// <summary>
    /// Follows the same item rules as the JSON object constructor, except that an item without
    /// original and target may set both _else and _type.
    /// </summary>
    public ConversionTable(JSONObject[] jsonItems)
    {
      foreach (JSONObject item in jsonItems)
      {
        if(item.Keys.Count==1)
        {
          string jsonKey = item.Keys[0];
          object jsonValue = item[jsonKey];
          if (jsonKey == "_else")
            ElseValue = jsonValue != null ? jsonValue.ToString() : string.Empty;
          else if (jsonKey == "_type")
          {
            if (jsonValue != null)
              TableType = toTableType(jsonValue.ToString());
          }
          else
          {
            ValueConversionItem cfgItem = new ValueConversionItem() { OriginalValue = jsonKey, TargetValue = jsonValue };
            Add(cfgItem);
          }
        }
        else
        {
          if (item.Contains("original") && item.Contains("target"))
          {
            string originalValue = item["original"] as string;
            object targetValue = item["target"];
            ValueConversionItem valueItem = new ValueConversionItem() { OriginalValue = originalValue, TargetValue = targetValue };
            Add(valueItem);
          }
          else
          {
            if (item.Contains("_else"))
            {
              object objElseValue = item["_else"];
              if (objElseValue != null)
                ElseValue = objElseValue.ToString();
              else
                ElseValue = string.Empty;
            }

            if (item.Contains("_type"))
            {
              object tableType = item["_type"];
              if (tableType != null)
                TableType = toTableType(tableType.ToString());
            }
          }
        }
      }
    }

    /// <summary>
    /// Obsahuje definici převodu v zadaném formátu
    /// </summary>
    /// <param name="line"></param>

    public ConversionTable(string line)
    {
      // Expects the ToString format, for example ignoremissing=True;type=NORMAL;items=a=1|b=2.
      // Each part is split at = and passed to setProperty.
      string[] pairs = line.Split(new char[] { ';' });
      foreach (string pair in pairs)
      {
        string[] nameValue = StaticFunctions.SplitNameValue(pair, '=');
        setProperty(nameValue[0], nameValue[1]);
      }
    }

    private void setProperty(string propName, string propValue)
    {
      // Property names are matched ignoring case, and unknown names are ignored.
      switch (propName.ToLower())
      {
        case "ignoremissing":
          {
            IgnoreMissing = StaticFunctions.ConvertToBool(propValue, false);
            break;
          }
        case "casesensitive":
          {
            CaseSensitive = StaticFunctions.ConvertToBool(propValue, false);
            break;
          }
        case "type":
        case "_type":
        case "tabletype":
          {
            TableType = toTableType(propValue);
            break;
          }
        case "_else":
        case "else":
        case "elsevalue":
          // A null value is stored as an empty string, so after any else key ElseValue is non-null
          // and IgnoreMissing no longer affects GetTargetValue.
          ElseValue = propValue;
          if (ElseValue == null)
            ElseValue = string.Empty;
          break;
        case "items":
          {
            foreach (string item in propValue.Split(new char[] { '|' }))
            {
              string[] items = StaticFunctions.SplitNameValue(item, '=');
              // Skips entries that don't split into exactly two parts. Both parts are URL-decoded,
              // which reverses escapeValue in ToString.
              if (items.Length == 2)
              {
                string original = unescapeValue(items[0]);
                string target = unescapeValue(items[1]);
                Add(new ValueConversionItem() { OriginalValue = original, TargetValue = target });
              }
            }
          }
          break;
      }
    }

    string escapeValue(string value)
    {
      string result = value;
      // URL encoding turns =, | and ; into % sequences, so they can't clash with the line's
      // separators.
      result = System.Web.HttpUtility.UrlEncode(result);
      return result;
    }

    string unescapeValue(string value)
    {
      return System.Web.HttpUtility.UrlDecode(value);
    }

    private ConversionTableType toTableType(string value)
    {
      // Comparison ignores case. An empty string or NORMAL gives FULLREPLACE, FINDANDREPLACE gives
      // PARTIALREPLACE, and CONTAINS gives IFCONTAINSTHEN; any other name goes to
      // StaticFunctions.ConvertTo.
      switch(value.ToUpper())
      {
        case "":
        case "NORMAL":
          return ConversionTableType.FULLREPLACE;
        case "FINDANDREPLACE":
          return ConversionTableType.PARTIALREPLACE;
        case "CONTAINS":
          return ConversionTableType.IFCONTAINSTHEN;
        default:
          return StaticFunctions.ConvertTo<ConversionTableType>(value);
      }
      
    }

    public override string ToString()
    {
      string result = "ignoremissing=" + IgnoreMissing.ToString() + ";";
      result += "casesensitive=" + CaseSensitive.ToString() + ";";
      // Writes elsevalue only when it is set, so a table without one reads back through the string
      // constructor with ElseValue null.
      if (ElseValue != null)
        result += "elsevalue=" + ElseValue + ";";
      result += "type=" + TableType.ToString() + ";";

      List<string> items = this.ConvertAll<string>(item => string.Format("{0}={1}", escapeValue(item.OriginalValue), escapeValue(item.StrTargetValue)));
      return result + "items=" + string.Join("|", items);
    }

    /// <summary>
    /// Vrací string target hodnotu podle mapovací tabulky
    /// </summary>
    /// <returns>Nalezená hodnota nebo IgnoreValue nebo value</returns>
    public string GetTargetValue(string value)
    {
      // The first match wins and matching ignores case, so original ABC matches abc. With no
      // match, the method returns ElseValue if set, even when empty; otherwise an empty string
      // when IgnoreMissing is true; otherwise the input itself, so X returns X.
      foreach (ValueConversionItem item in this)
      {
        if (String.Compare(item.OriginalValue, value, true) == 0)
        {
          return item.StrTargetValue;
        }
      }
      
      //Pokud nevratim na konci IgnoreMissing tak ElseValue
      if (ElseValue != null)
        return ElseValue;
      else if(IgnoreMissing)
        return string.Empty;
      else
        return value;
    }
  }
}
