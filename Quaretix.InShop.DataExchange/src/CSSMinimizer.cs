/*
 * Writes a minified copy of a CSS file next to the source, named with .min before the extension.
 * MinimizeFile decides whether to run from the file timestamps and the force flag, then reads the
 * text through MinimizeCssFromFile. GetMinimizedCss walks the StringTokenizer tokens: it drops
 * comments, extra EMPTY tokens and leading whitespace, and rewrites http font URLs inside
 * url(...). The minified text is written only when it is shorter than the source; after an
 * UNCHANGED or FAILED run any existing .min file is deleted.
 */
using System;
using System.IO;
using Quaretix.InShop.Utils.CSSParser;
using System.Web;

namespace Quaretix.InShop.DataExchange
{
  /// <summary>
  /// Zajistuje zmenseni velikosti CSS souboru pomoci minimalizace do souboru .min
  /// </summary>
  public class CssMinimizer
  {
    /// <summary>
    /// SOURCENOTFOUND is the first member, so it is the default value of a fresh
    /// MinimizeFileResult.Result.
    /// </summary>
    public enum MinimizeResultEnum { SOURCENOTFOUND, SKIPPED, FAILED, UNCHANGED, MINIMIZED };

    public class MinimizeFileResult
    {
      public string OriginalFileName { get; set; }
      public MinimizeResultEnum Result { get; set; }
      public long OriginalSize { get; set; }
      public long MinimizedSize { get; set; }
      
    }

    public class CssMinimizeOptions
    {
      public bool OmitRemarks = true;
      public bool OmitEmptyRows = true;
      public bool OneEmptyRowEnabled = true;
      public bool TrimLeft = true;
      public bool ReplaceHttpFontsToHttps = true;
    }

    public static MinimizeFileResult MinimizeFile(string sourceFileName, bool force)
    {
      return MinimizeFile(sourceFileName,force, new CssMinimizeOptions());
    }

    public static MinimizeFileResult MinimizeFile(string sourceFileName,bool force, CssMinimizeOptions options)
    {
      MinimizeFileResult result = new MinimizeFileResult();
      result.OriginalFileName = sourceFileName;
      if (File.Exists(sourceFileName))
      {
        FileInfo fi = new FileInfo(sourceFileName);
        result.OriginalSize = fi.Length;
        
        string dir = Path.GetDirectoryName(sourceFileName);
        string fileNameRoot = Path.GetFileNameWithoutExtension(sourceFileName);
        string fileNameExt = Path.GetExtension(sourceFileName);
        if (!string.IsNullOrEmpty(fileNameExt) && !fileNameExt.StartsWith("."))
          fileNameExt = "." + fileNameExt;
        // Example: C:\css\site.css gives C:\css\site.min.css, and a name without an extension,
        // such as site, gives site.min.
        string newName = fileNameRoot + ".min" + fileNameExt;
        string newFileName = Path.Combine(dir, newName);

        bool pokracovat = true;

        try
        {
          if (!force)
          {
            if (File.Exists(newFileName))
            {
              DateTime dtLastChangeSourceFile = File.GetLastWriteTime(sourceFileName);
              DateTime dtLastChangeMinimizedFile = File.GetLastWriteTime(newFileName);
              // Without force, an existing .min file is regenerated only when the source was
              // written strictly later. Equal times count as up to date and give SKIPPED.
              pokracovat = dtLastChangeSourceFile>dtLastChangeMinimizedFile;
            }
          }


          if (pokracovat)
          {
            string minimizedCss = MinimizeCssFromFile(sourceFileName, options);
            result.MinimizedSize = minimizedCss.Length;
            if (!string.IsNullOrEmpty(minimizedCss))
            {
              // MinimizedSize counts characters while OriginalSize is the file length in bytes.
              // The .min file is written only when the first is smaller; otherwise the result is
              // UNCHANGED.
              if (minimizedCss.Length < result.OriginalSize)
              {
                SaveTextFile(newFileName, minimizedCss);
                result.Result = MinimizeResultEnum.MINIMIZED;
              }
              else
                result.Result = MinimizeResultEnum.UNCHANGED;
            }
            else
              result.Result = MinimizeResultEnum.FAILED;

          }
          else
            result.Result = MinimizeResultEnum.SKIPPED;
        }
        finally
        {
          // Deletes the .min file for UNCHANGED and FAILED. If an exception escapes the try,
          // Result still holds its default SOURCENOTFOUND, so the .min file is deleted and the
          // exception propagates.
          if (File.Exists(newFileName)&&(result.Result!=MinimizeResultEnum.MINIMIZED)&& (result.Result != MinimizeResultEnum.SKIPPED))
          {
            File.Delete(newFileName);
          }
        }
      }
      else
        result.Result = MinimizeResultEnum.SOURCENOTFOUND;

      return result;
    }

