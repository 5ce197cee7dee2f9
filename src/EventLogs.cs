/*
 * Builds a per-day log path from the folder in NormeviaRibbon.logFileLocation and, when
 * NormeviaRibbon.useLogFile is set, appends one line made of the short date, the short time, Event
 * and Type joined by " - ". Failures while reading the settings or writing the file are caught and
 * dropped, so WriteEvent does not throw to its caller.
 */
using System;
using System.Windows.Forms;
using  System.IO;
using System.Globalization;

namespace Normevia
{
    /// <summary>
    /// Appends timestamped lines to one log file per calendar day, named
    /// NormeviaRibbon_Log_yyyyMMdd.txt in the configured folder.
    /// </summary>
    class EventLogs
    {
        public static void WriteEvent(string Event, string Type)
        {
            string logFileLocation = "";
            string fullPathToFile = "";
            bool useLogFile = false;
            // If logFileLocation is null, EndsWith throws here and the catch turns logging off for
            // this call.
            try
            {
                logFileLocation = NormeviaRibbon.logFileLocation;
                // A backslash is added only when the folder lacks a trailing one, and the yyyyMMdd
                // stamp makes a new file start each day.
                if (logFileLocation.EndsWith("\\"))
                {
                    fullPathToFile = logFileLocation + "NormeviaRibbon_Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
                }
                else
                {
                    fullPathToFile = logFileLocation + @"\" + "NormeviaRibbon_Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
                }

                useLogFile = NormeviaRibbon.useLogFile;
            }
            catch
            {
                logFileLocation = "";
                fullPathToFile = "";
                useLogFile = false;
            }

            if (useLogFile)
            {
                try
                {
                    // Both branches write the same line; WriteAllText creates the day's first file
                    // and needs the explicit NewLine that WriteLine adds by itself.
                    if (File.Exists(fullPathToFile))
                    {
                        using (System.IO.StreamWriter file = new System.IO.StreamWriter(fullPathToFile, true))
                        {
                            file.WriteLine(DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern) + " - " + Event + " - " + Type);
                        }
                    }
                    else
                    {
                        File.WriteAllText(fullPathToFile, DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern) + " - " + Event + " - " + Type + Environment.NewLine);
                    }
                }
                catch
                {
                    //nothing
                }
            }
        }
    }
}
