/*
 * Holds fixed classification identities as static properties, each returning the small
 * Guid-and-Name element type declared inside.
 */
using System;

namespace DordeTec.Lorvomex.Common.Model.ClasificationsTables
{
    public class ClasificationsStatic
    {


        #region Static definition


        public static ClasificationsStaticElements Dokumenty_Sprzedazy
        {
            get
            {
                // Each read builds a new instance with the same fixed Guid, so changes to a
                // returned object never affect later reads.
                return new ClasificationsStaticElements { Guid = Guid.Parse("139239DF-F35B-4D2B-82FC-C00F4E2E6972"), Name = "Dokumenty sprzedaży" };
            }
        }


        #endregion

        #region Class Definition

        public class ClasificationsStaticElements
        {
            /// <summary>
            /// Guid
            /// </summary>
            public Guid Guid { get; set; }

            /// <summary>
            /// Name
            /// </summary>
            public string Name { get; set; }


        }
        #endregion

    }
}
