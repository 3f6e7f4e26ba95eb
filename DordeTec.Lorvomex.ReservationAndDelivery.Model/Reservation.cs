using System;

namespace DordeTec.Lorvomex.ReservationAndDelivery.Model
{
    /// <summary>
    /// Obiekt klasy rezerwacji
    /// </summary>
    public class Reservation
    {
        #region Informacje nagłówka
        /// <summary>
        /// Id zlecenia dla którego rezerwacja jest wystawiona
        /// </summary>
        public int ReservationId { get; set; }
        /// <summary>
        /// Czy rezerwacja dotyczy ilości
        /// </summary>
        public bool IsAmmount { get; set; }
        /// <summary>
        /// Czy rezerwacja wprowadzona ręcznie
        /// </summary>
        public bool IsManual { get; set; }
        /// <summary>
        /// Czy rezerwacja ostatnie przyjęcie wezwane na stan
        /// </summary>
        public bool IsLifo { get; set; }
        /// <summary>
        /// Typ rezerwacji
        /// </summary>
        public short type { get; set; }
        /// <summary>
        /// Nr Id produktu którego dotyczy rezerwacja
        /// </summary>
        public int ProductId { get; set; }
        /// <summary>
        /// Nr Id zlecającego rezerwację
        /// </summary>
        /// <remarks>
        /// To może być zamówienie od klienta lub magazyn ze zlecenie przejścia
        /// akceptuj [-1;0]
        /// </remarks>
        public int ContractorId { get; set; }
        /// <summary>
        /// Nr Id wyliczenia
        /// </summary>
        public int InventoryId { get; set; }
        /// <summary>
        /// Data rezerwacji
        /// </summary>
        public DateTime ReservationDate { get; set; }
        /// <summary>
        /// Data wygaśnięcia rezerwacji
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        /// <summary>
        /// Zarezerwowana ilość (wyrażona w w JM)
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// Ilość umorzona (unieważniona)
        /// </summary>
        public decimal RepossessedAmount { get; set; }
        /// <summary>
        /// Zarezerwowana wartość
        /// </summary>
        public decimal Value { get; set; }
        /// <summary>
        /// Nr Id dokumentu ze zlecenia
        /// </summary>
        public int DocumentId { get; set; }
        /// <summary>
        /// Nr Id dokumentu źródłowego rezerwacji modułu sprzedaży 32		(SM_ZAMOWIENIE)
        /// </summary>
        public int DocumentBaseId { get; set; }
        /// <summary>
        /// Typ dokumentu źródłowego rezerwacji modułu sprzedaży
        /// </summary>
        public enumValues.enumReservationDocumentBase enumDocumentBase 
        {
            // Any DocumentBaseId casts without error, even one that is not a defined member, so a
            // switch over the result needs a default branch.
            get
            {
                // For example, DocumentBaseId 16 reads as SalesDocument and 0 reads as None.
                return (enumValues.enumReservationDocumentBase)DocumentBaseId;
            }
        }
        /// <summary>
        /// Nr Id pozycji dokumentu ze zlecenia
        /// </summary>
        public int PositionId { get; set; }
        /// <summary>
        /// Nr Id pozycji dokumentu źródłowego rezerwacji modułu sprzedaży
        /// </summary>
        public int PositionBaseId { get; set; }
        /// <summary>
        /// Typ dokumentu źródłowego rezerwacji modułu sprzedaży
        /// </summary>
        public enumValues.enumReservationDocumentPositionBase enumPositionBase
        {
            // Undefined PositionBaseId values come through as unnamed enum values rather than
            // failing.
            get
            {
                // For example, PositionBaseId 30 reads as OrderPositionDocument.
                return (enumValues.enumReservationDocumentPositionBase)PositionBaseId;
            }
        }
        /// <summary>
        /// Kod operatora 
        /// </summary>
        public string ReservationBy { get; set; }
        #endregion

        #region Informacje dodatkowe na temat opisu typu dokumentu

        /// <summary>
        /// Numer dokumentu
        /// </summary>
        public string DocumentNumber { get; set; }
        /// <summary>
        /// Czy dokument pochodzi z bufora
        /// </summary>
        public bool DocumentIsBuffor { get; set; }
        /// <summary>
        /// Czy dokument anulowany
        /// </summary>
        public bool DocumentIsCanceled { get; set; }
        /// <summary>
        /// Kod typu dokumentu
        /// </summary>
        public string DocumentTypeCode { get; set; }

        #endregion
    }
}
