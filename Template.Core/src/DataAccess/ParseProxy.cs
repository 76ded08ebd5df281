using Parse;
using Template.Core.Data;

namespace Template.Core.DataAccess
{
	/// <summary>
	/// The client proxy: builds the Parse client from Constants, the production server and app id
	/// when a production server is set, else the development ones, and holds the data service that
	/// speaks to it.
	/// </summary>
	public class ParseProxy
	{
		public IDataService Service { get; set; }

		public ParseProxy ()
		{
			if (string.IsNullOrEmpty (Constants.ParseProdServer))
				ParseClient.Initialize (Constants.ParseDevAppId, Constants.ParseDevServer);
			else
				ParseClient.Initialize (Constants.ParseProdAppId, Constants.ParseProdServer);
		}
	}
}
