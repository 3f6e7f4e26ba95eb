/*
 * Provides lookup helpers and fixed identifiers for extended fields. The GetBy_ methods filter a
 * list by a text key compared after ToLower on both sides, so matching ignores letter case, and
 * return the first match through FirstOrNew. ExtendedFieldsDefinitionEnuGuid exposes
 * classification Guids as static properties that parse their literal text on every read.
 */
using Connect.Adapter.Extensions;
using Connect.Adapter.Extensions.ListExtensions;
using DordeTec.Lorvomex.Common.Model;
using System.Collections.Generic;
using System.Linq;
namespace DordeTec.Lorvomex.Common.DAL
{
    public static class Extension
    {
        #region ExtendedDefinition
        public static Model.ExtendedFieldsDefinition GetBy_DimSymbol(this List<Model.ExtendedFieldsDefinition> V, string DimSymbol)
        {
            // DimSymbol is read from each item's Definition. For a non-empty list, a null
            // Definition, a null symbol on an item or a null argument throws
            // NullReferenceException from the property access or ToLower.
            return V.Where(v => v.Definition.DimSymbol.ToLower() == DimSymbol.ToLower()).ToList().FirstOrNew();
        }
        #endregion
        #region ExtendedFIelds
        public static ExtendedField GetBy_DimSymbol(this List<ExtendedField> V, string DimSymbol)
        {
            // Here the symbol sits two levels down, at Definition.Definition. For example "ABC"
            // and "abc" match because both become "abc".
            return V.Where(v => v.Definition.Definition.DimSymbol.ToLower() == DimSymbol.ToLower() ).ToList().FirstOrNew();
        }

        public static ExtendedField GetBy_Definition(this List<ExtendedField> V, Model.ExtendedFieldsDefinition FieldsDefinition)
        {
            // Matches on DimColumn instead of DimSymbol, so a field is found by the column its
            // definition maps to; only FieldsDefinition.Definition.DimColumn is read from the
            // argument.
            return V.Where(v => v.Definition.Definition.DimColumn.ToLower() == FieldsDefinition.Definition.DimColumn.ToLower()).ToList().FirstOrNew();
        }

        #endregion
    }
    public static class ExtendedFieldsDefinitionEnuGuid
    {
        #region HMF
        /// <summary>
        /// Each property is expression-bodied, so Guid.Parse runs on every access and returns an
        /// equal value each time.
        /// </summary>
        public static System.Guid Klasyfikacja_Wymiarow_zamowien_wlasne_HMF => System.Guid.Parse("762AA3DB-785B-4590-82F2-1844F043E431");
        public static System.Guid Klasyfikacja_Wymiarow_zamowien_obcych_HMF => System.Guid.Parse("B0086A7A-33C0-4149-AEEC-446FBBA2277D");
        public static System.Guid Klasyfikacja_Wymiarow_dokumentow_sprzedazy_HMF => System.Guid.Parse("FD6D6B23-3792-4FE7-BCF7-D614D6CFD41E");
        public static System.Guid Klasyfikacja_Wymiarow_dokumentow_magazynowych_HMF => System.Guid.Parse("2B76A77D-0001-4918-ACD8-E00B7293A88B");
        public static System.Guid Klasyfikacja_Wymiarow_dokumentow_Dostaw_HMF => System.Guid.Parse("3B731AD4-F522-45BB-A830-92E7965168E2");
        public static System.Guid Klasyfikacja_wymiarow_dokumentow_zakupu_HMF => System.Guid.Parse("FF1153C3-3880-4CC5-B2C4-95E2D559E16E");
        public static System.Guid Klasyfikacja_Wymiarow_Kontrahentow => System.Guid.Parse("A3E4DB54-2E5D-4ADD-B420-A7D38B855518");
        public static System.Guid Klasyfikacja_Wymiarow_towarow_HMF => System.Guid.Parse("A084A74F-D016-46AC-842E-E5D6424E40F8");
        public static System.Guid Klasyfikacja_Wymiarow_pozycji_dokumentow_sprzedazy_HMF => System.Guid.Parse("1E232F87-E89F-4040-995D-14CAEE0C5F40");
        public static System.Guid Klasyfikacja_Wymiarow_pozycji_dokumentow_zakupu_HMF => System.Guid.Parse("986387A0-EA4F-4FC5-B68E-E09A89E213FB");
        public static System.Guid Klasyfikacja_Wymiarow_pozycji_zamowien_obcych_HMF => System.Guid.Parse("5372517A-209B-4692-A7AD-4B40E57D8B2C");
        public static System.Guid Klasyfikacja_Wymiarow_pozycji_zamowien_wlasnych_HMF => System.Guid.Parse("5A219410-FE21-4BA0-A44E-B75603DD8ACF");
        public static System.Guid Klasyfikacja_Wymiarow_pozycji_dokumentow_magazynowych_HMF => System.Guid.Parse("655352F2-D710-43D8-A5D6-78D4C071DFDC");
        #endregion

        public static System.Guid Klasyfikacja_Kontrahentow => System.Guid.Parse("97CE76A0-714B-44AE-B9D4-6EED51718FE9");
        public static System.Guid Klasyfikacja_dokumentow_sprzedazy => System.Guid.Parse("139239DF-F35B-4D2B-82FC-C00F4E2E6972");
        /// <summary>
        /// Returns the same Guid as Klasyfikacja_Wymiarow_pozycji_dokumentow_magazynowych_HMF, so
        /// the two cannot be told apart by value.
        /// </summary>
        public static System.Guid Klasyfikacja_dokumentow_magazynowych => System.Guid.Parse("655352F2-D710-43D8-A5D6-78D4C071DFDC");
        /// <summary>
        /// Same value as Klasyfikacja_Wymiarow_dokumentow_Dostaw_HMF.
        /// </summary>
        public static System.Guid Klasyfikacja_dokumentow_dostaw_magazynowych => System.Guid.Parse("3B731AD4-F522-45BB-A830-92E7965168E2");
        public static System.Guid Klasyfikacja_dokumentow_zakupu => System.Guid.Parse("20236D5A-C3D5-4436-A001-C1BC68BBDEB5");
        public static System.Guid Klasyfikacja_dokumentow_zamowien_wlasnych => System.Guid.Parse("40FA02A4-28DC-49E6-B156-34692F8C1155");
        public static System.Guid Klasyfikacja_dokumentow_zamowien_obcych => System.Guid.Parse("3DF17986-4692-4DB2-A978-7C540F4421C6");
    }

}
