/*
 * Plain data holder for one position-to-position relation, with no logic: each side has an
 * ordinal, a document id and name, and a product id and name, and the relation type is kept as a
 * code plus a display name.
 */
namespace DordeTec.Lorvomex.DocumentPositionRelation.Model
{
    public class PositionRelation
    {
        public int id { get; set; }

        public int Ordinal { get; set; }

        public int DocumentId { get; set; }

        public string DocumentName { get; set; }

        public int Productid { get; set; }

        public string ProductName { get; set; }

        public string RelationType { get; set; }

        public string RelationTypeName { get; set; }

        /// <summary>
        /// The Related* members below mirror the source-side members above, with RelatedPositionId
        /// standing where id does.
        /// </summary>
        public int RelatedPositionId { get; set; }

        public int RelatedOrdinal { get; set; }

        public int RelatedDocumentId { get; set; }

        public string RelatedDocumentName { get; set; }

        public int RelatedProductId { get; set; }

        public string RelatedProductName { get; set; }
    }
}
