/*
 * Base class that gives every tab the Name that iTab requires.
 */
namespace RenbeTix.Interfaces
{
    public abstract class Tab : iTab
    {
        public string Name { get; set; }
    }
}
