/*
 * Receives progress callbacks from KeePassLib while the database is saved and echoes most of them
 * to the console. Every bool method returns true, so the save is allowed to continue.
 */
using System;
using KeePassLib.Interfaces;

namespace KeyDepotConverter.logger
{
    class StatusLogger : IStatusLogger
    {
        public void StartLogging(string strOperation, bool bWriteOperationToLog)
        {
            Console.WriteLine("StartLogging");
        }

        public void EndLogging()
        {
            Console.WriteLine("EndLogging");
        }

        public bool SetProgress(uint uPercent)
        {
            return true;
        }

        public bool SetText(string strNewText, LogStatusType lsType)
        {
            Console.WriteLine("SetText");
            return true;
        }

        public bool ContinueWork()
        {
            Console.WriteLine("ContinueWork");
            return true;
        }
    }
}
