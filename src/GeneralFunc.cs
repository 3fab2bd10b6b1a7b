/*
 * Normalizes and validates retailer numbers against a mod-7 check digit, and resolves where a data
 * file should be written. checkRetailerNumber strips leading zeros and pads short numbers to seven
 * digits. Seven-digit numbers get "01" plus a check digit from calculateControlDigit appended;
 * eight- and nine-digit numbers are padded to ten and their tenth digit is verified. GetFilePath
 * chooses between an explicit file, a directory joined with a given file name, and a default
 * Data.txt name.
 */
using System;
using System.IO;

namespace PRUtility
{
    public class GeneralFunc
    {

        #region private methode's
        /// <summary>
        /// Weights digits 0-4 by 2..6 and digits 5-8 by 8..11 (7 is skipped), then takes the sum
        /// mod 7, so the result is always 0-6. Needs at least nine leading digits; a non-digit or a
        /// short string throws.
        /// </summary>
        private static int calculateControlDigit(string sRetailer)
        {
            int runningNumber = 0;
            int weight = 0;
            int digit = 0;
            for (int i = 0; i < 9; i++)
            {
                if (i < 5)
                    weight = i + 2;
                else
                    weight = i + 3;

                digit = Convert.ToInt32(sRetailer.Substring(i, 1));

                runningNumber = runningNumber + (weight * digit);
            }

            return runningNumber % 7;
        }

        #endregion
        /// <summary>
        /// The ref string is trimmed, and on success it ends up in ten-digit form. Example:
        /// "1234567" becomes "123456701", whose weighted sum is 2+6+12+20+30+48+63+0+11 = 192, and
        /// 192 mod 7 = 3, so the result is "1234567013". Any exception, such as one from a
        /// non-digit or a null input, is caught and reported through Err.
        /// </summary>
        public static bool checkRetailerNumber(ref string sRetailer, out string Err)
        {
            Err = "";
            try
            {
                sRetailer = sRetailer.Trim();
                // Empty input, and input made only of zeros, is rejected before any padding.
                if (((string.IsNullOrEmpty(sRetailer.Trim()))) || sRetailer.Trim(new char[] { '0' }).Equals("") )
                {
                    Err = "'RetailerNumber' Element is invalid or missing";
                    return false;
                }

                int checkDigit = 0;
                sRetailer = sRetailer.TrimStart(new char[] { '0' });
                int size = sRetailer.Length ;
                if (size < 7)
                {
                    sRetailer = sRetailer.PadLeft(7,'0');
                    size = sRetailer.Length ;
                }
                    
                switch (size)
                {
                    // Seven digits are accepted without a check: the check digit is created here,
                    // not verified.
                    case 7:
                        sRetailer = sRetailer + "01";
                        checkDigit = calculateControlDigit(sRetailer);
                        sRetailer = sRetailer + checkDigit;
                        return true;

                    // Eight- or nine-digit numbers are zero-padded to ten and then checked. Ten
                    // digits are checked as they stand, and more than ten are invalid.
                    case 8:
                    case 9:
                        sRetailer = sRetailer.PadLeft(10, '0');
                        break;
                }

                checkDigit = calculateControlDigit(sRetailer);

                // The check digit covers the first nine characters and must equal the tenth.
                if ((size > 10) || !sRetailer.Substring(9, 1).Equals(Convert.ToString(checkDigit)))
                {
                    Err = "'RetailerNumber' Element is invalid";
                    return false;
                }
                
            }
            catch (Exception ex)
            {
                Err = "Check Retailer Number Failed with error : " + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// An FP whose attributes cannot be read (for example one that does not exist yet), or an
        /// existing file, is returned unchanged. An existing directory is joined with the file name
        /// of FILE_PATH, or with Data.txt when FILE_PATH has none. An empty FP gives plain
        /// Data.txt.
        /// </summary>
        public static string GetFilePath(string FP, string FILE_PATH 
            , out string Err)
        {
            Err = "";

            if (!string.IsNullOrEmpty(FP))
            {
                FileAttributes? fa = null;
                try
                {
                    fa = File.GetAttributes(FP);
                }
                catch
                {
                    fa = null;
                }

                if ((fa == null) || (((fa & FileAttributes.Directory) != FileAttributes.Directory)
                    && !string.IsNullOrEmpty(Path.GetFileName(FP))))
                    return FP;
                else if (((fa & FileAttributes.Directory) == FileAttributes.Directory)
                    && ((!string.IsNullOrEmpty(FILE_PATH)) 
                    && (!string.IsNullOrEmpty(Path.GetFileName(FILE_PATH)))))
                {
                    return System.IO.Path.Combine(FP,Path.GetFileName(FILE_PATH));
                }
                else if ((fa & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    return System.IO.Path.Combine(FP,"Data.txt");
                }
            }

            return System.IO.Path.Combine(FP ?? "","Data.txt");
        }
    }
}
