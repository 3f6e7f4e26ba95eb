/*
 * Looks up document relations from three sources that share one SQL connection taken from an
 * application context. Each constructor either sets the context, from a connection or directly, or
 * leaves it unset, and then calls InitSite. InitSite fills in a missing context and creates the
 * sources, so GetRelations depends on it having run. GetRelations then picks a source by relation
 * kind and returns that source's result list.
 */
using static Connect.Adapter.SQL.GlobalSettings.ConnectionRepository;
using DordeTec.Lorvomex.DocumentRelation.DAL;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DordeTec.Lorvomex.DocumentRelation
{
    public class ViewModel
    {
        public Source_FV Source_FV { get; set; }
        public Source_WZ Source_WZ { get; set; }
        public Source_ZO Source_ZO { get; set; }
        internal Helper.ContextApp ContextApp { get; set; }
        public ViewModel(SqlConnection connection)
        {
            ContextApp = new Helper.ContextApp(new ConElement()
            {
                ApplicationName = "SystITG.Lorvomex",
                ContextName = "DordeTec",
                SqlConnection = connection
            });

            InitSite();
        }
        public ViewModel(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            InitSite();
        }
        public ViewModel()
        {
            InitSite();
        }
        internal void InitSite()
        {
            // A context set by a constructor is kept. The parameterless constructor leaves it
            // null, so the "Default" entry is used.
            ContextApp = ContextApp ?? Helper.ContextRepository.Get("Default");

            Source_FV = new Source_FV(ContextApp.SqlConnection);
            Source_WZ = new Source_WZ(ContextApp.SqlConnection);
            Source_ZO = new Source_ZO(ContextApp.SqlConnection);
        }

        public List<Model.Relation> GetRelations(Model.RelationFromSource relation, int DocumentId)
        {
            switch (relation)
            {
                case Model.RelationFromSource.FV:
                    return Source_FV.Get(DocumentId).Object;
                // The MG kind is served by Source_WZ.
                case Model.RelationFromSource.MG:
                    return Source_WZ.Get(DocumentId).Object;
                case Model.RelationFromSource.ZO:
                    return Source_ZO.Get(DocumentId).Object;
                // Any unmatched kind gets an empty list instead of an exception.
                default:
                    return new List<Model.Relation>();
            }
        }
    }
}