    public static string MinimizeCssFromFile(string sourceFileName, CssMinimizeOptions options)
    {
      string cssSource = File.ReadAllText(sourceFileName);
      return GetMinimizedCss(cssSource, options);
    }

    public static string GetMinimizedCss(string cssSource, CssMinimizeOptions options)
    {
      if (options == null)
        options = new CssMinimizeOptions();
      
      StringTokenizer st = new StringTokenizer(cssSource);
      st.Options.RemarkStart = "/*";
      st.Options.RemarkEnd = "*/";
      st.Options.RemarksEnabled = true;
      string result = string.Empty;

      Token t = st.Next();
      Token tLastNonEmpty = null;
      bool bWasEmptyRow = true;

      string urlBuffer = string.Empty;
      bool bProcessingUrl = false;

      while ((t!=null)&&(t.Kind!= TokenKind.EOF))
      {
        if (t.Kind != TokenKind.COMMENT)
        {
          bool bAdd = true;
          if (options.OmitEmptyRows)
          {
            // tLastNonEmpty skips whitespace, so spaces between EMPTY tokens don't break a run.
            // Trace of X, EMPTY, EMPTY, EMPTY with OneEmptyRowEnabled: the first EMPTY is kept,
            // the second is kept and sets bWasEmptyRow, and the third is dropped. Without
            // OneEmptyRowEnabled only the first is kept.
            if (((t.Kind == TokenKind.EMPTY)) && ((tLastNonEmpty != null) && (tLastNonEmpty.Kind == TokenKind.EMPTY)))
            {
              bAdd = false;

              if (options.OneEmptyRowEnabled)
              {
                if (!bWasEmptyRow)  //pridavam jen pokud neni came 2 empty rows
                  bAdd = true;
              }
              
              bWasEmptyRow = true;
            }
            else
              bWasEmptyRow = false;
          }

          if (options.TrimLeft)
          {
            // Drops whitespace at the very start of the text and right after an EMPTY token.
            if ((t.Kind == TokenKind.WHITESPACE) && ((tLastNonEmpty == null) || (tLastNonEmpty.Kind == TokenKind.EMPTY)))
              bAdd = false;
          }



          if (bAdd)
          {
            if (!bProcessingUrl)
            {
              result += t.Value;
              if (options.ReplaceHttpFontsToHttps)
              {

                // Matches only the exact token value url. From the next token up to the closing
                // parenthesis, token values go to urlBuffer instead of the result.
                if ((t.Value == "(") && (tLastNonEmpty != null) && (tLastNonEmpty.Value == "url"))
                {
                  bProcessingUrl = true;
                }
              }
            }
            else
            {
              if (t.Value != ")")
                urlBuffer += t.Value;
              else
              {
                bProcessingUrl = false;
                if (urlBuffer.StartsWith("http://fonts."))
                  urlBuffer = "https://fonts." + urlBuffer.Substring(13);
                result += urlBuffer;
                result += t.Value;
                urlBuffer = string.Empty;
              }
            }
          }

          // Whitespace never becomes tLastNonEmpty, so both the url check and the EMPTY-run check
          // look past spaces; for example, url ( still starts buffering.
          if (t.Kind != TokenKind.WHITESPACE)
            tLastNonEmpty = t;
        }

        t = st.Next();
      }

      return result;
    }


    private static void SaveTextFile(string fileName, string text)
    {
      // Overwrites any existing file, because append is false.
      using (StreamWriter sw = new StreamWriter(fileName, false))
      {
        sw.Write(text);
      }
    }
  }
}
