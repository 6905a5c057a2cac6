/*
 * Abstract iTab base whose only member is a settable Name.
 */
namespace ZenlaZa.interfaces
{
    public abstract class Tab : iTab
    {
        public string Name { get; set; }
    }
}
