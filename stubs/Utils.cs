// Stand-in for the runtime library that the generated procedures use: strings, numbers,
// collections, folders, files and the error log. Positions and collection items count from 1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace GeneXus.Utils
{
   public static class StringUtil
   {
      public static string RTrim( string text )
      {
         return (text ?? "").TrimEnd();
      }

      public static string Trim( string text )
      {
         return (text ?? "").Trim();
      }

      /// <summary>The position of the first find at or after start, or 0 when there is none.</summary>
      public static int StringSearch( string text, string find, int start )
      {
         return text.IndexOf(find, Math.Max(start, 1) - 1, StringComparison.Ordinal) + 1;
      }

      /// <summary>Up to length characters from position start; what lies outside the text is left out.</summary>
      public static string Substring( string text, int start, int length )
      {
         int from = Math.Min(Math.Max(start, 1) - 1, text.Length);
         return text.Substring(from, Math.Max(0, Math.Min(length, text.Length - from)));
      }

      /// <summary>The number with the given decimals, padded on the left to length positions.</summary>
      public static string Str( decimal value, int length, int decimals )
      {
         return Math.Round(value, decimals).ToString("F" + decimals, CultureInfo.InvariantCulture).PadLeft(length);
      }
   }

   public static class NumberUtil
   {
      /// <summary>The number that the text holds, with decimalPoint as its separator; 0 when it holds none.</summary>
      public static decimal Val( string text, string decimalPoint )
      {
         decimal value;
         return decimal.TryParse((text ?? "").Trim().Replace(decimalPoint, "."), NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0;
      }
   }

   public static class GxRegex
   {
      public static IGxCollection Split( string text, string pattern )
      {
         GxSimpleCollection pieces = new GxSimpleCollection();
         pieces.AddRange(Regex.Split(text, pattern));
         return pieces;
      }
   }

   public interface IGxCollection
   {
      int Count { get; }
      string GetString( int index );
      string ToJSonString( bool includeState );
   }

   public class GxSimpleCollection : List<object>, IGxCollection
   {
      public string GetString( int index )
      {
         return Convert.ToString(this[index - 1]);
      }

      public string ToJSonString( bool includeState )
      {
         return new JavaScriptSerializer().Serialize(this);
      }
   }

   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public class ObjectCollectionAttribute : Attribute
   {
      public Type ItemType { get; set; }
   }

   public static class GXUtil
   {
      /// <summary>There is no event log here: the entry goes to standard error.</summary>
      public static void SaveToEventLog( string source, Exception exception )
      {
         Console.Error.WriteLine(source + ": " + exception);
      }
   }

   /// <summary>A folder; a relative Source is taken from basePath.</summary>
   public class GxDirectory
   {
      private readonly string basePath;

      public GxDirectory( string basePath )
      {
         this.basePath = basePath;
      }

      public string Source { get; set; }

      /// <summary>The files that match the pattern, in name order.</summary>
      public GxFileCollection GetFiles( string pattern )
      {
         string[] names = Directory.GetFiles(Path.Combine(basePath, Source), pattern);
         Array.Sort(names, StringComparer.Ordinal);
         GxFileCollection files = new GxFileCollection();
         foreach ( string name in names )
         {
            files.Add(new GxFile(basePath) { Source = name });
         }
         return files;
      }
   }

   public class GxFileCollection : List<GxFile>
   {
      public int ItemCount
      {
         get { return Count; }
      }

      public GxFile Item( int index )
      {
         return this[index - 1];
      }
   }

   /// <summary>A file; a relative name is taken from basePath.</summary>
   public class GxFile
   {
      private readonly string basePath;

      public GxFile( string basePath )
      {
         this.basePath = basePath;
      }

      internal string Source { get; set; }

      public string GetName( )
      {
         return Path.GetFileName(Source);
      }

      public string GetAbsoluteName( )
      {
         return Path.GetFullPath(Path.Combine(basePath, Source));
      }

      /// <summary>Copies the file to target, replacing a file of that name.</summary>
      public void Copy( string target )
      {
         File.Copy(GetAbsoluteName(), Path.Combine(basePath, target), true);
      }

      public void Delete( )
      {
         File.Delete(GetAbsoluteName());
      }
   }
}
