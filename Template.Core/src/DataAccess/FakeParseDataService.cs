/*
 * Supplies generated sample data instead of querying a server. Each Fetch method overwrites one
 * static collection on ParseModel with objects from ParseDataFakesFactory, so later readers of
 * ParseModel see the fakes.
 */
using Template.Core.DataAccess;
using Template.Core.Data;

namespace Template.Core.DataAccess
{
	public class FakeParseDataService : IDataService
	{
		#region Constructors

        public FakeParseDataService()
        {
        }

		#endregion

		#region Methods

        public void FetchCategories()
        {
            // Assignment replaces whatever list ParseModel held before rather than adding to it.
            ParseModel.Categories = ParseDataFakesFactory.CreateCategories(10);
        }

        public void FetchComponents()
        {
            ParseModel.Components = ParseDataFakesFactory.CreateComponents(10);
        }

        public void FetchMaterials()
        {
            ParseModel.Materials = ParseDataFakesFactory.CreateMaterials(10);
        }

        public void FetchProductCategories()
        {
            ParseModel.ProductCategories = ParseDataFakesFactory.CreateProductCategories(10);
        }

        public void FetchProtocols()
        {
            // Protocols and products request larger counts (20 and 30) than the other collections,
            // which request 10.
            ParseModel.Protocols = ParseDataFakesFactory.CreateProtocols(20);
        }

        public void FetchProducts()
        {
            ParseModel.Products = ParseDataFakesFactory.CreateProducts(30);
        }

		#endregion
	}
}
