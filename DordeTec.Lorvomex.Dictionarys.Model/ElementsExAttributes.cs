/*
 * Declares ElementsExAttributes, the memberless item type of DictionaryElements.ExAttributes
 * lists.
 */
namespace DordeTec.Lorvomex.Dictionarys.Model
{
    public class ElementsExAttributes
    {
        public ElementsExAttributes()
        {

        }
    }
}
