/*
 * Unit tests for the static ParseModel lookups and text helpers, run without a host or web
 * service. Load flushes the model and fills every list with a small cross-linked set. Product
 * categories p1 to p4 hang under categories 1 and 2, products point at p1 and p4, and protocol 7
 * has steps inserted out of order. The tests check joins between lists, sort orders, step
 * grouping, share text, the campaign-id URL helper, the scientific and chemical formatters, and
 * the placeholder data of the fake service.
 */
using System.Collections.Generic;
using System.Linq;
using Template.Core.BusinessAccess;
using Template.Core.Data;
using Template.Core.DataAccess;
using Xunit;

namespace Tests
{
	public class ModelTests
	{
		static void Load()
		{
			ParseModel.Flush();
			// Category Ids are ints while ProductCategory.CategoryId is the string "1". The
			// lookups join across the two forms, and FindCategory("2") takes the string.
			ParseModel.Categories = new List<FC_Category> { new FC_Category { Id = 1, Label = "Cells" }, new FC_Category { Id = 2, Label = "Stains" } };
			ParseModel.ProductCategories = new List<FC_ProductCategory> {
				new FC_ProductCategory { Id = "p1", CategoryId = "1", Order = 2, Label = "B", CommonName = "Beta", Description = "One\\nTwo", PredResultImgId = "i1", ProdImgId = "m1", ProdImgGalleryId = "i2,i1", MaterialId = "mat", RelatedProductCatNo = "C2,X9" },
				new FC_ProductCategory { Id = "p2", CategoryId = "1", Order = 1, Label = "Z" },
				new FC_ProductCategory { Id = "p3", CategoryId = "1", Order = 2, Label = "A" },
				new FC_ProductCategory { Id = "p4", CategoryId = "2", Order = 0, Label = "Other" } };
			ParseModel.Products = new List<FC_Product> {
				new FC_Product { CatNo = "C1", AbbName = "Dye 1", ProductCategoryId = "p1" },
				new FC_Product { CatNo = "C2", AbbName = "Dye 2", ProductCategoryId = "p4" } };
			ParseModel.Components = new List<FC_Component> { new FC_Component { CatNo = "C1", Amount = "1 mL" } };
			ParseModel.PredictiveImages = new List<FC_PredictiveImage> { new FC_PredictiveImage { Id = "i1" }, new FC_PredictiveImage { Id = "i2" } };
			ParseModel.ProductImages = new List<FC_ProductImage> { new FC_ProductImage { Id = "m1" } };
			ParseModel.ProtocolIcons = new List<FC_ProtocolIcon> { new FC_ProtocolIcon { Id = "ic" } };
			ParseModel.Materials = new List<FC_Material> { new FC_Material { Id = "mat", Items = "PBS" } };
			// Steps of protocol 7 are inserted with Index 3 before Index 1, so the grouping test
			// can show the sort.
			ParseModel.Protocols = new List<FC_Protocol> {
				new FC_Protocol { ProtocolId = "7", Index = 3, Label = "third", IconId = "ic" },
				new FC_Protocol { ProtocolId = "7", Index = 1, Label = "first" },
				new FC_Protocol { ProtocolId = "8", Index = 1, Label = "other" } };
		}

		[Fact]
		public void LookupsFindRecordsAcrossTheModel()
		{
			Load();
			var pc = ParseModel.FindProductCategory("p1");
			Assert.Equal("Beta", pc.CommonName);
			Assert.Equal("Cells", pc.Category.Label);
			Assert.Equal("Stains", ParseModel.FindCategory("2").Label);
			Assert.Equal("p1", ParseModel.FindProduct("C1").ProductCategory.Id);
			Assert.Equal(new[] { "C1" }, ParseModel.ProductsFor(pc).Select(p => p.CatNo));
			Assert.Equal("1 mL", ParseModel.InfoFor("C1").Single().Amount);
			Assert.Equal("i1", ParseModel.PredictiveImageFor(pc).Id);
			// The gallery string lists i2 before i1, but the result is i1 then i2. The order
			// follows the PredictiveImages list, not the id string.
			Assert.Equal(new[] { "i1", "i2" }, ParseModel.GalleryFor(pc).Select(i => i.Id));
			Assert.Equal("m1", ParseModel.ProductImageFor(pc).Id);
			Assert.Equal("PBS", ParseModel.MaterialFor(pc).Items);
			// Last() of protocol 7's sorted steps is the Index 3 step, the only one with IconId
			// "ic".
			Assert.Equal("ic", ParseModel.ProtocolIconFor(ParseModel.FindProtocols("7").Last()).Id);
			Assert.Null(ParseModel.FindProduct("nope"));
			Assert.Null(ParseModel.FindCategory("9"));
		}

