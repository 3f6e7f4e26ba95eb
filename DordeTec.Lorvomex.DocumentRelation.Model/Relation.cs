/*
 * Holds one document relation record as plain settable properties and derives its source category
 * from the Type text code through the read-only relationFrom property.
 */
using System;

namespace DordeTec.Lorvomex.DocumentRelation.Model
{
    /// <summary>
    /// Зависимости
    /// </summary>
    public class Relation
    {
        public int Oid { get; set; }
        public string DocumentNumber { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? SaleDate { get; set; }
        public DateTime? OperationDate { get; set; }
        public int BuyerOid { get; set; }
        public int RecipientOid { get; set; }
        public string Type { get; set; }
        public RelationFromSource relationFrom
        {
            get
            {
                // Recomputed on every read with exact, case-sensitive matches, so "ZMO" gives ZO,
                // while null, "zmo" or any unlisted code falls to NN.
                if (Type == "ZMO") return RelationFromSource.ZO;
                else if (Type == "MG") return RelationFromSource.MG;
                else if (Type == "FV") return RelationFromSource.FV;
                else if (Type == "ZMW") return RelationFromSource.ZMW;
                else return RelationFromSource.NN;
            }
        }
        /// <summary>
        /// Источник перемещения
        /// </summary>
        public string SourceName { get; set; }
        public bool IsActive { get; set; }
        public bool IsCanceled { get; set; }
        public bool InBuffer { get; set; }
    }
    /// <summary>
    /// NN has the value 0, so a default or uninitialised RelationFromSource reads as NN.
    /// </summary>
    public enum RelationFromSource
    {
        ZMW = 46,
        ZO = 45,
        MG = 33,
        FV = 16,
        NN = 0
    }
}
