/*
 * Keeps check results in static string properties, so every part of the process shares one copy
 * and a value set in one window is seen everywhere until it is overwritten.
 */
using System;

namespace Operation.pojo
{
    /// <summary>
    /// Static holder for the check results, one flag, solution and suggestion per check area;
    /// UC_Main empties them when a session starts.
    /// </summary>
    class CheckDetails
    {
        /// <summary>
        /// The Flag, Solution and Suggestion trio repeats for the computer, printer, connection and
        /// OS-running areas; each property stays null until assigned.
        /// </summary>
        public static String ComputerFlag { set; get; }

        public static String ComputerSolution { set; get; }

        public static String ComputerSuggestion { set; get; }

        public static String PrinterFlag { set; get; }

        public static String PrinterSolution { set; get; }

        public static String PrinterSuggestion { set; get; }

        public static String ConnectionFlag { set; get; }

        public static String ConnectionSolution { set; get; }

        public static String ConnectionSuggestion { set; get; }

        public static String OSRunningFlag { set; get; }

        public static String OSRunningSolution { set; get; }

        public static String OSRunningSuggestion { set; get; }

        /// <summary>
        /// A second group pairs each area with a Tag; the computer one is spelled CompuerTag.
        /// </summary>
        public static String Computer { set; get; }

        public static String CompuerTag { set; get; }

        public static String Printer { set; get; }

        public static String PrinterTag { set; get; }

        public static String Connection { set; get; }

        public static String ConnectionTag { set; get; }

        public static String Osrunning { set; get; }

        public static String OsrunningTag { set; get; }
    }
}
