/*
 * Exception type whose third constructor can store the message as Base64 of its ASCII bytes
 * instead of plain text.
 */
using System;
using System.Text;


namespace GSTExtLib
{

    public class TinyBoxException : Exception
    {
        public TinyBoxException() : base() { }
        public TinyBoxException(string Content) : base(Content) { }
        public TinyBoxException(string Content,bool B64Convert) : base(B64Convert ? Convert.ToBase64String(Encoding.ASCII.GetBytes(Content)) : Content) { }
    }
}
