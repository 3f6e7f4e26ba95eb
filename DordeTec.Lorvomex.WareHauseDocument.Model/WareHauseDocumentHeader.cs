/*
 * Holds the flat header data of one warehouse document: identifiers, classification codes, status
 * flags, dates, a net total, and contractor details kept as plain strings beside their numeric
 * keys. It is a passive property bag with no logic. No property checks, derives or updates
 * another, so related fields agree only if the code that fills them keeps them in step.
 */
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.Contractors.Model;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.WareHauseDocument.Model
{
    public class WareHauseDocumentHeader
    {

        /// <summary>
        /// Id and WareHauseDocumentGuid are separate keys; the Guid stays Guid.Empty until it is
        /// assigned.
        /// </summary>
        public int Id { get; set; }
        public Guid WareHauseDocumentGuid { get; set; }
        public bool Active { get; set; }
        public short Type { get; set; }
        public string Code { get; set; }
        public string TagSymbol { get; set; }
        public short TagId { get; set; }
        public string DocumentName { get; set; }
        public string Series { get; set; }
        public string DocumentType { get; set; }
        /// <summary>
        /// The nullable int keys can be absent; null is distinct from zero, so callers must test
        /// HasValue rather than compare with 0.
        /// </summary>
        public int? ContractorId { get; set; }
        public int? Inventory { get; set; }
        public string Description { get; set; }
        public int? IssueUserId { get; set; }
        public int? ContractorAddressId { get; set; }
        public short DocumentFlag { get; set; }
        /// <summary>
        /// These short codes are stored as raw numbers, and the class does not restrict their
        /// ranges.
        /// </summary>
        public short StatusFK { get; set; }
        public short Flag { get; set; }
        public int? CorrectedDocumentId { get; set; }
        public short ManualSettlement { get; set; }
        public short DocumentSubtype { get; set; }
        public short Canceled { get; set; }
        public string Scheme { get; set; }
        public short StatusRDF { get; set; }
        public double Netto { get; set; }
        public int? DepartmentId { get; set; }
        public short KindJPK { get; set; }
        /// <summary>
        /// All document dates are nullable, so an unset date reads as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? IssueDate { get; set; }
        public DateTime? OperationDate { get; set; }
        public DateTime? DocumentSettlementDate { get; set; }
        public short DocumentSettlementTag { get; set; }
        public string CatalogPath { get; set; }
        public int? KindId { get; set; }
        public string KindName { get; set; }
        public string IssueBy { get; set; }
        public int IssueById { get; set; }
        public string InventoryCode { get; set; }
        /// <summary>
        /// Contractor names, codes and tax ids are copied text beside ContractorId and
        /// ContractorAddressId; nothing refreshes them when those ids change.
        /// </summary>
        public string ContractorNameAdressPoint { get; set; }
        public string ContractorName { get; set; }
        public string ContractorCode { get; set; }
        public string ContractorCodeAdressPoint { get; set; }

        public DateTime? DueDate { get; set; }
        public string IsExportedFkDescription { get; set; }
        public bool? IsExportedFk { get; set; }
        public bool? HasCorrected { get; set; }
        public bool? IsBuffer { get; set; }
        public string SettlementStateDescription { get; set; }
        public bool? SettlementState { get; set; }
        public bool? IsCanceled { get; set; }
        /// <summary>
        /// IsActive is independent of Active, and IsCanceled of Canceled; setting one of a pair
        /// leaves the other unchanged.
        /// </summary>
        public bool IsActive { get; set; }
        public string ContractorTaxId { get; set; }
        public string ContractorTaxIdAdressPoint { get; set; }
        /// <summary>
        /// Guid is a second Guid property, set independently of WareHauseDocumentGuid.
        /// </summary>
        public Guid Guid { get; set; }
        public int? ElementId { get; set; }
        public DateTime? IO_CreateDate { get; set; }
        public DateTime? IO_UpdateDate { get; set; }
        public int? IO_Createby { get; set; }
        public int? IO_Updateby { get; set; }
        /// <summary>
        /// The list starts as null, so callers must create it before adding fields.
        /// </summary>
        public List<ExtendedField> ExtendedFields { get; set; }
    }
}
