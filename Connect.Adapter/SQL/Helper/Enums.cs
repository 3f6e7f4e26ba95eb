/*
 * Sort directions and key-type selectors, with explicit values starting at zero.
 */
namespace Connect.Adapter.SQL.Helper
{
    public enum DirectionSort
    {
        Ascending = 0,
        Descending = 1,
    }

    public enum DoDeleteModelKeyValue
    {
        None = 0,
        IsString = 1,
        IsInt = 2,
        IsGuid = 3,
    }
}
