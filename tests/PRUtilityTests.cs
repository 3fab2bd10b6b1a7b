/*
 * xUnit tests that pin down the behaviour of the PRUtility helpers: retailer number completion,
 * path resolution, array resizing, date and time strings, data file and log writing, field
 * formatting, Hebrew text reversal, and file signatures. Each test class calls the static members
 * directly and asserts on their return values, ref or out arguments, or thrown exceptions. Tests
 * that touch the disk each get a fresh folder from TempDir, so they share no files. The one
 * exception is DailyLogTests, which writes under the current directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRUtility;
using Xunit;

namespace PRUtility.Tests
{
    /// <summary>
    /// Makes a new empty folder under the temp directory for one test.
    /// </summary>
    internal static class TempDir
    {
        /// <summary>
        /// Returns the path of a folder that already exists and is empty, so a test can create and
        /// look for files without seeing leftovers from other tests.
        /// </summary>
        public static string Create()
        {
            // The "N" format gives the Guid as 32 hex digits with no hyphens, which keeps the
            // folder name a single plain token that is unique per call.
            string dir = Path.Combine(Path.GetTempPath(), "prutility-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    public class RetailerNumberTests
    {
        [Fact]
        public void SevenDigitsGetSuffixAndCheckDigit()
        {
            string number = "1234567";
            string err;

            // The number is passed by ref because the call rewrites it in place; on success the
            // out error is the empty string.
            Assert.True(GeneralFunc.checkRetailerNumber(ref number, out err));
            // Seven digits gain three characters, giving 1234567013; the same rule turns the
            // padded 0000042 into 0000042015 further down.
            Assert.Equal("1234567013", number);
            Assert.Equal("", err);

            string letters = "12345a7";
            Assert.False(GeneralFunc.checkRetailerNumber(ref letters, out err));
        }

        [Fact]
        public void LongerNumbersAreCheckedNotCompleted()
        {
            string good = "1234567013";
            string bad = "1234567014";
            string nine = "123456704";
            string err;

            Assert.True(GeneralFunc.checkRetailerNumber(ref good, out err));
            Assert.Equal("1234567013", good);
            Assert.False(GeneralFunc.checkRetailerNumber(ref bad, out err));
            // A ten-digit number whose last three characters do not match is rejected with this
            // exact message, and is not corrected.
            Assert.Equal("'RetailerNumber' Element is invalid", err);
            Assert.True(GeneralFunc.checkRetailerNumber(ref nine, out err));
            // Nine digits are accepted once a leading zero brings them to ten, so 123456704
            // becomes 0123456704.
            Assert.Equal("0123456704", nine);
        }

        [Fact]
        public void LeadingZerosAreStrippedAndShortNumbersPadded()
        {
            string zeros = "001234567";
            string shortNumber = "42";
            string err;

            Assert.True(GeneralFunc.checkRetailerNumber(ref zeros, out err));
            // Leading zeros are removed before completing, so 001234567 ends up the same as
            // 1234567.
            Assert.Equal("1234567013", zeros);
            Assert.True(GeneralFunc.checkRetailerNumber(ref shortNumber, out err));
            // Short numbers are left-padded with zeros to seven digits before the three extra
            // characters are added.
            Assert.Equal("0000042015", shortNumber);
        }

        [Fact]
        public void EmptyAllZeroAndNullAreRejected()
        {
            string empty = " ";
            string zeros = "000";
            string none = null;
            string err;

            // Blank input and input made only of zeros are refused with the "invalid or missing"
            // message.
            Assert.False(GeneralFunc.checkRetailerNumber(ref empty, out err));
            Assert.Equal("'RetailerNumber' Element is invalid or missing", err);
            Assert.False(GeneralFunc.checkRetailerNumber(ref zeros, out err));
            Assert.Equal("'RetailerNumber' Element is invalid or missing", err);
            Assert.False(GeneralFunc.checkRetailerNumber(ref none, out err));
            // A null number does not get the usual message; the error starts with this prefix,
            // showing the failure was caught and reported through err.
            Assert.StartsWith("Check Retailer Number Failed with error : ", err);
        }
    }

    public class FilePathTests
    {
        [Fact]
        public void PathsAreResolved()
        {
            string dir = TempDir.Create();
            string err;

            // A directory plus a second argument that carries its own folder keeps only the file
            // name, here joining dir with name.dat.
            Assert.Equal(Path.Combine(dir, "name.dat"), GeneralFunc.GetFilePath(dir, Path.Combine("other", "name.dat"), out err));
            Assert.Equal(Path.Combine(dir, "a.txt"), Helper.GetfullPath("a.txt", dir));
            // A name wrapped in stars at both ends is reported as not existing; the later test
            // shows the other shapes.
            Assert.True(Helper.IsFileNotExist("*x*"));
        }

        [Fact]
        public void GetFilePathFallsBackToTheFileOrDataTxt()
        {
            string dir = TempDir.Create();
            string file = Path.Combine(dir, "f.txt");
            File.WriteAllText(file, "x");
            string missing = Path.Combine(dir, "missing", "m.txt");
            string err;

            // An existing file path is returned unchanged, and the second argument is ignored.
            Assert.Equal(file, GeneralFunc.GetFilePath(file, "other.txt", out err));
            // A path whose folder does not exist is also returned as given.
            Assert.Equal(missing, GeneralFunc.GetFilePath(missing, "other.txt", out err));
            // An existing directory with an empty name resolves to Data.txt inside it.
            Assert.Equal(Path.Combine(dir, "Data.txt"), GeneralFunc.GetFilePath(dir, "", out err));
            Assert.Equal("Data.txt", GeneralFunc.GetFilePath("", "other.txt", out err));
            // Empty or null input falls back to a bare Data.txt, with no folder at all.
            Assert.Equal("Data.txt", GeneralFunc.GetFilePath(null, "other.txt", out err));
        }

        [Fact]
        public void GetfullPathKeepsPathsWithADirectory()
        {
            string withDir = Path.Combine("sub", "a.txt");

            // A path that already has a directory part is kept as is, and the working directory is
            // not applied.
            Assert.Equal(withDir, Helper.GetfullPath(withDir, "/wd"));
            Assert.Equal("a.txt", Helper.GetfullPath("a.txt", ""));
            // A blank name yields an empty string rather than the working directory.
            Assert.Equal(string.Empty, Helper.GetfullPath(" ", "/wd"));
        }

        [Fact]
        public void IsFileNotExistNeedsStarsAtBothEnds()
        {
            // A star at one end only, a lone star, or no stars all give false.
            Assert.False(Helper.IsFileNotExist("*x"));
            Assert.False(Helper.IsFileNotExist("*"));
            Assert.False(Helper.IsFileNotExist("ab"));
        }
    }

    public class ArrayTests
    {
        [Fact]
        public void ArraysAreResizedAndShortened()
        {
            int[] array = { 1, 2, 3 };

            // Growing keeps the old elements and pads with the element type's default, so 1,2,3
            // sized to 5 becomes 1,2,3,0,0.
            Assert.Equal(new[] { 1, 2, 3, 0, 0 }, (int[])Helper.Redim(array, 5));
            Helper.Resize(ref array, 2);
            Assert.Equal(new[] { 1, 2 }, array);
            // RemoveAt returns a new array without the given index and leaves the source
            // untouched, so removing index 0 from 1,2 gives 2.
            Assert.Equal(new[] { 2 }, array.RemoveAt(0));
        }

        [Fact]
        public void RedimAndResizeKeepTheArrayForSizeZeroOrLess()
        {
            int[] array = { 1, 2, 3 };
            int[] none = null;

            // A size of zero or less hands back the very same array instance, and a null array
            // stays null.
            Assert.Same(array, Helper.Redim(array, 0));
            Assert.Equal(new[] { 1 }, (int[])Helper.Redim(array, 1));
            Assert.Null(Helper.Redim(null, 2));
            Helper.Resize(ref none, 0);
            Assert.Null(none);
            // Resize on a null array with a positive size creates a fresh array of default values.
            Helper.Resize(ref none, 2);
            Assert.Equal(new[] { 0, 0 }, none);
        }

        [Fact]
        public void RemoveAtGivesNullOutsideTheArray()
        {
            int[] array = { 1, 2, 3 };

            Assert.Equal(new[] { 1, 3 }, array.RemoveAt(1));
            Assert.Equal(new[] { 1, 2 }, array.RemoveAt(2));
            // An index outside 0 to Length-1, such as 3 or -1, returns null instead of throwing.
            Assert.Null(array.RemoveAt(3));
            Assert.Null(array.RemoveAt(-1));
        }
    }

    public class DateTests
    {
        [Fact]
        public void DatesAreParsedAndFormatted()
        {
            // Format "N" reads six digits as yyMMdd, so 240315 is 15 March 2024.
            DateTime date = Helper.GetShortDate("240315", "N");

            Assert.Equal(new DateTime(2024, 3, 15), date);
            Assert.Equal("20240315", Helper.GetStringFromShortDate(date, "N"));
            Assert.Equal("15/03/2024", Helper.GetDateTimeFormatString("20240315"));
        }

        [Fact]
        public void GetShortDateReadsEachFormat()
        {
            DateTime expected = new DateTime(2024, 3, 15);

            // A null format reads eight digits as yyyyMMdd.
            Assert.Equal(expected, Helper.GetShortDate("20240315", null));
            // "F" reads day first with a two- or four-digit year, "L" reads month first, and "X"
            // reads yyyyMMdd.
            Assert.Equal(expected, Helper.GetShortDate("150324", "F"));
            Assert.Equal(expected, Helper.GetShortDate("15032024", "F"));
            Assert.Equal(expected, Helper.GetShortDate("031524", "L"));
            Assert.Equal(expected, Helper.GetShortDate("20240315", "X"));
        }

        [Fact]
        public void GetShortDateGivesMinValueForBadInput()
        {
            // A wrong length, a non-digit, or month 13 each give DateTime.MinValue instead of
            // throwing.
            Assert.Equal(DateTime.MinValue, Helper.GetShortDate("24031", "N"));
            Assert.Equal(DateTime.MinValue, Helper.GetShortDate("24a315", "N"));
            Assert.Equal(DateTime.MinValue, Helper.GetShortDate("241315", "N"));
            // "X" does not accept the six-digit form that "N" accepts.
            Assert.Equal(DateTime.MinValue, Helper.GetShortDate("240315", "X"));
        }

        [Fact]
        public void DateStringsFollowTheFormat()
        {
            DateTime date = new DateTime(2024, 3, 5);

            // When writing, "F" gives ddMMyyyy, "L" gives MMddyyyy, and "X" and "N" give yyyyMMdd,
            // all with four-digit years.
            Assert.Equal("05032024", Helper.GetStringFromShortDate(date, "F"));
            Assert.Equal("03052024", Helper.GetStringFromShortDate(date, "L"));
            Assert.Equal("20240305", Helper.GetStringFromShortDate(date, "X"));
            // Six digits are read as yyMMdd and shown as dd/MM/yy; eight digits become dd/MM/yyyy.
            Assert.Equal("15/03/24", Helper.GetDateTimeFormatString("240315"));
            // Any other length is returned untouched, and blank input becomes empty.
            Assert.Equal("12345", Helper.GetDateTimeFormatString("12345"));
            Assert.Equal(string.Empty, Helper.GetDateTimeFormatString(" "));
        }
    }

    public class TimeTests
    {
        [Fact]
        public void TimesAreReducedAndFormatted()
        {
            // The colons are dropped one way and put back the other, between pairs of digits.
            Assert.Equal("123005", Helper.GetShortTimeFromTimeString("12:30:05"));
            Assert.Equal("12:30:05", Helper.GetShortTime("123005"));
        }

        [Fact]
        public void BadTimesGiveSixSpaces()
        {
            // Input that is empty or not six digits gives six spaces, so fixed-width fields keep
            // their width.
            Assert.Equal("      ", Helper.GetShortTimeFromTimeString(""));
            Assert.Equal("      ", Helper.GetShortTime("1230"));
        }
    }

    public class DataFileTests
    {
        [Fact]
        public void HebrewIsWrittenInCodePage1255()
        {
            string dir = Path.Combine(TempDir.Create(), "sub");
            string path = Path.Combine(dir, "data.txt");

            // The nested sub folder does not exist until CreateDir makes it, and the write below
            // relies on that.
            Helper.CreateDir(dir);

            Assert.True(Helper.WriteDataToFiles(path, "\u05E9\u05DC\u05D5\u05DD"));
            // The expected content is the four encoded letters, one byte each, followed by each
            // newline character cast to a byte, because WriteDataToFiles ends the text with a
            // newline.
            byte[] expected = new byte[] { 0xF9, 0xEC, 0xE5, 0xED }
                .Concat(Environment.NewLine.Select(c => (byte)c)).ToArray();
            Assert.Equal(expected, File.ReadAllBytes(path));
        }

        [Fact]
        public void FilesAreOverwrittenAndEmptyArgumentsRefused()
        {
            string path = Path.Combine(TempDir.Create(), "data.txt");

            Assert.True(Helper.WriteDataToFiles(path, "first"));
            Assert.True(Helper.WriteDataToFiles(path, "AB"));
            // The second write replaces the file rather than appending to it.
            Assert.Equal("AB" + Environment.NewLine, File.ReadAllText(path));
            // An empty path or empty data makes the call return false instead of writing.
            Assert.False(Helper.WriteDataToFiles("", "data"));
            Assert.False(Helper.WriteDataToFiles(path, ""));
        }
    }

    public class DailyLogTests
    {
        [Fact]
        public void MessagesLandInTheDatedFileInsideLogs()
        {
            // The Guids make the entries unique, because the dated log file may already hold text
            // from earlier runs.
            string first = "first entry " + Guid.NewGuid();
            string second = "second entry " + Guid.NewGuid();

            Helper.WriteLog(first);
            Helper.WriteLog(second);

            // WriteLog appends to LOGS/yyyyMMdd.log under the current directory, so the second
            // entry is found after the first.
            string file = Path.Combine(Environment.CurrentDirectory, "LOGS", DateTime.Now.ToString("yyyyMMdd") + ".log");
            string text = File.ReadAllText(file);
            Assert.True(text.IndexOf(first) >= 0);
            Assert.True(text.IndexOf(second) > text.IndexOf(first));
        }
    }

    public class FieldTests
    {
        [Fact]
        public void FieldsAreFormattedAndParsed()
        {
            // The third argument pads with zeros instead of spaces, and the fourth pads on the
            // left instead of the right.
            Assert.Equal("00012", Helper.GetFormatData("12", 5, true, true));
            // The angle and square brackets are removed from the type name, while null gives the
            // empty string.
            Assert.Equal("Listint", Helper.GetNameOfInstance("List<int>[]"));
            Assert.True(Helper.IsNumericType("123"));
            Assert.Equal(42, Helper.GetEnurableNullData(" 42 "));
            Assert.Equal(42L, Helper.GetEnurableNullData<long>("42"));
            Assert.True(Helper.IsEquelObjectsData("a", "a"));
        }

        [Fact]
        public void GetFormatDataPadsEachWayAndCutsTheMiddle()
        {
            Assert.Equal("   ab", Helper.GetFormatData("ab", 5, false, true));
            Assert.Equal("ab   ", Helper.GetFormatData("ab", 5, false, false));
            Assert.Equal("12000", Helper.GetFormatData("12", 5, true, false));
            // Text that is too long loses its middle: the first three and last two characters of
            // ABCDEFG make ABCFG.
            Assert.Equal("ABCFG", Helper.GetFormatData("ABCDEFG", 5, false, true));
            // A width too small to keep the head and tail throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Helper.GetFormatData("ABC", 1, false, false));
        }

        [Fact]
        public void ChecksRejectWhatIsNotThere()
        {
            Assert.Equal(string.Empty, Helper.GetNameOfInstance(null));
            Assert.False(Helper.IsNumericType("12a"));
            Assert.False(Helper.IsNumericType(" "));
            Assert.False(Helper.IsEquelObjectsData(1, 2));
            // A null first argument throws NullReferenceException, because the comparison is made
            // on that object.
            Assert.Throws<NullReferenceException>(() => Helper.IsEquelObjectsData<string>(null, "a"));
        }

        [Fact]
        public void GetEnurableNullDataGivesZeroOrThrows()
        {
            // Input that is non-numeric or blank parses to 0 after trimming, while null throws and
            // a value beyond int throws OverflowException.
            Assert.Equal(0, Helper.GetEnurableNullData("4a"));
            Assert.Equal(0, Helper.GetEnurableNullData(" "));
            Assert.Throws<NullReferenceException>(() => Helper.GetEnurableNullData(null));
            Assert.Throws<OverflowException>(() => Helper.GetEnurableNullData("99999999999"));
        }

        [Fact]
        public void GenericGetEnurableNullDataFallsBackToDefaults()
        {
            // The generic form returns the type's default for bad, null, or out-of-range input, so
            // 99999 as a short gives 0.
            Assert.Equal(0, Helper.GetEnurableNullData<int>("4a"));
            Assert.Equal(0, Helper.GetEnurableNullData<int>(null));
            Assert.Equal(0, Helper.GetEnurableNullData<short>("99999"));
            Assert.Equal(0.0, Helper.GetEnurableNullData<double>("1"));
            Assert.Equal(string.Empty, Helper.GetEnurableNullData<string>("42"));
        }
    }

    public class HebrewTextTests
    {
        private const string Shalom = "\u05E9\u05DC\u05D5\u05DD";
        private const string Reversed = "\u05DD\u05D5\u05DC\u05E9";

        [Fact]
        public void HebrewIsFoundAndReversed()
        {
            // One Hebrew letter anywhere in the string is enough for true.
            Assert.True(Helper.isHebrue("abc " + Shalom));
            // Only the Hebrew letters are reversed; the digits after them and the space keep their
            // place and order.
            Assert.Equal(Reversed + " 123", Helper.IsContainDigitsHebReversConverter(Shalom + " 123"));
            Assert.Equal(new List<string> { Reversed + " 1", "ab" },
                Helper.IsContainDigitsHebReversConverter(new List<string> { Shalom + " 1", "ab" }));
            Assert.Equal(new[] { Reversed }, Helper.IsContainDigitsHebReversConverter(new[] { Shalom }));
        }

        [Fact]
        public void IsHebrueIsFalseWithoutHebrewLetters()
        {
            Assert.False(Helper.isHebrue("abc 123"));
            Assert.False(Helper.isHebrue(""));
        }

        [Fact]
        public void ConverterKeepsRunsAndSpaces()
        {
            Assert.Equal("abc " + Reversed, Helper.IsContainDigitsHebReversConverter("abc " + Shalom));
            Assert.Equal(" " + Reversed + " ", Helper.IsContainDigitsHebReversConverter(" " + Shalom + " "));
            // A space between Hebrew letters joins the run, so the whole run is reversed and the
            // word order flips too, while outer spaces stay put.
            Assert.Equal("\u05D1\u05D0 \u05D3\u05D2", Helper.IsContainDigitsHebReversConverter("\u05D2\u05D3 \u05D0\u05D1"));
            Assert.Equal("", Helper.IsContainDigitsHebReversConverter(""));
        }

        [Fact]
        public void CollectionOverloadsPassEmptyAndNullThrough()
        {
            List<string> list = new List<string>();
            string[] array = new string[0];

            // Empty collections come back as the same instance, and null comes back as null.
            Assert.Same(list, Helper.IsContainDigitsHebReversConverter(list));
            Assert.Same(array, Helper.IsContainDigitsHebReversConverter(array));
            Assert.Null(Helper.IsContainDigitsHebReversConverter((List<string>)null));
            Assert.Null(Helper.IsContainDigitsHebReversConverter((string[])null));
        }
    }

    public class FileSignatureTests
    {
        [Fact]
        public void SignedFileChecksUntilItChanges()
        {
            string path = Path.Combine(TempDir.Create(), "data.txt");
            File.WriteAllText(path, "payload");
            string err;

            // Signing writes a companion file named by adding "s" before the extension, so
            // data.txt gets datas.txt.
            Assert.True(SecurityUtility.EncryptAshEMVFile(path, out err, 1));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(path), "datas.txt")));
            Assert.True(SecurityUtility.CheckAshEMVFile(path, out err, 1));

            File.WriteAllText(path, "payload changed");
            // Any change to the content, or deleting the file, makes the check return false.
            Assert.False(SecurityUtility.CheckAshEMVFile(path, out err, 1));

            File.Delete(path);
            Assert.False(SecurityUtility.CheckAshEMVFile(path, out err, 1));
        }

        [Fact]
        public void DefaultScopeIsLocalMachine()
        {
            string path = Path.Combine(TempDir.Create(), "data.txt");
            File.WriteAllText(path, "payload");
            string err;

            Assert.True(SecurityUtility.EncryptAshEMVFile(path, out err));
            Assert.True(SecurityUtility.CheckAshEMVFile(path, out err));
            // A file signed with the default third argument throws when checked with 1, so signing
            // and checking must use the same value.
            Assert.ThrowsAny<Exception>(() => SecurityUtility.CheckAshEMVFile(path, out err, 1));
        }

        [Fact]
        public void MissingFileOrSignatureFailsAndCorruptSignatureThrows()
        {
            string dir = TempDir.Create();
            string path = Path.Combine(dir, "data.txt");
            string err;

            // Signing a missing file returns false, and checking without a companion file also
            // returns false.
            Assert.False(SecurityUtility.EncryptAshEMVFile(path, out err));
            File.WriteAllText(path, "payload");
            Assert.False(SecurityUtility.CheckAshEMVFile(path, out err));

            File.WriteAllText(Path.Combine(dir, "datas.txt"), "not base64!");
            // A companion file whose text is not base64 throws FormatException rather than
            // returning false.
            Assert.Throws<FormatException>(() => SecurityUtility.CheckAshEMVFile(path, out err));
        }
    }
}
