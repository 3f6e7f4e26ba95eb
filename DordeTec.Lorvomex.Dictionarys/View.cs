/*
 * Loads dictionary elements for an extended field definition. The constructors set the application
 * context, then InitSite builds the data-access objects over that context's SQL connection, and
 * the lookup method uses them.
 */
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.Dictionarys
{
    public class View
    {
        DordeTec.Lorvomex.Dictionarys.DAL.Dictionarys DAL_Dictionary { get; set; }
        DordeTec.Lorvomex.Dictionarys.DAL.DictionaryElemenets DAL_DictionaryElemenets { get; set; }
        Helper.ContextApp ContextApp { get; set; }
        public View(Helper.ContextApp ContextApp)
        {
            // A null argument falls back to the context returned by ContextRepository.Get().
            this.ContextApp = ContextApp == null ? Helper.ContextRepository.Get() : ContextApp;
            InitSite();
        }
        public View()
        {
            // The property is still unset at this point, so the context always comes from
            // ContextRepository.Get().
            this.ContextApp = ContextApp == null ? Helper.ContextRepository.Get() : ContextApp;
            InitSite();
        }
        internal void InitSite()
        {
            // Each data-access object is created only when it is absent, so repeated calls keep
            // the existing instances; ContextApp must already be set.
            DAL_DictionaryElemenets = DAL_DictionaryElemenets == null ? new DAL.DictionaryElemenets(ContextApp.SqlConnection) : DAL_DictionaryElemenets;
            DAL_Dictionary = DAL_Dictionary == null ? new DAL.Dictionarys(ContextApp.SqlConnection) : DAL_Dictionary;
        }
        public List<Model.DictionaryElements> Get_By_ExtendedFieldsDefinition(Common.Model.ExtendedFieldsDefinition dim)
        {
            // A missing or non-positive id, such as 0, returns an empty list without querying.
            if (dim.DictionaryId.HasValue && dim.DictionaryId.Value > 0)
                return DAL_DictionaryElemenets.GetDatata_ByDictionary(dim.DictionaryId.Value).Object;
            else
                return new List<Model.DictionaryElements>();
        }
    }
}
