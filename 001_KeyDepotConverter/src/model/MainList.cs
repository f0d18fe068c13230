/*
 * Declares an empty model class with no fields or methods.
 */
namespace KeyDepotConverter.model
{
    public class MainList
    {
    }
}
