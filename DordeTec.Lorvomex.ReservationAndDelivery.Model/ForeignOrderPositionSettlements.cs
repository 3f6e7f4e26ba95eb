using System;

namespace DordeTec.Lorvomex.ReservationAndDelivery.Model
{
    /// <summary>
    /// Klasa informacji o realizjach zamowien wg. źródła
    /// </summary>
    public class ForeignOrderPositionSettlements
    {
        /// <summary>
        /// Dane dot. identyfikacji zamowienia
        /// </summary>
        public int SettlementId { get; set; }
        /// <summary>
        /// The order keys and the settling document keys are kept side by side, so one settlement
        /// ties an order position to the document that settled it.
        /// </summary>
        public int OrderPositionId { get; set; }
        public int OrderDocumentId { get; set; }
        public decimal Quantity { get; set; }
        public DateTime DocumentDate { get; set; }
        public string DocumentNumber { get; set; }
        public int DocumentId { get; set; }
        /// <summary>
        /// Held as a raw short rather than one of the enums, so it is not limited to their members.
        /// </summary>
        public short DocumentBaseType { get; set; }
        public int DocumentPositionId { get; set; }
    }
}
