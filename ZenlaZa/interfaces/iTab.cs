namespace ZenlaZa.interfaces
{
    /// <summary>
    /// Define how a tab should be structured
    /// </summary>
    public interface iTab
    {

        /// <summary>
        /// Defines the name of the tab
        /// </summary>
        string Name { get; set; }
    }
}
