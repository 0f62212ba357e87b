/*
 * Runs one import for a given code, year and period through TallyImport and writes its progress to
 * the log file. Start builds the importer with the service as its execution source and sets its
 * root directory. It then wires the importer's five events to handlers that each pass a line to
 * Logger, and only after that calls StartImport. Whatever the importer reports through those
 * events ends up in the log.
 */
using System;
using EvraNia.CommFunctions;
using GSTExtLib.Tally;
using GSTExtLib.GST;
using GSTExtLib.Event;
using GSTExtLib.Utility;

namespace GSTExtLib
{
    public class BulkImport
    {
        private int _TaskDetailID = 0;
        public void Start(string CodeNo, int YearID, int Period, string FileName, string RootDirectory, int TaskDetailID)
        {
            var tallyImport = new TallyImport(CodeNo, YearID, Period, FileName, ExecutionSource.Service)
            {
                RootDirectory = RootDirectory
            };

            _TaskDetailID = TaskDetailID;

            // Handlers must be attached before StartImport below, so events raised while the
            // import runs reach them.
            tallyImport.OnStart += new TallyImport.Start(Tally_OnStart);
            tallyImport.OnStatusTextChanged += new TallyImport.StatusTextChanged(Tally_OnStatusTextChanged);
            tallyImport.OnSuccess += new TallyImport.Success(Tally_OnSuccess);
            tallyImport.OnFailed += new TallyImport.Failed(Tally_OnFailed);
            tallyImport.OnComplete += new TallyImport.Complete(Tally_OnComplete);

            tallyImport.StartImport();
        }

        private void Tally_OnComplete(CompleteEventArgs e)
        {
            Logger.Log("process completed");
            // A line of 50 dashes closes each run's block in the log, separating one import from
            // the next.
            Logger.Log(new String('-', 50));
        }

        private void Tally_OnFailed(FailedEventArgs e)
        {
            Logger.Log(e.Message);
        }
        private void Tally_OnSuccess(SuccessEventArgs e)
        {
            Logger.Log(e.Message);
        }

        private void Tally_OnStatusTextChanged(StatusTextChangedEventArgs e)
        {
            Logger.Log(e.Message);
        }

        private void Tally_OnStart(StartEventArgs e)
        {
            // The period is zero-padded to two digits, so period 4 is logged as "04".
            Logger.Log("process started for Code: " + e.PartyCode + ", Year: " + e.Year.ToString() + ", Period: " + e.Period.ToString().PadLeft(2, '0') + ", File: " + e.FileName);
        }
    }
}
