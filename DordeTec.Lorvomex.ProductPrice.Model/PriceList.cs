/*
 * Plain data types for product prices. PriceList groups one definition with lists of product,
 * product-kind, contractor and contractor-kind entries, whose classes declare no members.
 * ProductPrice holds one price value with its currency and optional validity dates. It creates its
 * own PriceTypeShort on construction so that its read-only PriceTypeSymbol can read the symbol
 * through it. PriceTypes gives fixed ids to the named price kinds.
 */
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.ProductPrice.Model
{
    /// <summary>
    /// Price list class
    /// </summary>
    public class PriceList
    {
        /// <summary>
        /// Price list definition
        /// </summary>
        public PriceList_Definition PriceList_Definition
        {
            get; set;
        }

        /// <summary>
        /// Price list products
        /// </summary>
        public List<PriceList_Product> PriceList_Product
        {
            get; set;
        }

        /// <summary>
        /// Price list product kinds
        /// </summary>
        public List<PriceList_ProductKind> PriceList_ProductKind
        {
            get; set;
        }

        /// <summary>
        /// Price list contrctors
        /// </summary>
        public List<PriceList_Contrctor> PriceList_Contrctor
        {
            get; set;
        }

        /// <summary>
        /// Price list contrctor kinds
        /// </summary>
        public List<PriceList_ContrctorKind> PriceList_ContrctorKind
        {
            get; set;
        }
    }

    /// <summary>
    /// Pairs a price type id with its symbol; the parameterless constructor leaves the id at 0 and
    /// the symbol null.
    /// </summary>
    public class PriceTypeShort
    {
        public PriceTypeShort()
        {
        }
        /// <summary>
        /// The parameters share the property names, so the this. prefix is what sends each value to
        /// the property instead of back to the parameter.
        /// </summary>
        public PriceTypeShort(int PriceTypeId, string PriceTypeSymbol)
        {
            this.PriceTypeId = PriceTypeId;
            this.PriceTypeSymbol = PriceTypeSymbol;
        }
        public int PriceTypeId { 
            get; 
            set;
        }
        public string PriceTypeSymbol { 
            get; 
            set; 
        }
    }
    /// <summary>
    /// Price list definition class
    /// </summary>
    public class PriceList_Definition
    {
    }

    /// <summary>
    /// Price list product class
    /// </summary>
    public class PriceList_Product
    {
    }

    /// <summary>
    /// Price list product kind class
    /// </summary>
    public class PriceList_ProductKind
    {
    }

    /// <summary>
    /// Price list Contrctor class
    /// </summary>
    public class PriceList_Contrctor
    {
    }

    /// <summary>
    /// Price list Contrctor kind class
    /// </summary>
    public class PriceList_ContrctorKind
    {
    }

    public class ProductPrice
    {
        public ProductPrice()
        { 
            // Without this object, reading PriceTypeSymbol would throw a NullReferenceException,
            // and assigning null to PriceTypeShortName later brings that back.
            PriceTypeShortName = new PriceTypeShort();
        }
        public int id
        {
            get; set;
        }
        public int type
        {
            get; set;
        }
        public int ProductId
        {
            get; set;
        }
        public short ParameterKind
        {
            get; set;
        }
        public double Parameter
        {
            get; set;
        }
        /// <summary>
        /// Kept apart from PriceTypeShortName.PriceTypeId, and nothing here keeps the two equal.
        /// </summary>
        public short PriceTypeId
        {
            get; set;
        }
        public short PriceKind
        {
            get; set;
        }
        public double Value
        {
            get; set;
        }
        public string Currency
        {
            get; set;
        }
        public bool IsFollowBasePrice
        {
            get; set;
        }
        /// <summary>
        /// Either bound may be null, and the class does not check that DateFrom comes before
        /// DateTo.
        /// </summary>
        public DateTime? DateFrom
        {
            get; set;
        }
        public DateTime? DateTo
        {
            get; set;
        }
        public int? CreatedBy
        {
            get; set;
        }
        public string PriceTypeName
        {
            get; set;
        }

        public PriceTypeShort PriceTypeShortName
        {
            get; set;
        }
        /// <summary>
        /// Has no setter and is read from PriceTypeShortName on each access, so after
        /// PriceTypeShortName = new PriceTypeShort(8, "S") it returns "S".
        /// </summary>
        public string PriceTypeSymbol
        {
            get
            {
                return PriceTypeShortName.PriceTypeSymbol;
            }
        }
    }

    /// <summary>
    /// The ids are set explicitly and not in declaration order, so casting 8 gives BasePrice, while
    /// 5 and 7 match no named member.
    /// </summary>
    public enum PriceTypes
    {
        BuyerPrice = 6,  //PriceTypeId = 6
        BasePrice = 8,  //PriceTypeId = 8
        SellPrice_A = 1, //PriceTypeId = 1
        SellPrice_B = 2, //PriceTypeId = 2
        SellPrice_C = 3, //PriceTypeId = 3
        SellPrice_D = 4, //PriceTypeId = 4
    }
}
