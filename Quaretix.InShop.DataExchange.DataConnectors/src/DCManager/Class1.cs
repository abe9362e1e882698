/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
namespace DCManager
{
    public class Class1
    {
        public Class1()
        {
        }
    }
}
