// Plain stand-in for EvraNia.CommFunctions.MivaTiaFun, the client of the maker's task tracker
// (another program: no file here holds its store or a procedure of it): InsertIntoTask keeps
// each task it is given in a list it holds, and does nothing more.
using System;
using System.Collections.Generic;

namespace EvraNia.CommFunctions
{
    public class MivaTiaFun
    {
        private readonly List<object[]> tasks = new List<object[]>();

        public void InsertIntoTask(int gatewayId, string codeNo, string year, string text4, string text5, string userId,
            string text7, string text8, string text9, string text10, string text11, string text12,
            DateTime recDateTime, DateTime entryDateTime, int value15)
        {
            tasks.Add(new object[] { gatewayId, codeNo, year, text4, text5, userId, text7, text8, text9, text10, text11, text12, recDateTime, entryDateTime, value15 });
        }
    }
}
