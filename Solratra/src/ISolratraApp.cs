namespace Solratra
{
    /// <summary>
    /// Marks the application that hosts the Solratra parts; nothing is called through it yet.
    /// </summary>
    public interface ISolratraApp
    {
    }
}