		[Fact]
		public void SubcategoriesAreOrderedByOrderThenLabel()
		{
			Load();
			// p2 has Order 1 and comes first. p1 and p3 both have Order 2, so Label decides, and A
			// (p3) comes before B (p1). p4 belongs to category 2 and is left out.
			Assert.Equal(new[] { "Z", "A", "B" }, ParseModel.SubcategoriesFor("1").Select(p => p.Label));
		}

		[Fact]
		public void ProtocolStepsAreGroupedAndSortedByIndex()
		{
			Load();
			Assert.Equal(new[] { "first", "third" }, ParseModel.FindProtocols("7").Select(p => p.Label));
			// An unknown protocol id gives null, not an empty list.
			Assert.Null(ParseModel.FindProtocols("unknown"));
		}

		[Fact]
		public void RelatedProductsSkipUnknownCatalogueNumbers()
		{
			Load();
			// C2 belongs to p4, so p4 is returned, while X9 matches no product and is silently
			// dropped.
			Assert.Equal(new[] { "p4" }, ParseModel.RelatedProductCategories(ParseModel.FindProductCategory("p1")).Select(p => p.Id));
			Assert.Null(ParseModel.RelatedProductCategories((string)null));
		}

		[Fact]
		public void ClearImageCacheForgetsProtocolStepsAndFlushEmptiesAll()
		{
			Load();
			// With a web service set, clearing the image cache also discards the grouped protocol
			// steps, so protocol 7 is no longer found. webService is reset to null afterwards so
			// later tests start without one.
			ParseModel.webService = new ParseDataWebService();
			ParseModel.ClearImageCache();
			Assert.Null(ParseModel.FindProtocols("7"));
			ParseModel.webService = null;
			ParseModel.Flush();
			Assert.Empty(ParseModel.Categories);
			Assert.Empty(ParseModel.SortedProtocols);
		}

		[Fact]
		public void ShareBodyNamesEachProductWithItsLinks()
		{
			Load();
			var body = ParseModel.GetShareBodyText(ParseModel.FindProductCategory("p1"));
			// The body starts with the Constants.Body prefix, then the CommonName, then the
			// description. The escaped newline in the description has become a real one.
			Assert.StartsWith(Constants.Body + "Beta\n\nProduct description:\nOne\nTwo", body);
			Assert.Contains("Dye 1 (C1)\nhttps://www.shop.example/order/catalog/product/C1?CID=flowapp\n", body);
			// Each product also gets a cart link carrying its catalogue number and quantity 1.
			Assert.Contains("&sku@1=C1&qty1=1&rowId=1", body);
			Assert.EndsWith(Constants.ShareAppBody, body);
		}

		[Fact]
		public void CampaignIdIsAddedOnce()
		{
			// The campaign id is appended with ? when the URL has no query and with & when it has
			// one. An existing CID is left unchanged.
			Assert.Equal("https://a.example/x?CID=flowapp", Constants.AddCIDToUrl("https://a.example/x"));
			Assert.Equal("https://a.example/x?y=1&CID=flowapp", Constants.AddCIDToUrl("https://a.example/x?y=1"));
			Assert.Equal("https://a.example/x?CID=other", Constants.AddCIDToUrl("https://a.example/x?CID=other"));
		}

		[Fact]
		public void FormatterWritesSuperscriptsAndSubscripts()
		{
			// "5X10^6" becomes a lowercase x with the exponent in sup and small tags. "H20" is
			// read as H₂O, with the zero taken as the letter O.
			Assert.Equal("5x10<sup><small>6</small></sup> cells in H₂O", "5X10^6 cells in H20".ConvertAll());
			// With no caret, the digit after "10" is still taken as the exponent.
			Assert.Equal("2x10<sup><small>5</small></sup>", ScientificStringFormatter.ConvertScientificNotation("2x105"));
			Assert.Equal("H₂O₂ and SO₄", "H2O2 and SO4".ConvertMolecularFormula());
			// The iOS variants emit Unicode superscript and subscript digits instead of tags. They
			// also accept the × sign with surrounding spaces.
			Assert.Equal("5x10⁶ in H₂O", ScientificStringFormatter.ConvertAll_iOS("5 × 10^6 in H20"));
			Assert.Equal("3x10²", ScientificStringFormatter.ConvertScientificNotation_iOS("3×102"));
		}

		[Fact]
		public void FakeServiceFillsTheModelWithPlaceholders()
		{
			ParseModel.Flush();
			var fake = new FakeParseDataService();
			fake.FetchCategories();
			fake.FetchProductCategories();
			fake.FetchProducts();
			fake.FetchComponents();
			fake.FetchMaterials();
			fake.FetchProtocols();
			Assert.Equal(10, ParseModel.Categories.Count);
			Assert.Equal("Immunofluorescence", ParseModel.Categories[0].Label);
			Assert.Equal(30, ParseModel.Products.Count);
			// The fake service gives protocol "3" twenty steps, indexed 1 to 20.
			Assert.Equal(Enumerable.Range(1, 20), ParseModel.FindProtocols("3").Select(p => p.Index));
		}
	}
}
