/*
 * A flat record for one additional contact: name and position, owner and contractor ids, an
 * address split into Address_ fields, web address, tags and flags. Every member is a plain
 * auto-property, so strings start null, ints at zero and bools at false.
 */
using DordeTec.Lorvomex.Common.Model;

namespace DordeTec.Lorvomex.Contractors.Model
{
    public class ContractorAdditionalContact
    {
        public int ContactId { get; set; }

        public string FirstName { get; set; } 
        
        public string LastName { get; set; } 
        
        public int OwnerId { get; set; } 
        
        public string Position { get; set; } 
        
        /// <summary>
        /// Contractor holds text while ContractorId holds the number, and nothing here keeps the
        /// two in step.
        /// </summary>
        public string Contractor { get; set; } 
        
        public int ContractorId { get; set; } 

        public string Address_Street { get; set; }
        
        public string Address_BuildingNumber { get; set; } 
        
        public string Address_FlatNumber { get; set; } 
        
        public string Address_Town { get; set; } 
        
        public string Address_PostalCode { get; set; } 
        
        public string Address_Post { get; set; } 
        
        public string WwwAddress { get; set; } 
        
        public string Tags { get; set; } 
        
        public bool IsActive { get; set; } 
        
        public string Nip { get; set; } 
        
        public string Address_Country { get; set; } 
        
        public string Address_Province { get; set; } 
        
        public bool IsAnonymous { get; set; } 

    }
}
