using System;
using PRUtility;

namespace PRUtility.Example
{
    /// <summary>
    /// Completes a retailer number, writes it with today's date to the data file in a folder, then
    /// signs that file and checks the signature.
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Example <retailer number> <folder>");
                return 2;
            }

            string retailer = args[0];
            string Err;
            if (!GeneralFunc.checkRetailerNumber(ref retailer, out Err))
            {
                Console.WriteLine(Err);
                return 1;
            }
            Console.WriteLine(retailer);

            Helper.CreateDir(args[1]);
            string path = GeneralFunc.GetFilePath(args[1], "", out Err);
            Helper.WriteDataToFiles(path, retailer + " " + Helper.GetStringFromShortDate(DateTime.Today, "N"));
            SecurityUtility.EncryptAshEMVFile(path, out Err);
            Console.WriteLine(SecurityUtility.CheckAshEMVFile(path, out Err));
            return 0;
        }
    }
}
