/*
 * Defines five EventArgs types that hand a result message, a status text, start parameters or
 * nothing at all to event handlers. Each value is set once through the constructor and exposed
 * only through a getter, so a handler cannot change what the raiser passed. A null message is
 * stored and returned as given.
 */
using System;
namespace GSTExtLib.Event
{
    /// <summary>
    /// Summary description for the SuccessEventArgs class.
    /// </summary>
    public class SuccessEventArgs : System.EventArgs
    {
        private string _message;

        public string Message
        {
            get
            {
                return this._message;
            }
        }

        public SuccessEventArgs(string Message)
        {
            _message = Message;
        }
    }

    /// <summary>
    /// Summary description for the FailedEventArgs class.
    /// </summary>
    public class FailedEventArgs : System.EventArgs
    {
        private string _message;

        public string Message
        {
            get
            {
                return this._message;
            }
        }

        public FailedEventArgs(string Message)
        {
            _message = Message;
        }
    }

    /// <summary>
    /// Summary description for the CompletionEventArgs class.
    /// </summary>
    public class CompleteEventArgs : System.EventArgs
    {
        /// <summary>
        /// Carries no data, so a handler learns only that the event was raised.
        /// </summary>
        public CompleteEventArgs()
        {
        }
    }

    /// <summary>
    /// Summary description for the StatusTextChangedEventArgs class.
    /// </summary>
    public class StatusTextChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Same shape as the success and failure messages: stored once by the constructor and read
        /// back through Message.
        /// </summary>
        private string _message;
        public string Message
        {
            get
            {
                return this._message;
            }
        }

        public StatusTextChangedEventArgs(string Message)
        {
            _message = Message;
        }
    }

    /// <summary>
    /// Summary description for the StartEventArgs class.
    /// </summary>
    public class StartEventArgs : System.EventArgs
    {
        private string _partyCode;
        private string _fileName;
        private int _year;
        private int _period;

        public string PartyCode
        {
            get
            {
                return _partyCode;
            }
        }
        public string FileName
        {
            get
            {
                return _fileName;
            }
        }
        public int Year
        {
            get
            {
                return _year;
            }
        }
        public int Period
        {
            get
            {
                return _period;
            }
        }

        /// <summary>
        /// Parameters run PartyCode, Year, Period, FileName, which differs from the field order, so
        /// callers passing values by position must put FileName last; Year and Period are stored
        /// without any range check.
        /// </summary>
        public StartEventArgs(string PartyCode, int Year, int Period, string FileName)
        {
            _partyCode = PartyCode;
            _year = Year;
            _period = Period;
            _fileName = FileName;
        }
    }
}
