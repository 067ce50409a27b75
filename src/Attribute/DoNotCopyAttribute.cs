/*
 * Marks a model property that copying one model's values onto another leaves alone.
 */
namespace BlankApp.Attribute
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class DoNotCopyAttribute : System.Attribute
    {
    }
}
