/*
 * Wraps one Clasifications record and builds SQL text and a model object from it. QueryTable and
 * QueryUpdate both target the table "sscommon." followed by TableNamePrefix and TableName.
 * ModelClass chooses the row type by comparing the wrapped Guid with the fixed sales-documents
 * Guid.
 */
using DordeTec.Lorvomex.Common.Model.ClasificationsTables;
using System;
using System.Linq;

namespace DordeTec.Lorvomex.Common.Model
{
    /// <summary>
    /// klasa pochodna
    /// </summary>
    public class ClasificationsComposed
    {

        #region constructor

        /// <summary>
        /// The reference is stored without a null check, so every later method dereferences it and
        /// fails if null was passed.
        /// </summary>
        public ClasificationsComposed(Clasifications cClasifications)
        {
            this.cClasifications = cClasifications;
        }

        #endregion

        #region properties

        /// <summary>
        /// obiekt clasifications
        /// </summary>
        public Clasifications cClasifications { get; private set; }







        #endregion





        public string QueryTable()
        {
            string QueryTable = "Select * from ";
            // For example, prefix "cs" and name "Docs" give "Select * from sscommon.csDocs"; a
            // null prefix or name is concatenated as an empty string.
            QueryTable += "sscommon."+cClasifications.TableNamePrefix + cClasifications.TableName;
            return QueryTable;
        }

        /// <summary>
        /// PK do wyszukania
        /// ale tylko w przypadku gdzie FK jest intem
        /// </summary>
        public string QueryPK { get; set; }

        public  string QueryUpdate(string ColumnName)
        {
            string QueryUpdate = "update ";
            QueryUpdate +="sscommon."+ cClasifications.TableNamePrefix+cClasifications.TableName;
            // The column name is used as both the bracketed column and the parameter name, so the
            // caller must bind @ColumnName and @ElementId; "CDim_IsSent" yields "set
            // [CDim_IsSent]=@CDim_IsSent".
            QueryUpdate += " set ["+ ColumnName+"]=@"+ ColumnName;
            QueryUpdate += " Where ElementId=@ElementId";
            return QueryUpdate;
        }

        public object ModelClass()
        {
            // Dokumenty_Sprzedazy returns a new object on each read, so the match is by Guid
            // value; any other Guid yields an empty ClasificationsStaticElements.
            if (cClasifications.Guid == ClasificationsStatic.Dokumenty_Sprzedazy.Guid)
            {
                return new Dokumenty_sprzedazy();
            }
            else
                return new ClasificationsStatic.ClasificationsStaticElements();
        }

    }
}
