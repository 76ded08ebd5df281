using System.Linq;
using Template.Core.Data;
using Xunit;

namespace Tests
{
	public class HomeTests
	{
		[Fact]
		public void LaunchLoadsTheBundledCatalogueAndOpensTheHomeScreen()
		{
			using var host = App.Start();
			Assert.Contains("fabric: with Crashlytics", host.Output);
			Assert.Contains("screen: CategoryViewScreen", host.Output);
			Assert.Equal(10, ParseModel.Categories.Count);
			Assert.Equal(7, ParseModel.ProductCategories.Count);
			Assert.True(ParseModel.isPhone);
			Assert.Contains("Added account successfully", host.Log);
			host.Dispose();
			using var again = App.Start(fresh: false);
			Assert.Contains("Problem adding account", again.Log);
		}
	}
}
