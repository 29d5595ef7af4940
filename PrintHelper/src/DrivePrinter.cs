using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace PrintHelper
{
    /// <summary>
    /// Printers reached through the system's printer driver: the print data is written to a file
    /// under PrintData beside the program and handed raw to the system's print command.
    /// </summary>
    public static class DrivePrinter
    {
        public static string PrintDataPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintData"); }
        }

        /// <summary>Writes aData to PrintData/aName.prn; the path, or "" when it can't be written.</summary>
        public static string WritePrintData(string aName, byte[] aData)
        {
            try
            {
                Directory.CreateDirectory(PrintDataPath);
                string path = Path.Combine(PrintDataPath, aName + ".prn");
                File.WriteAllBytes(path, aData);
                return path;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Splits the file into pieces of aContentCount lines, each led by aHeadLineFeed and
        /// closed by aTailLineFeed line feeds; aContentCount 0 or less keeps the file whole. The
        /// paths of the pieces, null when the file can't be read.
        /// </summary>
        public static List<string> SplitFileData(string aPath, int aContentCount, int aHeadLineFeed, int aTailLineFeed)
        {
            try
            {
                if (aContentCount <= 0) return new List<string> { aPath };
                byte[] data = File.ReadAllBytes(aPath);
                List<string> pieces = new List<string>();
                List<byte> piece = new List<byte>();
                int lines = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    piece.Add(data[i]);
                    if (data[i] == 0x0A) lines++;
                    if (lines == aContentCount || i == data.Length - 1)
                    {
                        List<byte> withFeeds = new List<byte>();
                        for (int h = 0; h < aHeadLineFeed; h++) withFeeds.Add(0x0A);
                        withFeeds.AddRange(piece);
                        for (int t = 0; t < aTailLineFeed; t++) withFeeds.Add(0x0A);
                        string path = aPath + "." + pieces.Count;
                        File.WriteAllBytes(path, withFeeds.ToArray());
                        pieces.Add(path);
                        piece.Clear();
                        lines = 0;
                    }
                }
                return pieces;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Prints a file raw on a printer: aArgs[0] the printer name, aArgs[1] the file (copy /b to
        /// the shared printer).
        /// </summary>
        public static void StartProcess(string[] aArgs)
        {
            ProcessStartInfo psi = new ProcessStartInfo("cmd.exe", string.Format("/c copy /b \"{0}\" \"\\\\localhost\\{1}\"", aArgs[1], aArgs[0]));
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            using (Process p = Process.Start(psi))
            {
                p.WaitForExit(30000);
            }
        }

        /// <summary>Removes the files left in PrintData.</summary>
        public static void DeletePrintData()
        {
            if (!Directory.Exists(PrintDataPath)) return;
            foreach (string f in Directory.GetFiles(PrintDataPath))
                File.Delete(f);
        }

        /// <summary>Time from aFrom to aTo.</summary>
        public static TimeSpan getTimeSpan(DateTime aTo, DateTime aFrom)
        {
            return aTo - aFrom;
        }
    }
}
