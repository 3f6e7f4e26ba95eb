/*
 * Describes a stored procedure call as a name plus a parameter list; the constructor that takes
 * AdvFilter items converts them through ProcedureCallTansform.
 */
using System;
using System.Collections.Generic;
using Connect.Adapter.SQL.Helper;

namespace Connect.Adapter
{
    public class ProcedureCall
    {
        /// <summary>
        /// Leaves both ProcedureName and Filter null.
        /// </summary>
        public ProcedureCall()
        {

        }


        public ProcedureCall(String callProcedure)
        {
            this.Filter = new List<AdvFilterProcdure>();
            this.ProcedureName = callProcedure;
        }


        public ProcedureCall(String callProcedure, List<AdvFilter> Filter)
        {
            this.Filter = ProcedureCallTansform.Transform(Filter);
            this.ProcedureName = callProcedure;
        }



        public String ProcedureName { get; set; }
        public List<AdvFilterProcdure> Filter { get; set; } 
    }
}
