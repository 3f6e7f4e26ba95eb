/*
 * Turns query result rows into relation models, with a display label chosen by document type, and
 * merges two relation lists into one ordered by type and then document number. The Source_*
 * classes inherit both methods and call Mapp from several threads at once, which needs no locking
 * because Map holds no fields.
 */
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DordeTec.Lorvomex.DocumentRelation.DAL
{
    public class Map
    {
        public Model.Relation Mapp(DataRow row)
        {
            var model = new Model.Relation();

            // Type must be non-null because each branch calls ToLower on it. Matching is
            // case-insensitive but exact, so "fv" gets the FV label, "FVSK" skips the FV branch
            // and gets its own, and "FZ" falls to the final else.
            model = row.Mapp(new Model.Relation());
            if (model.Type.ToLower() == "FV".ToLower())
            {
                model.SourceName = "Dokument sprzedaży";
            }
            else if (model.Type.ToLower() == "MG".ToLower())
            {

                model.SourceName = "Dokument magazynowy";
            }
            else if (model.Type.ToLower() == "ZMO".ToLower())
            {

                model.SourceName = "Dokument zamówienia ";
            }
            else if (model.Type.ToLower() == "OTH".ToLower())
            {

                model.SourceName = "Dokumenty inne ";
            }
            else if (model.Type.ToLower() == "FVSK".ToLower())
            {

                model.SourceName = "Dokument sprzedaży korekta";
            }
            else if (model.Type.ToLower() == "MGK".ToLower())
            {

                model.SourceName = "Dokument magazynowy korekta";
            }
            else
            {

                model.SourceName = "Dokument inny";
            }

            return model;
        }

        /// <summary>
        /// l1 itself grows by the items of l2. OrderBy is stable, so items that tie on both keys
        /// keep their l1-before-l2 order.
        /// </summary>
        public List<Model.Relation> MergeAndSort(List<Model.Relation> l1, List<Model.Relation> l2)
        {
            l1.AddRange(l2);
            return l1.OrderBy(c => c.Type).ThenBy(n => n.DocumentNumber).ToList();
        }
    }
}
