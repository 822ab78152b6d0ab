/*
 * Gives four named fields fixed integer indexes, declared out of numeric order.
 */
namespace TelviVia
{
    internal enum FieldRecIndex
    {
        SName = 3,
        FName = 4,
        MAId = 0,
        UGuid = 5
    }
}
