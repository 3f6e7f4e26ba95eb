using System;

namespace DordeTec.Lorvomex.Common.Model
{
    /// <summary>
    /// stuktura tabeli konfiguracja bazy
    /// </summary>
    public class TableConfig
    {
        public int Id { get; set; }


        /// <summary>
        /// Order number of the configuration row; its meaning is set where rows are written.
        /// </summary>
        public int OrderVersion { get; set; }


        /// <summary>
        /// Typed as object, so readers must cast it to whatever schema type was stored.
        /// </summary>
        public object DataSetSchema { get; set; }

        public DateTime InstallDate { get; set; }


        /// <summary>
        /// jaka wersja wszyst frum
        /// </summary>
        public string CommonVersion { get; set; }

        /// <summary>
        /// jaka wersja wszyst frum
        /// </summary>
        public string ServiceVersion { get; set; }



        /// <summary>
        /// jaka wersja wszyst frum
        /// </summary>
        public string ForteVersion { get; set; }


        /// <summary>
        /// Identifies this configuration row.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// jaka wersja wszyst frum
        /// </summary>
        public string MinCommonVersion { get; set; }

    }
}
