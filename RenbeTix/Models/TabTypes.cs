namespace RenbeTix.Models
{
    /// <summary>
    /// Define the types of workspaces, as written into the Type of SetUpInfo.xml
    /// </summary>
    public enum TabTypes
    {
        /// <summary>
        /// WorkSpace on a local or network folder
        /// </summary>
        Local_Network,


        /// <summary>
        /// WorkSpace in ProjectWise
        /// </summary>
        PWExplorer
    }
}
