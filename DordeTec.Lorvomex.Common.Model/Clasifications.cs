using System;

namespace DordeTec.Lorvomex.Common.Model
{
    /// <summary>
    /// clasyfikacje
    /// </summary>
    public class Clasifications
    {
        public int Id { get; set; }

        public Guid Guid { get; set; }

        /// <summary>
        /// nazwa klsyfikacji
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Id of the definition this classification belongs to.
        /// </summary>
        public int ClasificationsDefId { get; set; }

        /// <summary>
        /// TypeName
        /// </summary>
        public string TypeName { get; set; }

        public string TypeTable { get; set; }


        /// <summary>
        /// ID forte program z którego jest owner definicji
        /// </summary>
        public string Owner { get; set; }


        /// <summary>
        /// opis tabeli definicji typu INT, DECIMAL słownik
        /// </summary>
        public string Description { get; set; }


        /// <summary>
        /// true  - informacja o typie w polu int
        /// false - informacja o typie w polu decimal ,bit 
        /// </summary>
        public bool UseIntFK { get; set; }




        /// <summary>
        /// Joined after TableNamePrefix and the sscommon schema to form the full table name in
        /// ClasificationsComposed queries.
        /// </summary>
        public string TableName { get; set; }


        /// <summary>
        ///  ang. foreign key Table (Define Table Entries)
        /// </summary>
        public string FKColumnName { get; set; }



        /// <summary>
       /// prefix nazw tabel
       /// </summary>
        public string TableNamePrefix { get; set; }



        /// <summary>
        /// Flag kept with the classification definition; nothing here reads it.
        /// </summary>
        public bool SaveDictValues { get; set; }

    }
}
