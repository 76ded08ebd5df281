namespace Template.Core.DataAccess
{
	/// <summary>
	/// The fetches that every data service offers: each fills its ParseModel list from its source.
	/// </summary>
	public interface IDataService
	{
		void FetchCategories ();
		void FetchComponents ();
		void FetchMaterials ();
		void FetchProductCategories ();
		void FetchProtocols ();
		void FetchProducts ();
	}
}
