/*
 * Declares an internal Dictionarys class with no state or members besides its constructor.
 */
namespace DordeTec.Lorvomex.Dictionarys.Model
{
    class Dictionarys
    {
        public Dictionarys()
        {

        }
    }
}
