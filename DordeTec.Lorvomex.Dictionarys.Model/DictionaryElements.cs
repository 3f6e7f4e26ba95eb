/*
 * Holds one dictionary element's fields plus a list of ElementsExAttributes entries, with the
 * constructor preparing that list.
 */
using Connect.Adapter.Extensions;
using Connect.Adapter.Extensions.SharedExtensions;
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.Dictionarys.Model
{
    public class DictionaryElements
    {

        public DictionaryElements()
        {
            // The property is still null here, so NewIfEmpty's result becomes its starting value.
            ExAttributes = ExAttributes.NewIfEmpty();
        }

        /// <summary>
        /// Nullable, so an element can exist before it has an id.
        /// </summary>
        public int? ElementId { get; set; }

        public Guid? Guid { get; set; }
        public string Title { get; set; }
        public bool Active { get; set; }
        public string AccountNo { get; set; }
        public string Description { get; set; }
        public int ElementKindId { get; set; }
        public string Shortcut { get; set; }
        public int Position { get; set; }

        public List<ElementsExAttributes> ExAttributes { get; set; }

    }
}
