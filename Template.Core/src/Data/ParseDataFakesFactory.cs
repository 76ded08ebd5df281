/*
 * Builds in-memory lists of model objects filled with fixed sample values, for use in place of
 * backend data. Each method makes the requested number of items, and a size of zero or less gives
 * an empty list.
 */
using System;
using System.Collections.Generic;

namespace Template.Core.Data
{
	internal class ParseDataFakesFactory
	{
		public ParseDataFakesFactory ()
		{
		}

		public static IList<FC_Category> CreateCategories(int size){
			var result = new List<FC_Category> ();
			var titles = new List<string> (); 
			 titles.Add("Immunofluorescence");
			 titles.Add("Antibody Labeling");
			 titles.Add("DNA Stains");
			 titles.Add("Organelle Stains ");
			 titles.Add("Cytoskeleton");
			 titles.Add("Cell Tracking");
			 titles.Add("GFP");
			 titles.Add("Trafficking");
			 titles.Add("Cell Viability");
			// Ids run from 1 to size and labels come from the nine titles in order; with size 11,
			// items 10 and 11 are labeled "Some label".
			for (int i = 0; i < size; i++) {
				var initEntry = new FC_Category () {
					Id = i + 1,
					Label = i < titles.Count ? titles [i] : "Some label"
				};
				result.Add (initEntry);
			}
			return result;
		}

		public static IList<FC_Component> CreateComponents(int size){
			var result = new List<FC_Component> ();
			// Every component is identical, so lookups by CatNo return duplicates.
			for (var i = 1; i <= size; i++) {
				result.Add (new FC_Component{ Amount="2 mL", CatNo="12345",Concentration="2 mL",MW="??", StorageTemp="50 C"});
			}
			return result;
		}

		public static IList<FC_Material> CreateMaterials(int size){
			var result = new List<FC_Material> ();
			for (var i = 1; i <= size; i++) {
				// Items holds several material names in one string, separated by newline
				// characters.
				result.Add (new FC_Material {Items = "Phosphate Buffered Saline (PBS)\nFormaldehyde\nTriton® X-100 \nBovine serum albumin (BSA)", Id="m25" });
			}
			return result;
		}

		public static IList<FC_ProductCategory> CreateProductCategories(int size){
			var result = new List<FC_ProductCategory> ();
			for (var i = 1; i <= size; i++) {
				// All entries share Id "130" and the same field values.
				result.Add (new FC_ProductCategory{ CategoryId="20", CommonName="Block-iT™ RNAi Controls",Description="Block-iT™ RNAi controls are labeled dsRNA oligomers designed for use in RNAi analysis to facilitate assessment and optimization of dsRNA oligonucleotide delivery into mammalian cells using cationic lipids.",HandsOnTime="5 min",IconId="#1",Id="130",IsFixed=true,IsLive=true,Label="RNAi Controls",PredResultImgId="117",ProdImgGalleryId="117,118",ProdImgId="BK",ProtocolId="37",RelatedProductCatNo="A11122,R10367",TotalTime="6 hr" });
			}
			return result;
		}

		public static IList<FC_Protocol> CreateProtocols(int size){
			var result = new List<FC_Protocol> ();
			for (var i = 1; i <= size; i++) {
				// Only Index varies, counting from 1; the other fields repeat in every protocol.
				result.Add (new FC_Protocol{ IconId="1", Index=i, Label="1. Add 2 µL BacMam reagent per 10,000 cells in media", ProtocolId="3", Time="90 sec"});
			}
			return result;
		}
		public static IList<FC_Product> CreateProducts(int size){
			var result = new List<FC_Product> ();
			for (var i = 1; i <= size; i++) {
				// ProductCategoryId is the 1-based loop counter as text, so product 3 points at
				// category "3".
				result.Add (new FC_Product{ AbbName = "Goat anti-rat 488", CatNo = "A11006", Colors="RGB", ProductCategoryId = i.ToString() } );
			}
			return result;
		}
	}
}
