namespace DordeTec.Lorvomex.ReservationAndDelivery.Model
{
    /// <summary>
    /// Holds nested enums only; the numeric values are the document base type codes that
    /// reservations store as plain integers.
    /// </summary>
    public class enumValues
    {
        /// <summary>
        /// Reservation.enumDocumentBase casts DocumentBaseId straight to this enum, so these values
        /// must match the stored codes exactly.
        /// </summary>
        public enum enumReservationDocumentBase
        {
            None = 0,
            SalesDocument = 16,//Faktura (ZS)     16
            WareHauseDocument = 33,//Rozchód wewnętrzny ZW WareHauseDocuments HD_ROZCHOD_WEWN  33
            OrderDocument = 45//WareHauseDocuments HD_ZAMOWIENIE = 45
        }

        /// <summary>
        /// Reservation.enumPositionBase casts PositionBaseId to this enum; renumbering a member
        /// changes how existing stored ids are read.
        /// </summary>
        public enum enumReservationDocumentPositionBase
        {
            None = 0,
            SalesPositionDocument = 18,//Faktura (ZS) 18
            WareHausePositionDocument = 37,//Rozchód wewnętrzny ZW WareHauseDocuments HD_ROZCHOD_WEWN 37
            OrderPositionDocument = 30//Zamówienie od dostawcy  landingDocuments HD_ZAM_O_WART 30
        }
    }
}
