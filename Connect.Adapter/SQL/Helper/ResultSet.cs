/*
 * Wraps a value of T with a ResultSetInfo that records success, count, message, exception and
 * time, plus a one-level history of earlier infos. The status properties of ResultSet are thin
 * views onto Info. Setting any of them marks the info as no longer default-empty, which decides
 * whether SetInfo keeps it in history. ResultSetInfo is the record itself, and its OldInfoAdd
 * methods append entries while cutting their own history lists.
 */
using System;
using System.Linq;
using Connect.Adapter.Extensions;
using Connect.Adapter.Extensions.SharedExtensions;

namespace Connect.Adapter.SQL.Helper
{
    public class ResultSet<T>
    {
        public ResultSet()
        {
            Info = new ResultSetInfo();

            Succes = false;
            Message = "";
            Exception = null;
            ObjectCount = 0;
            // Setting the properties above cleared IsDefaultEmpty, so it is reset last; a fresh
            // result's info is then dropped rather than recorded when SetInfo replaces it.
            Info.IsDefaultEmpty = true;
        }
        public bool Succes { get { return Info.Succes; } set { Info.Succes = value; Info.IsDefaultEmpty = false; } }
        public T Object { get; set; }
        public long ObjectCount { get { return Info.ObjectCount; } set { Info.ObjectCount = value; Info.IsDefaultEmpty = false; } }
        public bool IsEmpty
        {
            get
            {
                // For non-nullable value types such as int, bool or Guid, Object is never null, so
                // IsEmpty can only be true for reference or nullable types.
                return Object == null ? true : false;
            }
        }
        public string Message { get { return Info.Message; } set { Info.Message = value; Info.IsDefaultEmpty = false; } }
        /// <summary>
        /// After SetInfo this is the time stamped on the copied info, not the time this result was
        /// created.
        /// </summary>
        public DateTime EventDate { get { return Info.EventDate; } }
        public Exception Exception
        {
            get
            {
                return Info.Exception;
            }
            set
            {
                Info.Exception = value;
                // Message follows the exception: it is cleared on null, otherwise set to
                // AllMessage(1) of it, so only a later Message assignment overrides it.
                if (value == null) { Message = ""; }
                else
                {
                    Message = value.AllMessage(1);
                }
                Info.IsDefaultEmpty = false;
            }
        }
        public ResultSetInfo Info { get; internal set; }
        /// <summary>
        /// Adopts info as the current info and builds history in this order: the prior history of this
        /// result, this result's own info, then a copy of info. Default-empty entries are dropped and
        /// nested history is cut to one level.
        /// </summary>
        public void SetInfo(ResultSetInfo info)
        {
            ResultSetInfo result = new ResultSetInfo(info);
            ResultSetInfo old = new ResultSetInfo(info);

            // This must run before OldInfoAdd(Info) below, which sets Info.Info to null; in the
            // other order the prior history would be lost.
            result.OldInfoAdd(Info.Info);
            // Recorded on the outgoing info so its history entry shows whether Object was null at
            // that moment.
            Info.IsEmpty = IsEmpty;

            result.OldInfoAdd(Info);
            result.OldInfoAdd(old);
            Info = result;
        }
    }
    public abstract class ResultInfoCollection
    {
        private System.Collections.Generic.List<ResultSetInfo> ResultInfo_ { get; set; }

        public System.Collections.Generic.List<ResultSetInfo> ResultInfo
        {
            get
            {
                // The getter never returns null; a null assigned through the setter is replaced by
                // a new list on the next read.
                ResultInfo_ = ResultInfo_ ?? new System.Collections.Generic.List<ResultSetInfo>();
                return ResultInfo_;
            }
            set
            {
                ResultInfo_ = ResultInfo_ ?? new System.Collections.Generic.List<ResultSetInfo>();
                ResultInfo_ = value;
            }
        }
    }
    public class ResultSetInfo
    {
        internal bool IsDefaultEmpty { get; set; }
        public ResultSetInfo(bool Succes, long RowCount, string Message, Exception Exception,
            Type ObjectType, bool IsEmpty, DateTime TimeStamp)
        {
            IsDefaultEmpty = false;
            this.Succes = Succes;
            ObjectCount = RowCount;
            this.Message = Message; this.IsEmpty = IsEmpty;
            this.Exception = Exception; this.ObjectType = ObjectType; EventDate = TimeStamp;
            Info = Info ?? new System.Collections.Generic.List<ResultSetInfo>();
        }
        public ResultSetInfo()
        {
            Info = new System.Collections.Generic.List<ResultSetInfo>();
            EventDate = DateTime.Now;
            IsDefaultEmpty = true;
        }
        /// <summary>
        /// Unlike the other constructors this leaves the Info history list null; OldInfoAdd creates
        /// it on first use.
        /// </summary>
        public ResultSetInfo(Exception exception)
        {
            EventDate = DateTime.Now;
            IsDefaultEmpty = false;
            Message = exception.AllMessage(1);
            Exception = exception;
        }
        /// <summary>
        /// The source's own Info history is not copied; the copy starts with an empty list.
        /// </summary>
        public ResultSetInfo(ResultSetInfo info)
        {
            IsDefaultEmpty = false;
            Succes = info.Succes;
            ObjectCount = info.ObjectCount;
            Message = info.Message;
            IsEmpty = info.IsEmpty;
            Exception = info.Exception;
            ObjectType = info.ObjectType;
            EventDate = info.EventDate;

            Info = Info ?? new System.Collections.Generic.List<ResultSetInfo>();
        }
        internal void OldInfoAdd(ResultSetInfo info)
        {
            Info = Info ?? new System.Collections.Generic.List<ResultSetInfo>();
            // Cutting the entry's history changes the passed object itself, not a copy.
            info.Info = null;
            if (!info.IsDefaultEmpty) this.Info.Add(info);
        }
        internal void OldInfoAdd(System.Collections.Generic.List<ResultSetInfo> infos)
        {
            Info = Info ?? new System.Collections.Generic.List<ResultSetInfo>();
            if (infos != null)
            {
                // Entries are added by reference, so clearing their Info lists here also clears
                // them wherever else they are held; unlike the single-entry overload,
                // default-empty entries are not filtered out.
                infos.AsParallel().ForAll(v=> { v.Info = null; });
                Info.AddRange(infos);
            }
        }
        public DateTime EventDate { get; set; }
        public bool Succes { get; set; }
        public Type ObjectType { get; set; }
        public long ObjectCount { get; set; }
        public bool IsEmpty { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
        public System.Collections.Generic.List<ResultSetInfo> Info { get; internal set; }
    }
}
