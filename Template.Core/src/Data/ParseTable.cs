namespace Template.Core.Data
{
    /// <summary>
    /// Base type for our model types, which are all backed by Parse tables.
    /// </summary>
    public abstract class ParseTable
    {

        protected ParseTable()
        {
            
        }

    }
}
