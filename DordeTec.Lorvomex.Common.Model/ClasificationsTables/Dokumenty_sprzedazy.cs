/*
 * Row model for the sales-documents classification table, created by
 * ClasificationsComposed.ModelClass when the classification Guid matches. The CDim_ columns are
 * nullable, so an unset column holds null rather than false, Guid.Empty or a default date.
 * ElementId is the key that the WHERE clause of QueryUpdate matches through @ElementId.
 */
using System;

namespace DordeTec.Lorvomex.Common.Model.ClasificationsTables
{
    public class Dokumenty_sprzedazy
    {

        public Guid Guid { get; set; }



        public Guid ElementId { get; set; }



        public bool? CDim_IsElectronic { get; set; }



        public Guid? CDim_InvoiceKind { get; set; }



        public bool? CDim_IsSendingCommissioned { get; set; }



        public bool? CDim_IsSent { get; set; }



        public DateTime? CDim_SentDate { get; set; }



        public DateTime? CDim_LastSentDate { get; set; }



        public Guid? CDim_SentBy { get; set; }



        public bool? CDim_IsSigned { get; set; }



        public Guid? CDim_SignedBy { get; set; }



        public bool? CDim_IsDelivered { get; set; }



        public bool? CDim_IsConfirmed { get; set; }



        public bool? CDim_IsRejected { get; set; }



        public string CDim_RejectReason { get; set; }



        public DateTime? CDim_ConfirmationDate { get; set; }



        public bool? CDim_IsCanceled { get; set; }



        public Guid? CDim_InternalState { get; set; }



        public Guid? CDim_ExternalState { get; set; }



        public Guid? CDim_CanceledState { get; set; }

    }
}
