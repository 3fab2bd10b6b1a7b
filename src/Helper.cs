/*
 * Shared helpers for array resizing, fixed-layout date and time strings, fixed-width text fields,
 * digit-only parsing, file and log writing, and reordering Hebrew runs inside mixed text. Most
 * methods catch their own exceptions and answer with a sentinel instead: DateTime.MinValue,
 * fixed-width blank strings, default(T), null or the input unchanged. The date and time parsers
 * read fixed positions through GetPart, and the generic GetEnurableNullData picks its parser from
 * the converters table. WriteDataToFiles reports failures through WriteLog, which creates its
 * folder with CreateDir, and the list and array Hebrew converters apply the string overload to
 * each element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Configuration;
using System.Threading;

namespace PRUtility
{
    public sealed class Helper
    {
        /// <summary>
        /// Returns a new array of the same element type holding the first min(old, new) elements. A
        /// size of zero or less, or any exception such as a null array, returns origArray itself.
        /// </summary>
        public static Array Redim(Array origArray, int desiredSize)
        {
            try
            {
                if (desiredSize <= 0) return origArray;
                // get a reference to the Type of the original array
                Type t = origArray.GetType().GetElementType();
                // Create a new array with the right Type and size
                Array newArray = Array.CreateInstance(t, desiredSize);
                // Copy the contents of the original array,
                // truncating if the new array is smaller,
                // preserving all elements if it is larger
                Array.Copy(origArray, 0, newArray, 0, Math.Min(origArray.Length, desiredSize));
                return newArray;
            }
            catch 
            {}

            return origArray;
        }

        /// <summary>
        /// Unlike Array.Resize, a size of zero or less leaves the array untouched, even when it is
        /// null, and an equal length keeps the same instance.
        /// </summary>
        public static void Resize <T>(ref T[] array, int newSize)
        {
            if (newSize > 0)
            {
                if (array == null)
                    array = new T[newSize];
                else if (array.Length != newSize)
                {
                    T[] newArray = new T[newSize];
                    Array.Copy(array, 0, newArray, 0, array.Length > newSize ? newSize : array.Length);
                    array = newArray;
                }
            }
            
        }

        #region Date and Time private's
        
        /// <summary>
        /// Parses the characters in [position, position + length) as an int. A range that runs past
        /// the end is cut short, so GetPart("12345", 3, 4) reads "45". A range that starts past the
        /// end yields an empty string, and Convert.ToInt32 then throws.
        /// </summary>
        private static int GetPart(string data, int position, int length)
        {
            char[] arr = data.ToCharArray();
            string result = "";
            IEnumerable<char> selected = arr.Where((c, index) => index >= position && index < position + length);

            foreach (char c in selected)
                result += c.ToString();

            return Convert.ToInt32(result);
        }
        #endregion

        /// <summary>
        /// Parsers used by GetEnurableNullData&lt;T&gt;, keyed by target type; a type missing here
        /// falls back to default(T).
        /// </summary>
        private static Dictionary<Type, Delegate> converters = new Dictionary<Type, Delegate>
        {
            { typeof(string), (Func<string, string>)((x) => string.Empty) },
            { typeof(short), (Func<string, short>)((x) => short.Parse(x)) },
            { typeof(int), (Func<string, int>)((x) => int.Parse(x)) },
            { typeof(long), (Func<string, long>)((x) => long.Parse(x)) },
            { typeof(decimal), (Func<string, decimal>)((x) => decimal.Parse(x)) }
        };
        /// <summary>
        /// Format N or null reads yyMMdd (six characters, year 2000 + yy) or yyyyMMdd, F reads
        /// ddMMyy or ddMMyyyy, L reads MMddyy or MMddyyyy, and any other format always reads
        /// yyyyMMdd. Characters past the layout are ignored. Null, blank, shorter than six,
        /// non-digits or an impossible date give DateTime.MinValue.
        /// </summary>
        public static DateTime GetShortDate(string data, string Format)
        {
            if (String.IsNullOrWhiteSpace(data) || (data.Length < 6))
                return DateTime.MinValue;

            try
            {
                switch (Format)
                {
                    case null:
                    case "N": //default format YYYY MM DD
                        return data.Length == 6 ? new DateTime(2000 + GetPart(data, 0, 2), GetPart(data, 2, 2), GetPart(data, 4, 2)) :
                            new DateTime(GetPart(data, 0, 4), GetPart(data, 4, 2), GetPart(data, 6, 2));
                    case "F": //format DD MM YYYY
                        return new DateTime(data.Length == 6 ? 2000 + GetPart(data, 4, 2) : GetPart(data, 4, 4),
                            GetPart(data, 2, 2),
                            GetPart(data, 0, 2));

                    case "L":
                        return new DateTime(data.Length == 6 ? 2000 + GetPart(data, 4, 2) : GetPart(data, 4, 4), GetPart(data, 0, 2), GetPart(data, 2, 2));

                    default:
                        // A six-character value fails here because the day part starts past the
                        // end, so the call falls through to DateTime.MinValue.
                        return new DateTime(GetPart(data, 0, 4), GetPart(data, 4, 2), GetPart(data, 6, 2));
                }
            }
            catch
            {
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Keeps only the digits, in order, so "1a2-3" gives "123". The result is not padded and
        /// can be shorter than six, while null or empty gives six spaces.
        /// </summary>
        public static string GetShortTimeFromTimeString(string data)
        {
            if (string.IsNullOrEmpty(data))
                return new string(' ', 6);

            string Ret = "";
            for (int i = 0; i < data.Length; i++)
            {
                if (Char.IsDigit(data[i]))
                    Ret += data[i].ToString();
            }

            return Ret;
        }
        public static string GetShortTime(string data)
        {

            try
            {
                // Reads hhmmss pairs and rejoins them with colons, so "123456" gives "12:34:56"
                // and "12345" gives "12:34:05". Fewer than five characters, or a non-digit, lands
                // in the catch, which returns six spaces.
                return GetPart(data,0,2).ToString().PadLeft(2,'0') + ":" + GetPart(data, 2, 2).ToString().PadLeft(2, '0') + ":" + GetPart(data, 4, 2).ToString().PadLeft(2, '0');
            }
            catch
            {
                return new string(' ', 6);
            }
        }
        /// <summary>
        /// Writes the eight-character layouts GetShortDate reads: N and any other format, null
        /// included, give yyyyMMdd, F gives ddMMyyyy and L gives MMddyyyy, with each part
        /// zero-padded.
        /// </summary>
        public static string GetStringFromShortDate(DateTime data, string Format)
        {
            try
            {
                switch (Format)
                {
                    case "N": //default format YYYY MM DD
                        return data.Year.ToString().PadLeft(4, '0') + data.Month.ToString().PadLeft(2, '0') + data.Day.ToString().PadLeft(2, '0');

                    case "F": //format DD MM YYYY
                        return data.Day.ToString().PadLeft(2, '0') + data.Month.ToString().PadLeft(2, '0') + data.Year.ToString().PadLeft(4, '0');

                    case "L": //MM DD YYYY
                        return data.Month.ToString().PadLeft(2, '0') + data.Day.ToString().PadLeft(2, '0') + data.Year.ToString().PadLeft(4, '0');

                    default:
                        return data.Year.ToString().PadLeft(4, '0') + data.Month.ToString().PadLeft(2, '0') + data.Day.ToString().PadLeft(2, '0');
                }
            }
            catch
            {
                return new string(' ', 8);
            }
        }

        /// <summary>
        /// An empty path and any failure are ignored, so callers learn nothing about whether the
        /// folder now exists.
        /// </summary>
        public static void CreateDir(string DirPath)
        {
            if (!string.IsNullOrEmpty(DirPath))
            {
                try
                {
                    // Determine whether the directory exists. 
                    if (!Directory.Exists(DirPath))
                    {
                        Directory.CreateDirectory(DirPath);
                    }
                }
                catch
                {
                }
            }

            return;
        }

        /// <summary>
        /// Overwrites the file with data plus a line break, using the given code page. A null or
        /// empty path or data, or a write that fails on all three attempts, is logged and returns
        /// false.
        /// </summary>
        public static bool WriteDataToFiles(string path, string data, int encoding = 1255)
        {
            if ((string.IsNullOrEmpty(path)) || (string.IsNullOrEmpty(data)))
            {
                Helper.WriteLog("Write to file is fault! \r\nFile's path or data is NULL.");
                return false;
            }
            try
            {
                if (!File.Exists(path))
                {
                    FileInfo fi = new FileInfo(path);
                    FileStream fs = fi.Create();
                    fs.Close();
                }

                // Each attempt opens a new writer, 10 ms apart, so a file that is briefly held
                // elsewhere gets two more chances.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        using (StreamWriter outfile = new StreamWriter(path, false, Encoding.GetEncoding(encoding)))
                        {
                            outfile.WriteLine(data);
                        }
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Only the last attempt rethrows, which sends the error to the outer
                        // catch.
                        if (i == 2)
                            throw ex;

                        Thread.Sleep(10);
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                Helper.WriteLog(ex.Message);

            }

            return false;
        }

        /// <summary>
        /// Appends the message to a daily file named yyyyMMdd.log under the LogDirectoryPath app
        /// setting, or under LOGS, relative to the current directory, when that setting is missing
        /// or cannot be read. An empty message writes nothing, and write failures are swallowed.
        /// </summary>
        public static void WriteLog(string ErrorMessage)
        {
            string LogDirectory = null;
            try
            {
                LogDirectory = (string.IsNullOrEmpty(ConfigurationManager.AppSettings["LogDirectoryPath"]) ? "LOGS" : ConfigurationManager.AppSettings["LogDirectoryPath"]);
            } catch 
            {
                LogDirectory = "LOGS";
            }

            if (ErrorMessage.Length > 0)
            {
                CreateDir(LogDirectory);
                // Adds the directory separator so the date file name lands inside the directory.
                if (LogDirectory.Substring(LogDirectory.Length -1,1) != Path.DirectorySeparatorChar.ToString())
                    LogDirectory += Path.DirectorySeparatorChar;

                // Each entry starts on a new line with the local timestamp and " *** ", followed
                // by the message.
                string data = "\r\n" + DateTime.Now.ToString() + " *** \n\n" + ErrorMessage + "\n";
                DateTime d = DateTime.Now;
                // Month and day are zero-padded, so the file names sort in date order.
                string date = d.Year.ToString() + PadToTwoDigits(d.Month.ToString()) + PadToTwoDigits(d.Day.ToString()) + ".log";
                LogDirectory += date;

                try
                {
                    // The lock makes the exists check and the write run one thread at a time
                    // within this process.
                    lock (typeof(int))
                    {
                        if (!File.Exists(LogDirectory))
                        {
                            File.WriteAllText(LogDirectory, data, System.Text.Encoding.UTF8);
                        }
                        else
                           File.AppendAllText(LogDirectory, data, System.Text.Encoding.UTF8);
                    }
                }
                catch
                {
                }


            }
        }

        /// <summary>
        /// Left-pads a one-character value with '0', so "7" becomes "07"; null, empty and longer
        /// values come back unchanged.
        /// </summary>
        private static string PadToTwoDigits(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                if (data.Length < 2)
                {
                    data = data.PadLeft(2, '0');
                }
            }

            return data;
        }

        /// <summary>
        /// Uses the virtual Equals of lht, so reference types that do not override it compare by
        /// identity. A null lht of a reference type throws.
        /// </summary>
        public static bool IsEquelObjectsData<T>(T lht, T rht)
        {
            return lht.Equals(rht);
        }

        /// <summary>
        /// Fits data into exactly length characters. Shorter data is padded with '0' when numeric
        /// or with spaces otherwise, on the left when IsLeftPad and on the right otherwise. Longer
        /// data keeps its first length - 2 and last two characters, so "ABCDEFG" at length 5 gives
        /// "ABCFG".
        /// </summary>
        public static string GetFormatData(string data, int length, bool IsNumericData, bool IsLeftPad)
        {
            if ((IsLeftPad) && (!IsNumericData))
                return data.Length > length ? data.Substring(0, length - 2) + data.Substring(data.Length - 2, 2) : data.PadLeft(length, ' ');

            if ((IsLeftPad) && (IsNumericData))
                return data.Length > length ? data.Substring(0, length - 2) + data.Substring(data.Length - 2, 2) : data.PadLeft(length, '0');

            if (!IsNumericData)
                return data.Length > length ? data.Substring(0, length - 2) + data.Substring(data.Length - 2, 2) : data.PadRight(length, ' ');
            
            if (IsNumericData)
                return data.Length > length ? data.Substring(0, length - 2) + data.Substring(data.Length - 2, 2) : data.PadRight(length, '0');

            return null;

        }

        /// <summary>
        /// Removes every '[', ']', '&lt;' and '&gt;' wherever it appears, so "List&lt;int&gt;"
        /// gives "Listint".
        /// </summary>
        public static string GetNameOfInstance(string data)
        {
            if (string.IsNullOrEmpty(data))
                return string.Empty;

            string Ret = "";
            char[] array = data.ToCharArray();

            for (int i = 0; i < array.Length; i++)
            {
                if ((array[i] == '[') || (array[i] == ']') || (array[i] == '<') || (array[i] == '>'))
                {
                    continue;
                }
                Ret += array[i].ToString();
            }

            return Ret;
        }

        /// <summary>
        /// True only when each character passes Char.IsDigit, which also accepts other Unicode
        /// decimal digits; a sign, point or space gives false.
        /// </summary>
        public static bool IsNumericType(string data)
        {
            if (string.IsNullOrWhiteSpace(data))
                return false;

            try
            {
                char[] array = data.ToCharArray();

                for (int i = 0; i < array.Length; i++)
                {
                    if (!Char.IsDigit(array[i]))
                        return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reorders eight characters from yyyyMMdd to dd/MM/yyyy and six from yyMMdd to dd/MM/yy
        /// without checking them, so "12345678" gives "78/56/1234". Any other length is returned
        /// unchanged.
        /// </summary>
        public static string GetDateTimeFormatString(string data)
        {
            if (string.IsNullOrWhiteSpace(data))
                return string.Empty;


            try
            {
                if (data.Length == 8)
                {
                    return data.Substring(6, 2) + "/" + data.Substring(4, 2) + "/" + data.Substring(0, 4);
                }


                if (data.Length == 6)
                    return data.Substring(4, 2) + "/" + data.Substring(2, 2) + "/" + data.Substring(0, 2);
            }
            catch
            {
            }

            return data;

        }

        /// <summary>
        /// After trimming, blank text or any non-digit gives 0, so "-5" gives 0. All-digit text
        /// above int.MaxValue makes Convert.ToInt32 throw an OverflowException.
        /// </summary>
        public static int GetEnurableNullData(string data)
        {
            data = data.Trim();

            if (string.IsNullOrWhiteSpace(data)) return 0;

            for (int i = 0; i < data.Length; i++)
            {
                if (!Char.IsDigit(data, i))
                {
                    return 0;
                }
            }
            return Convert.ToInt32(data);
        }

        /// <summary>
        /// Blank or non-digit text becomes "0" before it is parsed with the converter for T. A type
        /// without a converter, or a parse error such as overflow, gives default(T), so "70000" as
        /// short gives 0.
        /// </summary>
        public static T GetEnurableNullData<T>(string data)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(data))
                {
                    data = "0";
                }


                for (int i = 0; i < data.Length; i++)
                {
                    if (!Char.IsDigit(data, i))
                        data = "0";
                }

                Delegate del;
                if (converters.TryGetValue(typeof(T), out del))
                {
                    var c = (Func<string, T>)del;
                    return c(data);

                }
            }
            catch 
            { }

            return default(T);
        }

        /// <summary>
        /// Looks only at the string, never the file system. It is true when the string has at least
        /// two characters and starts and ends with '*', so "*a*" and "**" give true and "*" gives
        /// false.
        /// </summary>
        public static bool IsFileNotExist(string D)
        {
            if ((string.IsNullOrWhiteSpace(D)) || (D.Length < 2))
                return false;
            try
            {
                if (D.Contains("*"))
                {
                    if ((D.Substring(0, 1) == "*") && (D.Substring(D.Length -1 ,1) == "*"))
                        return true;

                }
            }
            catch
            { }

            return false;
        }

        /// <summary>
        /// A bare file name with no folder part is joined onto WD when WD is given, so "a.txt" and
        /// "work" give work, a separator and a.txt. A path that already has a folder is returned as
        /// is, and blank input or a path error gives an empty string.
        /// </summary>
        public static string GetfullPath(string FILE_PATH , string WD)
        {
            if (string.IsNullOrWhiteSpace(FILE_PATH))
                return string.Empty;

            try
            {
                if (string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(FILE_PATH)))
                {
                    if (!string.IsNullOrEmpty(WD))
                    {
                        return System.IO.Path.Combine(WD, FILE_PATH);

                    }

                    return FILE_PATH;
                }
                
                return FILE_PATH;
            }
            catch
            {

            }

            return string.Empty;
        }

        /// <summary>
        /// True when any letter lies strictly between HEBREW_MIN and HEBREW_MAX; the bounds
        /// themselves are excluded here.
        /// </summary>
        public static bool isHebrue(string data)
        {
            if (string.IsNullOrEmpty(data))
                return false;

            try
            {

                for (int i = 0; i < data.Length; i++)
                {
                    if ((Char.IsLetter(data[i])) && (data[i] > (int)ASCI_DATA.HEBREW_MIN) && (data[i] < (int)ASCI_DATA.HEBREW_MAX))
                        return true;
                }
            }
            catch
            { }

            return false;
        }

        /// <summary>
        /// Reverses the characters between the leading and trailing space runs and keeps those runs
        /// where they were, so "  abc " gives "  cba ".
        /// </summary>
        private static string HebrewRevers(string data)
        {
            if (string.IsNullOrEmpty(data))
                return data;

            try
            {

                string trailingSpaces = "";
                string leadingSpaces = "";
                char[] carray = null;

                if (data.LastIndexOf(' ', data.Length - 1) == data.Length - 1)
                {
                    for (int i = data.Length - 1; i >= 0; i--)
                    {
                        if (data[i] == ' ')
                            trailingSpaces += data[i].ToString();
                        else
                            break;
                    }
                }

                if (data.StartsWith(" "))
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        if (data[i] == ' ')
                            leadingSpaces += data[i].ToString();
                        else
                            break;
                    }
                }

                carray = (data.Trim()).ToCharArray();

                Array.Reverse(carray);

                return leadingSpaces + new string(carray) + trailingSpaces;
            }
            catch { }

            return data;

        }

        /// <summary>
        /// Converts each element with the string overload into a new list; a null or empty list is
        /// returned as the same instance.
        /// </summary>
        public static List<string> IsContainDigitsHebReversConverter(List<string> list)
        {
            if ((list == null) || (list.Count == 0)) return list;

            List<string> Ret = new List<string>();

            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Ret.Add(IsContainDigitsHebReversConverter(list[i]));
                }

                return Ret;
            }
            catch 
            { }

            return null;
        }

        /// <summary>
        /// Works like the list overload but returns a new array; a null or empty array is returned
        /// as is.
        /// </summary>
        public static string[] IsContainDigitsHebReversConverter(string[] arr)
        {
            if ((arr == null) || (arr.Length == 0)) return arr;

            try
            {
                return IsContainDigitsHebReversConverter(arr.ToList()).ToArray();
                
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Rebuilds mixed text run by run. Hebrew-range characters go into heb, and so do spaces,
        /// colons, dots and '"' while no other run is open; every other character goes into etc.
        /// Each finished etc run is copied unchanged, and each heb run is reversed. Example: Hebrew
        /// letters X, Y, Z, a space, then "12" give Z, Y, X, the space, then "12", so run order is
        /// kept and digits are never reversed. Any exception returns data unchanged.
        /// </summary>
        public static string IsContainDigitsHebReversConverter(string data)
        {
            if (string.IsNullOrEmpty(data))
                return data;

            string heb = "";
            string etc = "";

            try
            {

                System.Text.StringBuilder sb = new StringBuilder();

                for (int i = 0; i < data.Length; i++)
                {
                    // Once a non-Hebrew run has started, the spaces, colons and dots that follow
                    // stay in it; only '"' and Hebrew letters end it.
                    if (((data[i] < (int)ASCI_DATA.HEBREW_MIN) || (data[i] > (int)ASCI_DATA.HEBREW_MAX))
                        && (!((data[i] == (int)ASCI_DATA.GERSHAIM) || (data[i] == (int)ASCI_DATA.EMPTY)
                            || (data[i] == (int)ASCI_DATA.COLON) || (data[i] == (int)ASCI_DATA.DOT))
                        || ((!string.IsNullOrEmpty(etc)) && (data[i] != (int)ASCI_DATA.GERSHAIM))))
                    {
                        etc += data[i].ToString();

                        // A non-Hebrew character closes the open heb run, which is written before
                        // the etc text that follows it.
                        if (!string.IsNullOrEmpty(heb))
                        {
                            if (string.IsNullOrWhiteSpace(heb))
                                sb.Append(heb);
                            else
                                sb.Append(HebrewRevers(heb));

                            heb = "";
                        }
                    }
                    else
                    {
                        // A space that would start a heb run is written straight out, so a
                        // reversed run never begins with a space.
                        if ((data[i] == (int)ASCI_DATA.EMPTY) && (string.IsNullOrWhiteSpace(heb)))
                        {
                            if (!string.IsNullOrEmpty(etc))
                            {
                                sb.Append(etc);
                                etc = "";
                            }
                            sb.Append(data[i]);
                            
                        }
                        else
                        {
                            heb += data[i].ToString();
                            if (!string.IsNullOrEmpty(etc))
                            {
                                sb.Append(etc);
                                etc = "";
                            }
                        }
                        
                    }
                }

                // At most one of the two runs is still open here, so the order of these two
                // flushes does not change the output.
                if (!string.IsNullOrEmpty(etc))
                    sb.Append(etc);

                if (!string.IsNullOrEmpty(heb))
                    sb.Append(HebrewRevers(heb));

                return sb.ToString();
            }
            catch
            { }

            return data;
        }
    }
}
